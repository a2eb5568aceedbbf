using UnityEngine;
using System.Collections.Generic;
using UnityEngine.InputSystem;
using Zenject;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// A vertically navigated list of items with a wrapping selection index, an index of -1 meaning
/// nothing is selected, and an optional window of visible items.
/// </summary>
public class MenuList : MonoBehaviour
{
    [Header("Settings")]
    public int numberOfItemsOnStart = -1;
    public int maxVisibleItems = -1;

    public bool acceptInputDuringPause = true;

    [Header("Components")]
    [SerializeField]
    private AudioClip _soundOnScroll;
    [SerializeField]
    private AudioClip _soundOnActivation;
    [SerializeField]
    private List<MenuListItemBase> _items = new List<MenuListItemBase>();
    private List<MenuListItemBase> _visibleItems = new List<MenuListItemBase>();

    public UnityEvent onItemScroll;

    [Inject]
    private AudioManager _audioManager;

    private int _listIndex;

    private int _itemsCount;

    /// <summary>
    /// Number of items in the list.
    /// </summary>
    public int itemsCount
    {
        get
        {
            return _items.Count;
                
        }
    }
    /// <summary>
    /// Current selected index in the list.
    /// </summary>
    public int listIndex
    {
        get
        {
            return _listIndex;
        }
        set
        {
            // Wraps only by one step: -1 becomes the last item and Count becomes 0; other
            // out-of-range values are stored unchanged.
            if(value < 0)
            {
                _listIndex = itemsCount - 1;               
            }    
            else if(value == itemsCount)
            {
                _listIndex = 0;
            }
            else
            {
                _listIndex = value;
            }
            for(int i = 0; i < itemsCount; i++)
            {
                _items[i].selected = (i == _listIndex);
            }
            RefreshItems();
        }
    }

    /// <summary>
    /// Initializes the list.
    /// </summary>
    void Awake()
    {
        if(_items.Count > 0)
        {
            _items[0].selected = true;
        }
        for(int i = 1; i < _items.Count; i++)
        {
            _items[i].selected = false;
        }
    }
    /// <summary>
    /// Adds a new item to the list.
    /// </summary>
    /// <param name="item"></param>
    public void AddItem(MenuListItemBase item, int index = -1)
    {
        if(!_items.Contains(item))
        {
            if(_items.Count > 0)
            {
                // Without an explicit index the item goes to its sibling position, which must not
                // exceed the list count.
                _items.Insert(index == -1 ? item.transform.GetSiblingIndex() : index, item);
            }
            else
            {
                _items.Add(item);
            }
        }
        // Compares the insert index, not the item's final position, with the selection, so an
        // appended item (index -1) is selected only while nothing is selected.
        item.selected = (index == _listIndex);
        item.gameObject.SetActive(true);
        RefreshItems();
    }
    /// <summary>
    /// Removes an item from the list.
    /// </summary>
    /// <param name="item"></param>
    public void RemoveItem(MenuListItemBase item)
    {
        if(_items.Contains(item))
        {
            _items.Remove(item);
        }
        item.gameObject.SetActive(false);
        // A removed last item that was selected passes the selection to the new last item.
        if (_listIndex >= itemsCount)
            listIndex = itemsCount - 1;
        RefreshItems();
    }

