// Stand-in for TextMeshPro (TMPro): the UI text component's properties only, no rendering.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        MidlineLeft = 4097,
        MidlineRight = 4100,
    }

    [RequireComponent(typeof(RectTransform))]
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; } = "";
        public int maxVisibleCharacters { get; set; } = 99999;
        public float fontSize { get; set; } = 36;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
    }
}
