/*
 * Makes the object orbit its starting point. Awake inserts a new pivot parent at that point,
 * tilted by initialRotation, and moves the object out by radius in the pivot's space; each physics
 * step then rotates the pivot.
 */
using UnityEngine;

public class CarousleRotator : MonoBehaviour
{
    public bool keepOriginalRotation;
    public Vector3 initialRotation;
    public Vector3 radius;
    public Vector3 rotationPerTick;


    private Transform _parent;

    void Awake()
    {
        GameObject parentGO = new GameObject("Rotator parent");
        _parent = parentGO.transform;
        _parent.position = transform.position;
        _parent.SetParent(transform.parent);
        _parent.localScale = Vector3.one;
        _parent.localEulerAngles = initialRotation;
        transform.SetParent(_parent);
        transform.localPosition = radius;
    }

    void FixedUpdate()
    {
        _parent.Rotate(rotationPerTick);
        if (keepOriginalRotation)
        {
            // Rotates the object the same amount back in its own space, so that it keeps its
            // facing while orbiting.
            transform.Rotate(-rotationPerTick);
        }
    }
}
