/*
 * Holds a string key that AddValuesThroughTag uses to group this object's components.
 */
using UnityEngine;

public class EntityTag : MonoBehaviour
{
    public string key;
}
