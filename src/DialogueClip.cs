/*
 * Timeline clip asset that builds a dialogue playable from its Inspector-edited template; its clip
 * caps offer only speed scaling, with no blending.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class DialogueClip : PlayableAsset, ITimelineClipAsset
{
    public DialogueBehaviour template = new DialogueBehaviour();

    public ClipCaps clipCaps
    {
        get { return ClipCaps.SpeedMultiplier; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        // Each playable gets its own copy of the template's values as its behaviour.
        var playable = ScriptPlayable<DialogueBehaviour>.Create(graph, template);
        return playable;
    }
}
