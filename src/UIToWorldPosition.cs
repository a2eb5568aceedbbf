/*
 * Each frame moves a UI element to this object's screen position as seen by the given camera, so
 * the element follows it.
 */
using UnityEngine;

public class UIToWorldPosition : MonoBehaviour
{
    [Tooltip("The RectTransform object to move")]
    [SerializeField]
    private RectTransform _uiObject;
    [Tooltip("The camera used to calculate the transformation")]
    [SerializeField]
    private Camera _camera;

    private void Update()
    {
        _uiObject.position = _camera.WorldToScreenPoint(this.transform.position);
    }
}
