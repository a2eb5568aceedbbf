/*
 * Fits a speech bubble around DialogTyper's text and picks which side it points to. In Awake, when
 * a typer is set, it caches transforms and the audio source and subscribes to onTextWrite, so each
 * typed character refits the bubble through TextSizeFitter and plays the clip. The bubble object
 * is hidden while the text is empty. bubbleDirection mirrors the bubble's x scale and moves the
 * pivot to the matching edge.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(TextSizeFitter))]
public class DialogBubbleObsolete : MonoBehaviour
{
    public enum Direction { left = 0, right = 1 }

    
    [Header("Components")]
    public DialogTyper dialogTyper;
    [Tooltip("The object that changes its size to fit the text's size")]
    [SerializeField]
    private RectTransform _bubble;
    [Tooltip("The object responsible for resizing the bubble")]
    [SerializeField]
    private TextSizeFitter _textSizeFitter;

    [Header("Settings")]
    [SerializeField]
    private Direction _bubbleDirection;
    /// <summary>
    /// Change the bubble's direction
    /// </summary>
    public Direction bubbleDirection
    {
        get => _bubbleDirection;
        set
        {
            this._bubbleDirection = value;

            _bubble.transform.localScale = new Vector3((value == Direction.left ? 1 : -1), 1, 1);
            GetComponent<RectTransform>().pivot = new Vector2((value == Direction.left ? 0 : 1), GetComponent<RectTransform>().pivot.y);
        }
    }

    private RectTransform _rectTransform;
    private RectTransform _textUIRectTransform;
    /// <summary>
    /// AudioSource is not a required component, so this can be null and the handler checks it.
    /// </summary>
    private AudioSource _audioSource;

    private void Reset()
    {
        _textSizeFitter = GetComponent<TextSizeFitter>();
    }

    private void Awake()
    {
        if (dialogTyper != null)
        {
            _rectTransform = GetComponent<RectTransform>();
            _textUIRectTransform = dialogTyper.textUI.GetComponent<RectTransform>();
            _audioSource = GetComponent<AudioSource>();

            dialogTyper.onTextWrite += _FitSizeToText;
            dialogTyper.onTextWrite += delegate
            {
                if (_audioSource != null)
                {
                    _audioSource.PlayOneShot(_audioSource.clip);
                }
            };
            // Fits once so the bubble matches any text already present before typing starts.
            this._FitSizeToText();
        }
    }

    /// <summary>
    /// Re-applies the serialized direction through the setter so scale and pivot follow Inspector
    /// edits.
    /// </summary>
    private void OnValidate()
    {
        this._FitSizeToText();
        this.bubbleDirection = this._bubbleDirection;
    }

    private void _FitSizeToText()
    {
        // The text transform is cached only in Awake with a typer, so before that fitting does
        // nothing.
        if (_textUIRectTransform == null)
            return;
        this._textSizeFitter.RefitSize();

        // The length counts the whole string, not just visible characters, so the bubble shows as
        // soon as typing starts.
        this._bubble.gameObject.SetActive(dialogTyper.textUI.text.Length > 0);
    }
}
