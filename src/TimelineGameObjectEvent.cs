/*
 * Scene object targeted by a timeline event clip. The clip's behaviour calls Activate on entry and
 * Deactivate on exit, which raise UnityEvents carrying the clip weight. In play mode, Activate can
 * also pause the timeline until the clip's duration is skipped. _isPlaying blocks repeat
 * activations unless keepActivatingEveryProcessedFrame is set, and edit mode raises separate
 * events without pausing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

public class TimelineGameObjectEvent : MonoBehaviour
{
    [Serializable]
    public class EventFloat : UnityEvent<float> { }
    
    public bool stopTimelineOnEnter;
    public bool keepActivatingEveryProcessedFrame;
    
    public EventFloat onClipEnter;
    public EventFloat onClipEnterEditorMode;
    public UnityEvent onClipExit;
    public UnityEvent onClipExitonClipExit;

    private PlayableDirector _playableDirector;
    private double _durationToSkipOnResume;
    private bool _isPlaying;

    public void Activate(float inputWeight, double durationToSkipOnResume, PlayableDirector playableDirector)
    {
        // The director is stored on every call so that a later ResumeTimeline call can restart it.
        _playableDirector = playableDirector;
        
        if (Application.isPlaying)
        {
            // With keepActivatingEveryProcessedFrame set, each call raises onClipEnter again and
            // applies the pause again.
            if(!keepActivatingEveryProcessedFrame)
                if(_isPlaying)
                    return;
            
            onClipEnter?.Invoke(inputWeight);

            if (stopTimelineOnEnter)
            {
                _durationToSkipOnResume = durationToSkipOnResume;
                // The pause is speed 0 on the root playable; the stored duration is added to the
                // director's time on resume.
                playableDirector.playableGraph.GetRootPlayable(0).SetSpeed(0);
            }

            _isPlaying = true;
        }
        else
        {
            onClipEnterEditorMode?.Invoke(inputWeight);
        }
    }

    public void Deactivate()
    {
        if (Application.isPlaying)
        {
            onClipExit?.Invoke();

            // Leaving a clip that paused the timeline resumes it; otherwise only the flag is
            // cleared.
            if (_isPlaying && stopTimelineOnEnter)
                ResumeTimeline();
            else
                _isPlaying = false;
        }
        else
        {
            onClipExitonClipExit?.Invoke();
        }
    }

    public void ResumeTimeline()
    {
        if (_playableDirector.playableGraph.IsValid())
        {
            // Adds the whole clip duration to the current time; for example, time 4.0 with a 2.0 s
            // clip resumes at 6.0.
            _playableDirector.time += _durationToSkipOnResume;
            _playableDirector.playableGraph.GetRootPlayable(0).SetSpeed(1);
            _isPlaying = false;
        }
    }
}
