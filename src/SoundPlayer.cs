/*
 * Plays sound effects by name from clips that Awake loads once from the Resources Sounds folder
 * into a dictionary keyed by clip name. One-shot requests use one source and are dropped while it
 * is still playing. Looped sounds use a second source; they start only when it is idle, and
 * StopLoopSound clears them. MuteSounds sets mute on every source in the sources array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    public static SoundPlayer Instance;

    public AudioSource oneShotSoundsSource;
    public AudioSource loopSoundSource;

    public AudioSource[] sources;
    
    private bool isSoundMuted = false;

    private Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

    void Awake()
    {
        Instance = this;
        GetAllSounds();
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Loading all sounds found in "Resources/Sounds" to dictionary
    /// </summary>
    void GetAllSounds()
    {
        UnityEngine.Object[] soundsLoaded = Resources.LoadAll("Sounds");
        if (soundsLoaded.Length > 0)
        {
            foreach (var sound in soundsLoaded)
            {
                // Every asset under Sounds is cast to AudioClip, which throws for any other asset
                // type, and two clips with the same name make Add throw.
                AudioClip clip = (AudioClip)sound;
                sounds.Add(clip.name, clip);
            }
        }
        else
        {
            Debug.LogWarning("Can't find sounds in dir _assets/Resources/Sounds_!");
        }
    }

    // Play a sound
    public void PlaySound(string clipName)
    {
        if (clipName.Length > 0)
        {
            if (sounds.ContainsKey(clipName))
            {
                // A new one-shot is skipped, not queued, while the previous one is still playing.
                if (!this.oneShotSoundsSource.isPlaying)
                {
                    this.oneShotSoundsSource.PlayOneShot(sounds[clipName]);
                }
            }
            else
            {
                Debug.LogWarning("Can't find audioclip with name : " + clipName);
            }
        }
        else
        {
            Debug.LogWarning("Audioclip not attached to script");
        }
    }

    public void PlaySound(AudioClip clip)
    {
        if (clip)
        {
            // The passed clip only supplies a name; the dictionary's clip of that name is what
            // plays.
            if (sounds.ContainsKey(clip.name))
            {
                if (!this.oneShotSoundsSource.isPlaying)
                {
                    this.oneShotSoundsSource.PlayOneShot(sounds[clip.name]);
                }
            }
            else
            {
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
            }
        }
        else
        {
            Debug.LogWarning("Audioclip not attached to script");
        }
    }

    // Play sound in loop
    public void PlayLoopSound(AudioClip clip)
    {
        if (clip)
        {
            if (sounds.ContainsKey(clip.name))
            {
                // A call made while a loop is already playing is ignored, so call StopLoopSound
                // first to switch loops.
                if (!this.loopSoundSource.isPlaying)
                {
                    this.loopSoundSource.clip = sounds[clip.name];
                    this.loopSoundSource.loop = true;
                    this.loopSoundSource.Play();
                }
            }
            else
            {
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
            }
        }
        else
        {
            Debug.LogWarning("Audioclip not attached to script");
        }

    }

    // Stop sound in loop
    public void StopLoopSound()
    {
        this.loopSoundSource.Stop();
        this.loopSoundSource.loop = false;
        this.loopSoundSource.clip = null;
    }

    // Mute Sounds
    public void MuteSounds(bool flag)
    {
        foreach (var item in sources)
        {
            item.mute = flag;
        }
    }
}
