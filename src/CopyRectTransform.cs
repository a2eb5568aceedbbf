/*
 * Makes this RectTransform follow a target's world position and size, each with an offset, and
 * updates after other Update code whenever the target reports a transform change.
 */
using UnityEngine;

public class CopyRectTransform : MonoBehaviour
{
    public RectTransform target;
    public bool copyPosition = true;
    public bool copyScale = true;
    public Vector2 positionOffset;
    public Vector2 sizeOffset;

    private RectTransform _thisTransform;

    private void Awake()
    {
        _thisTransform = GetComponent<RectTransform>();
    }

    private void LateUpdate()
    {
        if(target.hasChanged)
        {
            CopyTransform();
        }
    }

    public void CopyTransform()
    {
        if(copyPosition)
        {
            _thisTransform.position = target.position + new Vector3(positionOffset.x, positionOffset.y);
        }
        if(copyScale)
        {
            // copyScale controls sizeDelta, not localScale.
            _thisTransform.sizeDelta = target.sizeDelta + sizeOffset;
        }
    }
}
