// Stand-in for Unity's built-in components and assets that the scripts use (audio, canvas group,
// sprites, renderers and materials, animator, camera) and Debug. No rendering, no sound output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays in time only: isPlaying from Play until Stop, Pause or the clip's end, time advancing on
    /// unscaled time.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool _paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public float time { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Stand-in: every clip PlayOneShot played, with its volume scale.
        /// </summary>
        public List<(AudioClip clip, float volumeScale)> oneShots { get; } = new List<(AudioClip, float)>();

        public void Play()
        {
            if (clip == null)
                return;
            isPlaying = true;
            _paused = false;
        }

        public void Stop()
        {
            isPlaying = _paused = false;
            time = 0;
        }

        public void Pause()
        {
            _paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            // As in Unity, a destroyed source throws when it is used.
            if (destroyed)
                throw new MissingReferenceException(name);
            isPlaying = isPlaying || _paused;
            _paused = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            oneShots.Add((clip, volumeScale));
        }

        private void Update()
        {
            if (!isPlaying)
                return;
            time += Time.unscaledDeltaTime * pitch;
            if (time < clip.length)
                return;
            if (loop)
                time %= clip.length;
            else
                Stop();
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        /// <summary>
        /// The getter hands back the stored array itself, unlike Unity, whose materials getter
        /// gives instantiated copies of the renderer's materials.
        /// </summary>
        public Material[] materials { get; set; } = new Material[0];
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// A material's properties; HasProperty answers for the vectors it holds.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        public Vector2 mainTextureOffset { get; set; }

        public bool HasProperty(string name) => _vectors.ContainsKey(name);
        public Vector4 GetVector(string name) => _vectors.TryGetValue(name, out Vector4 value) ? value : default;
        public void SetVector(string name, Vector4 value) => _vectors[name] = value;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Stand-in: the state Play was last asked for.
        /// </summary>
        public string playingState { get; private set; }

        public void Play(string stateName)
        {
            playingState = stateName;
        }
    }

    /// <summary>
    /// An orthographic camera looking down z; no rendering.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public int pixelWidth { get; set; } = 1920;
        public int pixelHeight { get; set; } = 1080;

        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Ignores the camera's rotation and any perspective projection, unlike Unity, which maps
        /// through the camera's full transform and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (2 * orthographicSize);
            Vector3 offset = position - transform.position;
            return new Vector3(offset.x * pixelsPerUnit + pixelWidth / 2f, offset.y * pixelsPerUnit + pixelHeight / 2f, offset.z);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Log writes to standard output and LogError to standard error, unlike Unity, which sends
        /// both to its Console window and player log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, unlike Unity's attribute, which keeps it in a header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
