/*
 * Sizes a UI Text to its preferred size, with a width cap, places it inside this RectTransform at
 * the left and top margins, and sizes this RectTransform to the text plus margins. It refits on
 * Awake, on each Inspector change and every LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class TextSizeFitter : MonoBehaviour
{
    [SerializeField]
    private Text _targetText;
    [Tooltip("The margins between the target text and this")]
    [SerializeField]
    private RectOffset _margins;
    [Tooltip("The maximum width this object will expand to")]
    [SerializeField]
    private float maximumWidth;

    private void Awake()
    {
        _rectTrans = GetComponent<RectTransform>();
        OnValidate();
    }

    private void OnValidate()
    {
        if (this._targetTextRectTrans == null && this._targetText != null)
        {
            this._targetTextRectTrans = this._targetText.GetComponent<RectTransform>();
        }
        
        this.RefitSize();
    }

    #region Always Update Size
    // Always updates the size of the bubble according to the text content
    private void LateUpdate()
    {
        this.RefitSize();
    }
    #endregion
    
    /// <summary>
    /// Cached in OnValidate, while _rectTrans is set only in Awake, so RefitSize does nothing until
    /// Awake has run.
    /// </summary>
    private RectTransform _targetTextRectTrans;
    private RectTransform _rectTrans;

    public void RefitSize()
    {
        if (_targetText == null || _rectTrans == null || _targetTextRectTrans == null)
            return;

        // A preferred width of 300 with a maximum of 200 gives 200; a maximum of 0 or below means
        // no cap.
        float width = this.maximumWidth > 0 ? Mathf.Clamp(this._targetText.preferredWidth, 0, this.maximumWidth) : this._targetText.preferredWidth;
        this._targetTextRectTrans.sizeDelta = new Vector2(width, this._targetText.preferredHeight);
        this._targetTextRectTrans.anchoredPosition = new Vector2(this._margins.left, -this._margins.top);

        // Example: width 200, left and right margins 10, top and bottom 5, and preferred height 40
        // give a size of 220 by 50.
        this._rectTrans.sizeDelta = new Vector2(
            this._targetTextRectTrans.sizeDelta.x + this._margins.horizontal,
            this._targetText.preferredHeight + this._margins.vertical
        );
    }
}
