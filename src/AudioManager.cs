/*
 * Keeps one audio player alive across scenes and plays clips looked up by name from three
 * inspector-filled lists, each on its own AudioSource, so music, effects and turn effects can
 * sound at once. Each request copies clip, volume and pitch onto that channel's source and plays
 * it, replacing what the source was playing.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    public Sound[] musicSounds, sfxSounds, sfxTurnSounds;
    public AudioSource musicSource, sfxSource, sfxTurnSource;

    /// <summary>
    /// A duplicate made by a later scene load destroys itself, so the first instance and its music
    /// keep running.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        PlayMusic("Theme");
    }

    public void PlayMusic(string name)
    {
        // Array.Find returns the first entry whose name matches exactly, or null; a miss only
        // logs.
        Sound s = Array.Find(musicSounds, x => x.name == name);
        if (s == null)
        {
            Debug.Log("Sound not Found");
        }
        else
        {
            musicSource.clip = s.clip;
            musicSource.volume = s.volume;
            musicSource.pitch = s.pitch;
            musicSource.Play();
            Debug.Log("Playing!");
        }
    }
 public void PlaySFX(string name)
    {
        Sound s = Array.Find(sfxSounds, x => x.name == name);
        if (s == null)
        {
            Debug.Log("Sound not Found");
        }
        else
        {
            sfxSource.clip = s.clip;
            sfxSource.volume = s.volume;
            sfxSource.pitch = s.pitch;
            sfxSource.Play();
        }
    }
    public void PlaySFXTurn(string name)
    {
        Sound s = Array.Find(sfxTurnSounds, x => x.name == name);
        if (s == null)
        {
            Debug.Log("Sound not Found");
        }
        else
        {
            sfxTurnSource.clip = s.clip;
            sfxTurnSource.volume = s.volume;
            sfxTurnSource.pitch = s.pitch;
            sfxTurnSource.Play();
        }
    }

}
