/*
 * Timeline track that accepts DialogueClip clips, binds to a TimelineDialogueController, and mixes
 * its clips through DialogueMixerBehaviour, with one input per clip.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ShinobiTimeline
{
  [TrackColor(0.4398789f, 0.6301664f, 0.8308824f)]
  [TrackClipType(typeof(DialogueClip))]
  [TrackBindingType(typeof(TimelineDialogueController))]
  public class DialogueTrack : TrackAsset
  {
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
      return ScriptPlayable<DialogueMixerBehaviour>.Create(graph, inputCount);
    }

  }
}
