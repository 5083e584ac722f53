/*
 * Builds one AudioSource per configured Sound in Awake, copying its clip and playback settings,
 * then plays or stops sounds looked up by name. Start keeps the object across scene loads and
 * makes the first instance the shared Instance, destroying any later copy.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    public static AudioManager Instance;

    private void Awake()
    {
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            // Lets these sources keep playing while the audio listener is paused.
            s.source.ignoreListenerPause = true;
            s.source.clip = s.clip;

            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            s.source.playOnAwake = false;
        }
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    public void Play(string name)
    {
        Sound s = null;
        foreach (Sound sound in sounds)
        {
            // Linear search by name; the first match wins, and an unknown name does nothing.
            if (sound.name == name)
            {
                s = sound;
                break;
            }
        }
        if (s == null)
            return;
        s.source.Play();
    }

    public void Stop(string name)
    {
        Sound s = null;
        foreach (Sound sound in sounds)
        {
            if (sound.name == name)
            {
                s = sound;
                break;
            }
        }
        if (s == null)
            return;
        s.source.Stop();
    }
}
