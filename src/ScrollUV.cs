/*
 * Scrolls the textures of this object's renderer materials at constant rates. On every physics
 * step, each velocity in uvMotions, multiplied by the delta time, is added to every material.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour 
{
    public Vector2[] uvMotions;
    
    // private internals
    private Renderer _renderer;
    private Material[] _materials;
    
    void Awake() {
        _renderer = GetComponent<Renderer>();
        // Renderer.materials returns per-renderer instances, so the offsets change only on this
        // object.
        _materials = _renderer.materials;
    }
 
    private void FixedUpdate() {
        // All entries in uvMotions add together; for example, (0.1, 0) and (0, 0.2) at 0.02 s per
        // step move the offset by (0.002, 0.004).
        for (var motionIndex = 0; motionIndex < uvMotions.Length; motionIndex++)
        {
            for (var materialIndex = 0; materialIndex < _materials.Length; materialIndex++)
            {
                // For materials that have the TextureInsideMaskUV vector, that vector's x and y
                // are shifted instead of the main texture offset; its z and w are left as they
                // were.
                if (_materials[materialIndex].HasProperty("TextureInsideMaskUV"))
                {
                    var motion = _materials[materialIndex].GetVector("TextureInsideMaskUV");
                    motion.x += uvMotions[motionIndex].x * Time.deltaTime;
                    motion.y += uvMotions[motionIndex].y * Time.deltaTime;
                    _materials[materialIndex].SetVector("TextureInsideMaskUV", motion);
                } 
                else
                {
                    var offset = _materials[materialIndex].mainTextureOffset;
                    offset.x += uvMotions[motionIndex].x * Time.deltaTime;
                    offset.y += uvMotions[motionIndex].y * Time.deltaTime;
                    _materials[materialIndex].mainTextureOffset = offset;
                }
            }
        }
    }
    
}
