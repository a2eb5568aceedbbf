/*
 * Connects a UnityEvent to one or more EventMessenger event names, either automatically once
 * injection is done or through StartListening and StopListening.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

public class MonoEventListener : MonoBehaviour
{
    public string[] eventNames;
    [SerializeField] 
    private bool startListeningOnStart = true;
    public UnityEvent onEventTrigger;

    [Inject]
    private EventMessenger _eventMessenger;

    private void Start()
    {
        if (startListeningOnStart)
        {
            StartCoroutine(WaitForInitialize());
        }
    }

    /// <summary>
    /// Start can run before injection sets _eventMessenger, so registration waits frame by frame
    /// until it is set.
    /// </summary>
    private IEnumerator WaitForInitialize()
    {
        while (_eventMessenger == null)
        {
            yield return null;
        }

        StartListening();
    }

    public void StartListening()
    {
        foreach (var eventName in eventNames)
        {
            // The OnEventInvoked method group makes equal delegates each time, so StopListening
            // removes the same entries; calling StartListening twice makes the second Add throw.
            _eventMessenger.RegisterEvent(eventName, OnEventInvoked);
        }
    }

    public void StopListening()
    {
        foreach (var eventName in eventNames)
        {
            _eventMessenger.UnregisterEvent(eventName, OnEventInvoked);
        }
    }

    private void OnEventInvoked()
    {
        onEventTrigger.Invoke();
    }
}
