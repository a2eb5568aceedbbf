// Stand-in for the SuperTextMesh package's text component: text and colour only, no rendering.
using UnityEngine;

public class SuperTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;

    /// <summary>
    /// Nothing is drawn here, so there is nothing to rebuild.
    /// </summary>
    public void Rebuild()
    {
    }
}
