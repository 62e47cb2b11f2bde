/*
 * Plays sound effects through a pool of child AudioSources that Awake creates, reachable through
 * the static Instance. Each play call takes an idle source from audioSources, starts it and moves
 * it to playingAudioSources. Update moves a source back once it has stopped, whether it ended by
 * itself or StopClip or StopAllClips stopped it. Volume is loaded from and saved to PlayerPrefs,
 * and it is pushed to every source in both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class SFXPlayer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last SFXPlayer to wake replaces any earlier one.
    /// </summary>
    public static SFXPlayer Instance;

    /// <summary>
    /// Number of sources created up front; the pool grows past it on demand and never shrinks.
    /// </summary>
    public int NumSources = 5;

    private float _volume = 1.0f;

    public float Volume
    {
        get
        {
            return _volume;
        }
        set
        {
            _volume = value;

            // Every assignment writes the value back to PlayerPrefs, including the one made in
            // Awake.
            PlayerPrefs.SetFloat(UISettingsKeys.SFXVolume, _volume);

            foreach (AudioSource source in audioSources)
            {
                source.volume = _volume;
            }

            foreach (AudioSource source in playingAudioSources)
            {
                source.volume = _volume;
            }
        }
    }

    private List<AudioSource> audioSources = new List<AudioSource>();
    private List<AudioSource> playingAudioSources = new List<AudioSource>();

    private void Awake()
    {
        Instance = this;

        // Reads the stored volume and falls back to 1.0; going through the setter applies it,
        // although both lists are still empty at this point.
        Volume = PlayerPrefs.GetFloat(UISettingsKeys.SFXVolume, _volume);

        for (int i = 0; i < NumSources; i++)
        {
            CreateAudioSource();
        }
    }

    private void Update()
    {
        //Check playing audio sources
        for (int i = 0; i < this.playingAudioSources.Count; i++)
        {
            AudioSource source = this.playingAudioSources[i];
            
            if (!source.isPlaying)
            {
                this.audioSources.Add(source);
                // Decrementing i after the removal keeps the next element, which shifted into slot
                // i, from being skipped.
                this.playingAudioSources.RemoveAt(i--);
            }
        }
    }

    private void CreateAudioSource()
    {
        GameObject go = new GameObject("Player");
        go.transform.parent = this.gameObject.transform;

        AudioSource source = go.AddComponent<AudioSource>();
        // Listener volume is ignored, so only Volume sets how loud these sources are.
        source.ignoreListenerVolume = true;
        source.volume = _volume;

        this.audioSources.Add(source);
    }

    private AudioSource GetAudioSource()
    {
        if (this.audioSources.Count == 0)
        {
            Debug.Log("Audio Source Pool too small");
            // With NumSources 5, a sixth clip playing at the same time logs this and adds a sixth
            // source, which then stays in the pool.
            this.CreateAudioSource();
        }

        return this.audioSources.Pop();
    }

    public AudioSource PlayClipLooping(AudioClip ac, float pitch = 1.0f)
    {
        AudioSource source = this.GetAudioSource();
        source.clip = ac;
        source.pitch = pitch;
        // A looping source keeps isPlaying true, so Update returns it to the pool only after
        // StopClip or StopAllClips stops it; the caller gets the source back and can control it
        // too.
        source.loop = true;
        source.Play();

        this.playingAudioSources.Add(source);

        return source;
    }

    public void PlayClip(AudioClip ac)
    {
        PlayClip(ac, 1.0f);
    }

    public void PlayClip(AudioClip ac, float pitch)
    {
        AudioSource source = this.GetAudioSource();
        source.clip = ac;
        source.pitch = pitch;
        source.PlayOneShot(ac);

        this.playingAudioSources.Add(source);
    }

    public void StopClip(AudioClip ac)
    {
        for (int i = 0; i < this.playingAudioSources.Count; i++)
        {
            // Only the first playing source with this clip is stopped, so a clip playing on two
            // sources needs two calls.
            if (playingAudioSources[i].isPlaying && playingAudioSources[i].clip == ac)
            {
                playingAudioSources[i].Stop();
                break;
            }
        }
    }

    public void StopAllClips()
    {
        for (int i = 0; i < this.playingAudioSources.Count; i++)
        {
            if (playingAudioSources[i].isPlaying)
            {
                playingAudioSources[i].Stop();
            }
        }
    }
}
