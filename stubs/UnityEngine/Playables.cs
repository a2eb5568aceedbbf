// Stand-in for UnityEngine.Playables: playables as nodes with inputs, weights, local time and
// speed; a graph that a PlayableDirector builds from its timeline on Play and evaluates each frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public struct FrameData
    {
    }

    public interface IPlayable
    {
        PlayableNode node { get; }
    }

    /// <summary>
    /// What a playable handle points at.
    /// </summary>
    public sealed class PlayableNode
    {
        internal PlayableGraph graph;
        internal PlayableBehaviour behaviour;
        internal readonly List<PlayableNode> inputs = new List<PlayableNode>();
        internal readonly List<float> weights = new List<float>();
        internal double time;
        internal double duration = double.MaxValue;
        internal double speed = 1;

        internal PlayableNode(PlayableGraph graph, int inputCount, PlayableBehaviour behaviour)
        {
            this.graph = graph;
            this.behaviour = behaviour;
            for (int i = 0; i < inputCount; i++)
            {
                inputs.Add(null);
                weights.Add(0);
            }
        }
    }

    public struct Playable : IPlayable
    {
        public PlayableNode node { get; }

        internal Playable(PlayableNode node)
        {
            this.node = node;
        }
    }

    public struct ScriptPlayable<T> : IPlayable where T : PlayableBehaviour, new()
    {
        public PlayableNode node { get; }

        private ScriptPlayable(PlayableNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// The behaviour is a copy of the template.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            return new ScriptPlayable<T>(new PlayableNode(graph, inputCount, template == null ? new T() : template.Clone()));
        }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T>(new PlayableNode(graph, inputCount, new T()));
        }

        public T GetBehaviour() => (T)node?.behaviour;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.node);
        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T>(playable.node);
    }

    public static class PlayableExtensions
    {
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable => playable.node.inputs.Count;
        public static Playable GetInput<U>(this U playable, int index) where U : struct, IPlayable => new Playable(playable.node.inputs[index]);
        public static float GetInputWeight<U>(this U playable, int index) where U : struct, IPlayable => playable.node.weights[index];
        public static double GetTime<U>(this U playable) where U : struct, IPlayable => playable.node.time;
        public static double GetDuration<U>(this U playable) where U : struct, IPlayable => playable.node.duration;
        public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable => playable.node.duration = value;
        public static double GetSpeed<U>(this U playable) where U : struct, IPlayable => playable.node.speed;
        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable => playable.node.speed = value;
        public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable => playable.node.graph;
    }

    public abstract class PlayableBehaviour
    {
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }

        internal PlayableBehaviour Clone() => (PlayableBehaviour)MemberwiseClone();
    }

    public struct PlayableGraph
    {
        private PlayableDirector _resolver;
        private Playable _root;

        internal PlayableGraph(PlayableDirector resolver)
        {
            _resolver = resolver;
            _root = default;
        }

        internal void SetRoot(Playable root) => _root = root;

        public bool IsValid() => _resolver != null;
        /// <summary>
        /// The index is ignored and the single root built by Play is returned, while Unity returns
        /// the graph's root playable at that index.
        /// </summary>
        public Playable GetRootPlayable(int index) => _root;
        public IExposedPropertyTable GetResolver() => _resolver;
    }

    public struct PlayableBinding
    {
        public Object sourceObject { get; set; }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

        public virtual IEnumerable<PlayableBinding> outputs => Enumerable.Empty<PlayableBinding>();
    }

    public struct PropertyName
    {
        private readonly string _name;

        public PropertyName(string name)
        {
            _name = name;
        }

        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public override string ToString() => _name;
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            // Falls back to defaultValue whenever the looked-up value is null, even when the id is
            // registered with a null value. Unity's Resolve uses the table's value whenever
            // idValid is true and takes defaultValue only otherwise.
            Object value = resolver?.GetReferenceValue(exposedName, out _);
            return (value ?? defaultValue) as T;
        }
    }

    /// <summary>
    /// Builds the timeline's graph on Play; each frame advances time by deltaTime times the root
    /// playable's speed, weights each clip 1 inside it and 0 outside, sets its local time and
    /// calls each track mixer's ProcessFrame with the track's binding.
    /// </summary>
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        private readonly Dictionary<Object, Object> _bindings = new Dictionary<Object, Object>();
        private readonly Dictionary<string, Object> _references = new Dictionary<string, Object>();
        private readonly List<(TrackAsset track, List<TimelineClip> clips, Playable mixer)> _mixers = new List<(TrackAsset, List<TimelineClip>, Playable)>();

        public PlayableAsset playableAsset { get; set; }
        public PlayableGraph playableGraph { get; private set; }
        public double time { get; set; }

        public void SetGenericBinding(Object key, Object value) => _bindings[key] = value;
        public Object GetGenericBinding(Object key) => _bindings.TryGetValue(key, out Object value) ? value : null;
        public void SetReferenceValue(PropertyName id, Object value) => _references[id.ToString() ?? ""] = value;

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            idValid = _references.TryGetValue(id.ToString() ?? "", out Object value);
            return value;
        }

        public void Play()
        {
            var graph = new PlayableGraph(this);
            var root = new Playable(new PlayableNode(graph, 0, null));
            graph.SetRoot(root);
            playableGraph = graph;
            _mixers.Clear();
            foreach (var track in (playableAsset as TimelineAsset)?.GetRootTracks() ?? Enumerable.Empty<TrackAsset>())
            {
                var clips = track.GetClips().ToList();
                Playable mixer = track.CreateTrackMixer(graph, gameObject, clips.Count);
                for (int i = 0; i < clips.Count; i++)
                {
                    Playable input = ((PlayableAsset)clips[i].asset).CreatePlayable(graph, gameObject);
                    input.SetDuration(clips[i].duration);
                    mixer.node.inputs[i] = input.node;
                }
                root.node.inputs.Add(mixer.node);
                root.node.weights.Add(1);
                _mixers.Add((track, clips, mixer));
            }
        }

        private void Update()
        {
            if (!playableGraph.IsValid())
                return;
            time += Time.deltaTime * playableGraph.GetRootPlayable(0).GetSpeed();
            foreach (var (track, clips, mixer) in _mixers)
            {
                for (int i = 0; i < clips.Count; i++)
                {
                    bool inside = time >= clips[i].start && time < clips[i].end;
                    mixer.node.weights[i] = inside ? 1 : 0;
                    mixer.node.inputs[i].time = System.Math.Clamp(time - clips[i].start, 0, clips[i].duration);
                }
                mixer.node.behaviour.ProcessFrame(mixer, new FrameData(), GetGenericBinding(track));
            }
        }
    }
}
