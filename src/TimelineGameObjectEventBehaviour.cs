using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Per-clip runtime state; the mixer calls Process for it every frame.
/// </summary>
[Serializable]
public class TimelineGameObjectEventBehaviour : PlayableBehaviour
{
  public TimelineGameObjectEvent targetObject;

  private bool _isPlaying;

  public void Process(float inputWeight, ScriptPlayable<TimelineGameObjectEventBehaviour> inputPlayable, PlayableDirector director)
  {
    // If we don't want to keep activating the event every frame, we tell it
    // that the weight is 0 if we're on the last frame of the clip
    if (!targetObject.keepActivatingEveryProcessedFrame && Mathf.Approximately((float) inputPlayable.GetTime(), (float) inputPlayable.GetDuration()))
    {
        inputWeight = 0;
    }
    
    // _isPlaying makes Activate and Deactivate happen once per entry and exit.
    if (inputWeight > 0f && !_isPlaying)
    {
      targetObject.Activate(inputWeight, inputPlayable.GetDuration(), director);
      _isPlaying = true;
    }

    if (inputWeight == 0f && _isPlaying)
    {
      targetObject.Deactivate();
      _isPlaying = false;
    }
    
  } // Process()
} // class TimelineGameObjectEventBehaviour
