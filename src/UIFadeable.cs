using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// UI element that fades its CanvasGroup in and out.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class UIFadeable : MonoBehaviour
{
    /// <summary>
    /// Fading helper that keeps alpha, interactable, blocksRaycasts and isVisible in step.
    /// </summary>
    [SerializeField] private CanvasGroup _canvasGroup;
    public bool isVisible { get; private set; }
    public CanvasGroup canvasGroup => _canvasGroup;
    public UnityEvent onShow;
    public UnityEvent onShowComplete;
    public UnityEvent onHide;
    public UnityEvent onHideComplete;

    private void Awake()
    {
        // Falls back to the required sibling CanvasGroup when none was assigned in the Inspector.
        if (_canvasGroup == null)
            _canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Toggle UI element.
    /// </summary>
    [ContextMenu("Toggle UIFadeable")]
    public virtual void ToggleUI()
    {
        if (!isVisible)
            Show();
        else
            Hide();
    }

    /// <summary>
    /// Show UI element.
    /// </summary>
    /// <param name="time">Fade duration in seconds.</param>
    public virtual void Show(float time = 0.3f)
    {
        // Tweens carry this object as their id, so this stops a running fade and its completion
        // callback before a new one starts.
        DOTween.Kill(this);

        if (time > 0f)
        {
            // SetUpdate(true) runs the fade on unscaled time, so it still plays while
            // Time.timeScale is 0.
            _canvasGroup.DOFade(1, time).SetId(this).SetUpdate(true).OnComplete(() => {
               onShowComplete.Invoke();
            });
        }
        else
        {
            // With a zero or negative time alpha is set at once and onShowComplete follows onShow.
            _canvasGroup.alpha = 1;
        }

        // Input is enabled right away, before the fade ends.
        _canvasGroup.interactable = _canvasGroup.blocksRaycasts = true;
        isVisible = true;
        onShow.Invoke();
        if (time <= 0f)
            onShowComplete.Invoke();
    }

    /// <summary>
    /// Hide UI element.
    /// </summary>
    /// <param name="time">Fade duration in seconds.</param>
    public virtual void Hide(float time = 0.3f)
    {
        Hide(time, null);
    }
    
    public virtual void Hide(float time, Action onComplete)
    {
        DOTween.Kill(this);

        // Input is cut off before the fade starts so a fading panel cannot be clicked.
        _canvasGroup.interactable = _canvasGroup.blocksRaycasts = false;
        isVisible = false;
        onHide.Invoke();

        if (time > 0f)
        {
            _canvasGroup.DOFade(0, time).SetId(this).SetUpdate(true).OnComplete(() => {
                onComplete?.Invoke();
                onHideComplete.Invoke();
            });
        }
        else
        {
            // Instant hide still runs both completion callbacks, as an instant Show does.
            _canvasGroup.alpha = 0;
            
            onComplete?.Invoke();
            onHideComplete.Invoke();
        }
    }
}
