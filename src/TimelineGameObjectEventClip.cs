/*
 * Timeline clip asset that links a scene TimelineGameObjectEvent to its playable. Each created
 * playable gets a copy of the template, whose target is resolved from the exposed reference
 * through the graph's resolver.
 */
using System;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class TimelineGameObjectEventClip : PlayableAsset, ITimelineClipAsset
{
  public TimelineGameObjectEventBehaviour template = new TimelineGameObjectEventBehaviour();
  public ExposedReference<TimelineGameObjectEvent> targetObject;

  public ClipCaps clipCaps
  {
    // No caps, so these clips have no blending, speed or extrapolation options.
    get { return ClipCaps.None; }
  }

  public override Playable CreatePlayable (PlayableGraph graph, UnityEngine.GameObject owner)
  {
    var playable = ScriptPlayable<TimelineGameObjectEventBehaviour>.Create(graph, template);
    TimelineGameObjectEventBehaviour clone = playable.GetBehaviour ();
    clone.targetObject = targetObject.Resolve(graph.GetResolver());
    return playable;
  }
}
