/*
 * A menu entry that shows selection by text color and raises onActivate when the list activates
 * it. It takes no left or right input and never reports itself as activated, so the list never
 * locks scrolling on it.
 */
using UnityEngine;
using UnityEngine.Events;

public class MenuListButtonItem : MenuListItemBase
{
    [SerializeField]
    private SuperTextMesh _text;
    public UnityEvent onActivate;
    private bool _selected;
    private Color _selectedColor;
    private bool _isInitialized;
    
    public override bool selected
    {
        get => _selected;
        set
        {
            _selected = value;
            if (_text != null)
            {
                // selected may be set before this object's Awake runs, so the color is parsed here
                // too; otherwise the selected color would still be the default, fully transparent.
                if (!_isInitialized)
                {
                    Initialize();
                }

                _text.color = _selected ? _selectedColor : Color.gray;
                _text.Rebuild();
            }
        }
    }

    public string text
    {
        get => _text.text;
        set => _text.text = value;
    }

    public override bool isActivated => false;
    public override bool canReceiveHorizontalInput { get; } = false;
    public override bool canBeActivated { get; } = true;

    private void Awake()
    {
        if (!_isInitialized)
        {
            Initialize();
        }
    }

    private void Initialize()
    {
        ColorUtility.TryParseHtmlString("#ffc90e", out _selectedColor);
        _isInitialized = true;
    }

    public override void ActivateEvent()
    {
        onActivate.Invoke();
    }

    public override void SetText(string text)
    {
        if (_text != null)
        {
            _text.text = text;
        }
    }

    public override void TriggerLeftButtonPress()
    {
    }

    public override void TriggerRightButtonPress()
    {
    }
}
