/*
 * Serializable record of one named clip with its volume, pitch and loop settings, plus a runtime
 * AudioSource.
 */
using UnityEngine.Audio;
using UnityEngine;

[System.Serializable]
public class Sound {

    public string name;
    public AudioClip clip;

    [HideInInspector]
    public AudioSource source;

    public float volume = 1;

    public float pitch = 1;

    public bool loop = false;

}
