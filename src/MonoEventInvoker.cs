/*
 * Fires the named EventMessenger event and then its own UnityEvent, from code or from the
 * inspector context menu.
 */
using UnityEngine;
using UnityEngine.Events;
using Zenject;

public class MonoEventInvoker : MonoBehaviour
{
    public string eventName;
    public UnityEvent onEventInvoked;
    [Inject]
    private EventMessenger _eventMessenger;

    [ContextMenu("InvokeEvent")]
    public void InvokeEvent()
    {
        _eventMessenger.InvokeEvent(eventName);
        onEventInvoked.Invoke();
    }

}
