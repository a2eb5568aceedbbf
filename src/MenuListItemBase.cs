/*
 * Base for menu list entries. MenuList reads these flags to decide which input reaches the
 * selected item and calls the virtual hooks, which do nothing by default.
 */
using UnityEngine;

public abstract class MenuListItemBase : MonoBehaviour
{
    public virtual bool selected { get; set; }
    public virtual bool isActivated { get; protected set; }
    /// <summary>
    /// Items accept gamepad activation unless a subclass overrides this.
    /// </summary>
    public virtual bool canBeActivatedByGamepad { get; } = true;
    public virtual bool canReceiveHorizontalInput { get; }
    public virtual bool canBeActivated { get; }

    public virtual void ActivateEvent()
    {
    }

    public virtual void SetText(string text)
    {
    }

    public virtual void TriggerLeftButtonPress()
    {
    }

    public virtual void TriggerRightButtonPress()
    {
    }
}
