/*
 * Shows timeline dialogue in an injected DialogBox and pauses or times the timeline around it. The
 * dialogue mixer calls StopTimelineAndSetData when a clip becomes current, which starts the text
 * in the box. Then either the root playable's speed is set to 0 until the box calls back
 * ResumeTimeline, or a coroutine resumes after the clip's duration. _executing and _currentData
 * make repeat calls for the same clip do nothing while that clip is still running.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Zenject;

public class TimelineDialogueController : MonoBehaviour
{
    [Inject] DialogBox dialogBox { get; set; }

    [SerializeField] private PlayableDirector _playableDirector;
    private double _durationToSkipOnResume;
    
    private bool _executing;
    private bool _waitingForInput;

    private DialogueBehaviour _currentData;

    public void SetName(string nameKey)
    {
        dialogBox.nameVisible = !string.IsNullOrEmpty(nameKey);
        dialogBox.dialogName = nameKey;
    }

    public void SetSprite(Sprite sprite)
    {
        dialogBox.SetPortraitImage(sprite);
    }

    public void SetTextInstant(string textKey, string nameText, float weight, int fontSize)
    {
        dialogBox.dialogTyper.SetTextInstant(textKey);
        // The weight becomes the box's alpha, so a call with weight 0 makes it fully transparent.
        dialogBox.GetComponent<CanvasGroup>().alpha = weight;
        SetName(nameText);
        // Empty text hides the box; this is how the mixer clears it.
        dialogBox.visible = !string.IsNullOrEmpty(textKey);
        // A font size of 0 keeps the box's current size.
        if (fontSize != 0)
        {
            dialogBox.fontSize = fontSize;
        }
    }

    public void StopTimelineAndSetData(double durationToSkipOnResume, DialogueBehaviour data)
    {
        // If the same clip is already running, the call returns, so repeated mixer calls do not
        // restart the text or the pause.
        if(_executing && data == _currentData)
            return;
        
        // Cancels any delayed resume still pending from an earlier clip.
        StopAllCoroutines();
        _currentData = data;
        
        _executing = true;
        _waitingForInput = data.waitForInput;

        if (data.fontSize != 0)
        {
            dialogBox.fontSize = data.fontSize;
        }
        
        SetName(data.nameKey);

        // Clips that wait for input hand ResumeTimeline to the box; the other clips resume by
        // timer after the clip's duration.
        if (_waitingForInput)
        {
            dialogBox.SetText(data.textKey, data.waitForInput, null, ResumeTimeline);
        }
        else
        {
            dialogBox.SetText(data.textKey, data.waitForInput, null, null);
            StartCoroutine(ResumeTimelineDelay((float) durationToSkipOnResume));
        }

        if (data.waitForInput)
        {
            _durationToSkipOnResume = durationToSkipOnResume;
            // Speed 0 on the root playable freezes the timeline. On resume, the stored duration is
            // added to the time; for example, pausing 0.1 s into a 3 s clip moves time forward 3
            // s.
            _playableDirector.playableGraph.GetRootPlayable(0).SetSpeed(0);
        }

    }

    public void ResumeTimeline()
    {
        // Does nothing, and leaves _executing set, when the graph is no longer valid.
        if (_playableDirector.playableGraph.IsValid())
        {
            // Only clips that waited for input changed the speed, so timer-resumed clips just
            // clear _executing.
            if (_waitingForInput)
            {
                _playableDirector.time += _durationToSkipOnResume;
                _playableDirector.playableGraph.GetRootPlayable(0).SetSpeed(1);
            }

            _executing = false;
        }
    }

    private IEnumerator ResumeTimelineDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        ResumeTimeline();
    }
}
