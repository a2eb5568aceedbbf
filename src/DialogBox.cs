/*
 * Drives one dialog panel: it fades the panel and name box with DOTween, types text through
 * DialogTyper, plays a sound per typed character and holds coroutines until the player advances.
 * SetText shows the box, sets _waitForInput and starts typing. When typing ends it starts a
 * coroutine that yields WaitForDialog until TriggerInput clears the flag, then calls onComplete.
 * TriggerInput, fired by Space in Update, first finishes any unfinished typing, and only a later
 * call ends the wait. The setters return this so calls can be chained.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(AudioSource))]
public class DialogBox : MonoBehaviour
{
    [Serializable]
    public struct DialogueData
    {
        public Sprite portraitImage;
        public string nameKey;
        public string textKey;
    }

    [Header("Components")]
    public DialogTyper dialogTyper;
    [SerializeField]
    private Image _portraitImage;
    [Tooltip("Audio source to play a sound whenever a character is typed")]
    [SerializeField]
    private AudioSource _onTypeAudioSource;


    [Tooltip("The canvas group of the name box")]
    [SerializeField]
    private CanvasGroup _nameBoxCanvasGroup;
    [Tooltip("The ui Text component for the name box")]
    [SerializeField]
    private TextMeshProUGUI _nameBoxText;

    [SerializeField]
    private CanvasGroup _canvasGroup;

    [Header("Settings")]
    [SerializeField]
    [Tooltip("Time in seconds it takes to show / hide dialog box objects")]
    private float fadeSpeed = 1f;
    public bool playSoundOnType = true;

    private Tweener _dialogBoxFadeTweener;
    private bool _visible;
    /// <summary>
    /// Toggles this dialog box's visibility
    /// </summary>
    public bool visible
    {
        get => _visible;
        // The old fade is killed so two tweens never drive alpha at once; the new fade starts from
        // the current alpha, so reversing mid-fade continues from there. _visible changes at once,
        // not when the fade ends.
        set
        {
            _visible = value;
            if(_dialogBoxFadeTweener!=null)
                _dialogBoxFadeTweener.Kill();
            _dialogBoxFadeTweener = _canvasGroup.DOFade(_visible ? 1 : 0, fadeSpeed);
        }
    }

    private Tweener _dialogNameFadeTweener;
    private bool _nameVisible;
    /// <summary>
    /// Toggles the name box's visibility
    /// </summary>
    public bool nameVisible
    {
        get => _nameVisible;
        // Without a name box canvas group it logs an error and forces the flag to false. Outside
        // play mode alpha is set directly instead of tweened.
        set
        {
            if (_nameBoxCanvasGroup == null)
            {
                Debug.LogError("Name box's canvas group has not been attached");
                _nameVisible = false;
                return;
            }

            _nameVisible = value;

            if (Application.isPlaying)
            {
                if (_dialogNameFadeTweener != null)
                    _dialogNameFadeTweener.Kill();
                _dialogNameFadeTweener = _nameBoxCanvasGroup.DOFade(_nameVisible ? 1 : 0, fadeSpeed);
            }
            else
                _nameBoxCanvasGroup.alpha = this._nameVisible ? 1 : 0;
        }
    }

    /// <summary>
    /// Modifies name box's text display
    /// </summary>
    public string dialogName
    {
        get
        {
            if (_nameBoxText == null)
            {
                Debug.LogError("Name box has not been attached");
                return "";
            }
            return _nameBoxText.text;
        }
        set
        {
            if (_nameBoxText == null)
            {
                Debug.LogError("Name box has not been attached");
                return;
            }

            // Null and empty names both take the hide path.
            if (!string.IsNullOrEmpty(value))
            {
                this.nameVisible = true;

                // Reversal is per character, so "Ab" is shown as "bA"; the flag is the typer's, so
                // the name and the typed text reverse together.
                if (this.reverseText)
                {
                    char[] array = value.ToCharArray();
                    Array.Reverse(array);
                    this._nameBoxText.text = new string(array);
                }
                else
                    this._nameBoxText.text = value;
            }

            else
            {
                this.nameVisible = false;
                // Text is cleared only after the fade out so the old name stays visible while
                // fading; without a fade from nameVisible above it is cleared at once.
                if (_dialogNameFadeTweener != null)
                    _dialogNameFadeTweener.OnComplete(() => this._nameBoxText.text = value);
                else
                    this._nameBoxText.text = value;
            }
        }
    }

    /// <summary>
    /// Change font size of the text
    /// </summary>
    public float fontSize
    {
        get => dialogTyper.textUI.fontSize;
        set
        {
            dialogTyper.textUI.fontSize = value;
        }
    }

    /// <summary>
    /// Forwards to dialogTyper, so one flag governs both the body text and the name box.
    /// </summary>
    public bool reverseText
    {
        get => dialogTyper.reverseText;
        set
        {
            dialogTyper.reverseText = value;
        }
    }

    /// <summary>
    /// Fills the audio source when the component is added or reset and turns off playOnAwake, so
    /// the clip only plays on typed characters.
    /// </summary>
    private void Reset()
    {
        _onTypeAudioSource = GetComponent<AudioSource>();
        _onTypeAudioSource.playOnAwake = false;
    }

    /// <summary>
    /// The visible flags come from the starting alpha, so any alpha above 0, e.g. 0.5, counts as
    /// visible. The handler plays once each time the typer reports a new character.
    /// </summary>
    private void Awake()
    {
        this._visible = this._canvasGroup.alpha > 0;
        this._nameVisible = this._nameBoxCanvasGroup != null && this._nameBoxCanvasGroup.alpha > 0;

        this.dialogTyper.onTextWrite += delegate
        {
            if (this._onTypeAudioSource != null && this.playSoundOnType)
                this._onTypeAudioSource.PlayOneShot(this._onTypeAudioSource.clip);
        };
    }

    /// <summary>
    /// Space is only polled while a line is waiting for input.
    /// </summary>
    public void Update()
    {
        if(_waitForInput && Input.GetKeyDown(KeyCode.Space))
        {
            TriggerInput();
        }
    }

    /// <summary>
    /// True from SetText with waitForInput until the call to TriggerInput that ends the wait; with
    /// waitForInput false, waits on WaitForDialog end without input.
    /// </summary>
    private bool _waitForInput;
    /// <summary>
    /// The instruction reads the live flag, so yielding it straight after SetText starts waiting
    /// while the text is still being typed.
    /// </summary>
    public WaitForDialog WaitForDialog()
    {
        return new WaitForDialog(() => _waitForInput);
    }

    /// <summary>
    /// First press while typing: Complete runs the tween's OnComplete, which starts
    /// WaitForInputCoroutine and clears the tweener. The next press finds no tweener and ends the
    /// wait.
    /// </summary>
    public void TriggerInput()
    {
        if (_waitForInput)
        {
            if(_dialogTextTweener !=null)
            {
                _dialogTextTweener.Complete();
                _dialogTextTweener = null;
            }
            else
            {
                _waitForInput = false;
            }
        }
    }

    private Tweener _dialogTextTweener;
    /// <summary>
    /// A box below full alpha is faded in first; a call on a fully visible box leaves the fade
    /// alone.
    /// </summary>
    public DialogBox SetText(string text, bool waitForInput = true, Action onType = null, Action onComplete = null)
    {
        if (_canvasGroup.alpha < 1f)
        {
            this.visible = true;
        }

        this._waitForInput = waitForInput;
        // If the typer has no text component it returns null and no completion fires, so
        // onComplete never runs and the next TriggerInput just clears the flag.
        _dialogTextTweener = dialogTyper.SetText(text, onType, () => StartCoroutine(WaitForInputCoroutine(onComplete)));

        return this;
    }

    /// <summary>
    /// Clearing the tweener first makes the next TriggerInput end the wait instead of trying to
    /// finish typing again.
    /// </summary>
    private IEnumerator WaitForInputCoroutine(Action onComplete)
    {
        _dialogTextTweener = null;
        yield return WaitForDialog();
        onComplete?.Invoke();
        _dialogTextTweener = null;
    }

    /// <summary>
    /// A null sprite hides the image object; with no Image assigned the call does nothing but still
    /// chains.
    /// </summary>
    public DialogBox SetPortraitImage(Sprite newImage)
    {
        if (_portraitImage == null)
        {
            return this;
        }
        _portraitImage.sprite = newImage;
        _portraitImage.gameObject.SetActive(newImage != null);

        return this;
    }

    public enum Direction {left = 0, right = 1}

    /// <summary>
    /// The portrait's place in its parent's child order is set to first or last. The scale is
    /// replaced, not multiplied, so any earlier scale is lost.
    /// </summary>
    public DialogBox SetPortraitDirection(Direction direction, bool flipPortrait)
    {
        if (_portraitImage == null)
        {
            return this;
        }
        if (direction == Direction.right)
            _portraitImage.transform.SetAsLastSibling();
        else
            _portraitImage.transform.SetAsFirstSibling();
        _portraitImage.transform.localScale = flipPortrait ? new Vector3(-1, 1, 1) : Vector3.one;

        return this;
    }

    /// <summary>
    /// Changes only the horizontal alignment; the text stays vertically centred.
    /// </summary>
    public void SetTextDirectionDirection(Direction direction)
    {
        if (direction == Direction.right)
            dialogTyper.textUI.alignment = TextAlignmentOptions.MidlineRight;
        else
            dialogTyper.textUI.alignment = TextAlignmentOptions.MidlineLeft;
    }
}
