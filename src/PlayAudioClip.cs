/*
 * Timeline clip asset that builds an audio playable from its template.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class PlayAudioClip : PlayableAsset, ITimelineClipAsset
{
    public PlayAudioBehaviour template = new PlayAudioBehaviour();

    public ClipCaps clipCaps
    {
        // Blending lets overlapping clips cross-fade; the mixer scales the volume by the resulting
        // weight.
        get { return ClipCaps.Blending; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<PlayAudioBehaviour>.Create(graph, template);
        return playable;
    }
}
