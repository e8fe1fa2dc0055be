using System;
using UnityEngine;

/// <summary>
/// A named clip with its volume and pitch, looked up by name in AudioManager's lists.
/// </summary>
[Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public float volume = 1f;
    public float pitch = 1f;
}