    /// <summary>
    /// Checks if an item already exists in the list.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool DoesItemExist(MenuListItemBase item)
    {
        foreach(MenuListItemBase i in _items)
        {
            if (i == item)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Refreshes the item offsets and visibility.
    /// </summary>
    public void RefreshItems()
    {
        if(maxVisibleItems != -1)
        {
            // The window starts at the selection and is shifted up near the end to stay full: with
            // 10 items, a window of 4 and index 8, it shows items 6 to 9.
            int firstVisible = Mathf.Clamp(_listIndex, 0, _items.Count - maxVisibleItems);

            for(int i = 0; i < _items.Count; i++)
            {
                var visibility = i >= firstVisible && i < firstVisible + maxVisibleItems;

                _items[i].gameObject.SetActive(visibility);

                LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            } 
        }
    }

    /// <summary>
    /// Move the current index of the list down.
    /// </summary>
    /// <param name="callbackContext"></param>
    public void HandleDownInput(InputAction.CallbackContext callbackContext)
    {
        var isPaused = !acceptInputDuringPause && Time.timeScale < 1.0f;
        // Vertical moves are blocked while the selected item is activated; a listIndex of -1 skips
        // that check and wraps to the first or last item.
        if (!callbackContext.action.WasPerformedThisFrame() || !gameObject.activeInHierarchy || isPaused ||
            (listIndex != -1 && _items[listIndex].isActivated))
            return;

        listIndex++;
        if (_soundOnScroll != null)
        {
            _audioManager.PlaySoundOneShot(_soundOnScroll);
        }
        onItemScroll.Invoke();
    }

    /// <summary>
    /// Move the current index of the list up.
    /// </summary>
    /// <param name="callbackContext"></param>
    public void HandleUpInput(InputAction.CallbackContext callbackContext)
    {
        var isPaused = !acceptInputDuringPause && Time.timeScale < 1.0f;
        if (!callbackContext.action.WasPerformedThisFrame() || !gameObject.activeInHierarchy || isPaused ||
            (listIndex != -1 && _items[listIndex].isActivated))
            return;

        listIndex--;
        if(_soundOnScroll != null)
        {
            _audioManager.PlaySoundOneShot(_soundOnScroll);
        }
        onItemScroll.Invoke();
    }

    /// <summary>
    /// Triggers the left button event of the selected item.
    /// </summary>
    /// <param name="callbackContext"></param>
    public void HandleLeftInput(InputAction.CallbackContext callbackContext)
    { 
        var isPaused = !acceptInputDuringPause && Time.timeScale < 1.0f;
        if (!callbackContext.action.WasPerformedThisFrame() || !gameObject.activeInHierarchy || isPaused || listIndex == -1)
            return;
        if(_soundOnScroll != null && _items[listIndex].canReceiveHorizontalInput)
        {
            _audioManager.PlaySoundOneShot(_soundOnScroll);
        }
        _items[listIndex].TriggerLeftButtonPress();
    }

    /// <summary>
    /// Triggers the right button event of the selected item.
    /// </summary>
    /// <param name="callbackContext"></param>
    public void HandleRightInput(InputAction.CallbackContext callbackContext)
    {
        var isPaused = !acceptInputDuringPause && Time.timeScale < 1.0f;
        if (!callbackContext.action.WasPerformedThisFrame() || !gameObject.activeInHierarchy || isPaused || listIndex == -1)
            return;
        if (_soundOnScroll != null && _items[listIndex].canReceiveHorizontalInput)
        {
            _audioManager.PlaySoundOneShot(_soundOnScroll);
        }
        _items[listIndex].TriggerRightButtonPress();
    }

    public void HandleConfirmSelectInput(InputAction.CallbackContext callbackContext)
    {
        var isPaused = !acceptInputDuringPause && Time.timeScale < 1.0f;
        // Triggers on release rather than press, so holding the confirm button does not repeat
        // activation.
        if (!callbackContext.action.WasReleasedThisFrame() || !gameObject.activeInHierarchy || listIndex == -1 || isPaused ||
            !_items[listIndex].canBeActivated)
            return;
        // Gamepad input is detected by device class; items can refuse gamepad activation with
        // canBeActivatedByGamepad.
        var canBeActivated = callbackContext.control.device.description.deviceClass != "Gamepad" ||
                             _items[listIndex].canBeActivatedByGamepad;
        if (!_items[listIndex].isActivated && canBeActivated)
        {
            if (_soundOnActivation != null)
            {
                _audioManager.PlaySoundOneShot(_soundOnActivation);
            }
            _items[listIndex].ActivateEvent();
        }
    }

    /// <summary>
    /// Sets the text of the item.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="text"></param>
    public void SetOptionText(int index, string text)
    {
        _items[index].SetText(text);
    }

    /// <summary>
    /// Deselects the current item.
    /// </summary>
    public void DeselectAll()
    {
        // Sets the field directly to avoid the setter's wrap, which would turn -1 into the last
        // index.
        _listIndex = -1;
        for(int i = 0; i < _items.Count; i++)
        {
            _items[i].selected = false;
        }
    }
}
