// Stand-in for UnityEngine.Timeline: a TimelineAsset holding tracks, tracks holding clips (start,
// duration, asset), and the track attributes. The runtime is the PlayableDirector in Playables.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        None = 0,
        SpeedMultiplier = 8,
        Blending = 16,
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; }
        public double end => start + duration;
        public Object asset { get; set; }
    }

    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> _tracks = new List<TrackAsset>();

        public T CreateTrack<T>() where T : TrackAsset, new()
        {
            var track = new T();
            _tracks.Add(track);
            return track;
        }

        public IEnumerable<TrackAsset> GetRootTracks() => _tracks;

        public override IEnumerable<PlayableBinding> outputs => _tracks.Select(t => new PlayableBinding { sourceObject = t });

        /// <summary>
        /// The director builds the timeline's graph itself.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => default;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        private readonly List<TimelineClip> _clips = new List<TimelineClip>();

        public TimelineClip CreateClip<T>() where T : PlayableAsset, new()
        {
            var clip = new TimelineClip { asset = new T(), duration = 5 };
            _clips.Add(clip);
            return clip;
        }

        public IEnumerable<TimelineClip> GetClips() => _clips;

        public abstract Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => CreateTrackMixer(graph, owner, _clips.Count);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        /// <summary>
        /// The argument is discarded, so the attribute carries no type here, while Unity's
        /// TrackBindingTypeAttribute keeps it in its type field.
        /// </summary>
        public TrackBindingTypeAttribute(Type type)
        {
        }
    }
}
