/*
 * Drives a TimelineDialogueController from the dialogue track. Each frame it picks the clip with
 * the greatest positive weight and hands it to the controller once, when that clip becomes
 * current. When no clip has weight, it clears the dialog box. _isPlaying and _playingBehaviour
 * carry state across frames, so the controller is called once per clip entry rather than every
 * frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Playables;

public class DialogueMixerBehaviour : PlayableBehaviour
{
    private bool _isPlaying;
    private DialogueBehaviour _playingBehaviour;
    
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // Returns at once when the track has no binding or the binding is not a
        // TimelineDialogueController.
        TimelineDialogueController trackBinding = playerData as TimelineDialogueController;
        
        if(!trackBinding)
            return;
            
        int inputCount = playable.GetInputCount ();

        // Counts how many times a new highest weight was found, so it is nonzero exactly when some
        // input has a weight above 0.
        int inputActive = 0;
        float weightActive = 0;
        DialogueBehaviour behaviourActive = null;
        ScriptPlayable<DialogueBehaviour> playableActive = new ScriptPlayable<DialogueBehaviour>();
        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<DialogueBehaviour> inputPlayable = (ScriptPlayable<DialogueBehaviour>)playable.GetInput(i);
            DialogueBehaviour input = inputPlayable.GetBehaviour ();
        
            // The comparison is strict and starts from 0, so zero-weight inputs never win and the
            // first of equal weights wins; for example, weights 0, 0.4, 0.4 select index 1.
            if (inputWeight > weightActive)
            {
               weightActive = inputWeight;
               inputActive ++;
                // When a different clip takes the lead, _isPlaying is cleared so the block below
                // sends data for the new clip.
                if (_isPlaying && _playingBehaviour != input)
                {
                    _isPlaying = false;
                }
               behaviourActive = input;
               playableActive = inputPlayable;
            }
        }

        if (inputActive > 0 && ! _isPlaying)
        {
            // In edit mode the text is also written instantly, with the clip weight used as the
            // dialog box's alpha.
            if (!Application.isPlaying)
                trackBinding.SetTextInstant(behaviourActive.textKey, behaviourActive.nameKey, weightActive, behaviourActive.fontSize);
            
            // The clip's duration becomes the amount of time to skip forward when the timeline
            // resumes.
            trackBinding.StopTimelineAndSetData(playableActive.GetDuration(), behaviourActive);
            trackBinding.SetSprite(behaviourActive.image);
            _playingBehaviour = behaviourActive;
            _isPlaying = true;
        }

        // When every weight is 0, the text is emptied, which hides the box and sets its alpha to
        // 0, and the portrait is cleared, once per exit.
        if (inputActive == 0 && _isPlaying)
        {
            trackBinding.SetTextInstant("", "", 0, 0);
            trackBinding.SetSprite(null);
            _isPlaying = false;
        }
    }
    

}
