using UnityEngine;

/// <summary>
/// Scrolls every material on this object's Renderer each physics step, moving either the
/// "TextureInsideMaskUV" vector or the main texture offset.
/// </summary>
public class ScrollUV : MonoBehaviour 
{
    public Vector2[] uvMotions;
    
    // private internals
    private Renderer _renderer;
    private Material[] _materials;
    
    void Awake() {
        _renderer = GetComponent<Renderer>();
        // Renderer.materials returns per-object instances, so scrolling here never touches the
        // shared material assets.
        _materials = _renderer.materials;
    }
 
    private void FixedUpdate() {
        // Every entry in uvMotions is added to every material, so two entries of (0.1, 0) scroll
        // each material at 0.2 units per second.
        for (var xIndex = 0; xIndex < uvMotions.Length; xIndex++)
        {
            for (var yIndex = 0; yIndex < _materials.Length; yIndex++)
            {
                // Materials that expose "TextureInsideMaskUV" scroll that vector instead of their
                // main texture offset.
                if (_materials[yIndex].HasProperty("TextureInsideMaskUV"))
                {
                    var motion = _materials[yIndex].GetVector("TextureInsideMaskUV");
                    motion.x += uvMotions[xIndex].x * Time.deltaTime;
                    motion.y += uvMotions[xIndex].y * Time.deltaTime;
                    _materials[yIndex].SetVector("TextureInsideMaskUV", motion);
                } 
                else
                {
                    var offset = _materials[yIndex].mainTextureOffset;
                    offset.x += uvMotions[xIndex].x * Time.deltaTime;
                    offset.y += uvMotions[xIndex].y * Time.deltaTime;
                    _materials[yIndex].mainTextureOffset = offset;
                }
            }
        }
    }
    
}
