/*
 * Maps a value linearly between ranges: 5 in 0–10 to 0–100 gives 50.
 */
using UnityEngine;

public static class FloatExtension
{
    public static float Remap(this float value, float oldFrom, float oldTo, float newFrom, float newTo)
    {
        return (((value - oldFrom) / (oldTo - oldFrom)) * (newTo - newFrom)) + newFrom;
    }
}
