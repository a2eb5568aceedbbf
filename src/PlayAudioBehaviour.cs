/*
 * Data for one audio clip: the sound to play and its base volume.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class PlayAudioBehaviour : PlayableBehaviour
{
    public AudioClip clip;
    public float volume;
}
