/*
 * Data that one dialogue clip carries: a portrait sprite, name and text keys, a font size, and
 * whether the timeline waits for input.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class DialogueBehaviour : PlayableBehaviour
{
    public Sprite image;
    public string nameKey;
    public string textKey;
    /// <summary>
    /// A value of 0 leaves the dialog box's current font size unchanged.
    /// </summary>
    public int fontSize;
    public bool waitForInput = true;
}
