using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Reveals TextMeshPro text by raising maxVisibleCharacters, raising events per character step.
/// </summary>
public class DialogTyper : MonoBehaviour
{
    /// <summary>
    /// Called when a character is completed displaying
    /// </summary>
    public event Action onTextWrite;

    /// <summary>
    /// Called when the text has been completely displayed
    /// </summary>
    public event Action<string> onTextWriteComplete;

    [Tooltip("The UI Text object which will display the text")]
    public TextMeshProUGUI textUI;
    [Tooltip("How many characters are written per second while a text is being typed")]
    public float charactersPerSecond = 25;
    public bool reverseText = false;

    private void Reset()
    {
        if (textUI == null)
        {
            textUI = GetComponent<TextMeshProUGUI>();
        }
    }

    public void SetTextInstant(string text)
    {
        // Reversal is per character, so rich text tags and surrogate pairs come out reversed too.
        if (reverseText && text.Length > 0)
        {
            char[] array = text.ToCharArray();
            Array.Reverse(array);
            text = new string(array);
        }
        this.textUI.text = text;
    }

    private Tweener _textTweener = null;

    public Tweener SetText(string text, Action onType = null, Action onComplete = null)
    {
        if (textUI == null)
            return null;
        // The full text is laid out first and hidden, so layout is final before any character
        // appears. It is reversed as SetTextInstant would show it.
        SetTextInstant(text);
        this.textUI.maxVisibleCharacters = 0;

        int currentlyVisibleCharacters = 0;
        // Killing the old tween stops its callbacks, so an interrupted line never fires its
        // completion.
        if (_textTweener != null)
            _textTweener.Kill();

        // Speed based, so the duration argument is a rate: 50 characters at 25 per second take 2
        // seconds.
        _textTweener = DOTween.To(() => 0, val => this.textUI.maxVisibleCharacters = val, text.Length, charactersPerSecond)
            .SetSpeedBased()
            .SetEase(Ease.Linear)
            .OnUpdate(() =>
            {
                // Callbacks fire only when the visible count changes, not on every tween update.
                if (currentlyVisibleCharacters != this.textUI.maxVisibleCharacters)
                {
                    currentlyVisibleCharacters = this.textUI.maxVisibleCharacters;
                    onType?.Invoke();
                    onTextWrite?.Invoke();
                }
            })
            .OnComplete(() =>
            {
                onComplete?.Invoke();
                // Reports the original string, ignoring reverseText.
                onTextWriteComplete?.Invoke(text);
            });

        return _textTweener;
    }
}
