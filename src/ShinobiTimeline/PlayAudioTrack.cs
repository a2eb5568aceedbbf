/*
 * Timeline track that accepts PlayAudioClip clips, binds to an AudioSource, and mixes its clips
 * through PlayAudioMixerBehaviour, with one input per clip.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ShinobiTimeline
{
    [TrackColor(0.6698745f, 0.7661234f, 0.8676471f)]
    [TrackClipType(typeof(PlayAudioClip))]
    [TrackBindingType(typeof(AudioSource))]
    public class PlayAudioTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return ScriptPlayable<PlayAudioMixerBehaviour>.Create(graph, inputCount);
        }
    }
}
