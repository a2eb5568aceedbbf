/*
 * Timeline track for TimelineGameObjectEventClip clips. It has no binding, because each clip
 * resolves its own target, and its mixer passes every clip's weight to that clip's behaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ShinobiTimeline
{
  [TrackColor(0.855f, 0.8623f, 0.87f)]
  [TrackClipType(typeof(TimelineGameObjectEventClip))]
  public class TimelineGameObjectEventTrack : TrackAsset
  {
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
      return ScriptPlayable<TimelineGameObjectEventMixerBehaviour>.Create(graph, inputCount);
    }
  } 
}
