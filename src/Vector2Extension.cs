/*
 * Rotates a 2D vector counter-clockwise by degrees with the rotation matrix; (1,0) by 90 gives
 * about (0,1).
 */
using UnityEngine;

/// <summary>
/// Class used to define Vector2 extension methods.
/// </summary>
public static class Vector2Extension
{
    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        float sinDegrees = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cosDegrees = Mathf.Cos(degrees * Mathf.Deg2Rad);
        float tx = v.x;
        float ty = v.y;
        v.x = (cosDegrees * tx) - (sinDegrees * ty);
        v.y = (sinDegrees * tx) + (cosDegrees * ty);
        // v is a struct copy, so the caller's vector changes only if the result is assigned.
        return v;
    }
}
