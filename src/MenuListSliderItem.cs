/*
 * A menu entry wrapping a Slider. Left and right presses step the value by 0.1 within 0 to 1, each
 * change is forwarded through onValueChange, and the title is tinted when selected. It cannot be
 * activated.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuListSliderItem : MenuListItemBase
{
    [SerializeField]
    private SuperTextMesh _title;
    [SerializeField]
    private Slider _slider;
    public UnityEvent<float> onValueChange;

    private bool _selected;
    private Color _selectedColor;

    public override bool selected
    {
        get => _selected;
        set
        {
            _selected = value;
            UpdateTitleText();
        }
    }

    private void UpdateTitleText()
    {
        if (_title != null)
        {
            _title.color = _selected ? _selectedColor : Color.gray;
            _title.Rebuild();
        }
    }

    public override bool isActivated => false;
    public override bool canReceiveHorizontalInput { get; } = true;
    public override bool canBeActivated { get; }

    private void Awake()
    {
        ColorUtility.TryParseHtmlString("#ffc90e", out _selectedColor);
        // If selected was set before Awake, the tint used a default color, so it is reapplied now
        // that the color is parsed.
        if (_selected)
        {
            UpdateTitleText();
        }

        _slider.onValueChanged.AddListener((value) =>
        {
            onValueChange.Invoke(value);
        });
    }

    public override void ActivateEvent()
    {
    }

    public override void SetText(string text)
    {
        _title.text = text;
    }

    /// <summary>
    /// Unlike the button steps, this sets the value without raising onValueChange.
    /// </summary>
    public void SetValueWithoutNotify(float value)
    {
        _slider.SetValueWithoutNotify(value);
    }

    public override void TriggerLeftButtonPress()
    {
        // Assigning value fires onValueChanged and so onValueChange; from 0.05, one press gives 0.
        _slider.value = Mathf.Max(0, _slider.value - 0.1f);
    }

    public override void TriggerRightButtonPress()
    {
        _slider.value = Mathf.Min(1, _slider.value + 0.1f);
    }
}
