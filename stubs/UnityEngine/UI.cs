// Stand-in for UnityEngine.UI: Image, Text (sizes from a fixed glyph, no font rendering), Slider
// and LayoutRebuilder (no layout engine).
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// Each glyph is half the font size wide and one font size high.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;

        public float preferredWidth => text.Split('\n').Max(line => line.Length) * fontSize / 2f;
        public float preferredHeight => text.Length == 0 ? 0 : text.Split('\n').Length * fontSize;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Slider : MonoBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get => _value;
            set
            {
                float old = _value;
                SetValueWithoutNotify(value);
                if (_value != old)
                    onValueChanged.Invoke(_value);
            }
        }

        public void SetValueWithoutNotify(float input)
        {
            _value = Mathf.Clamp(input, 0, 1);
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// No layout engine here: nothing to rebuild.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
