/*
 * Plays music without gaps from a stack of playlists, taking clips from the last one in PlayLists.
 * Two child AudioSources take turns: Update loads the next clip about a second before the current
 * one ends and schedules it on the DSP clock. Output volume is the saved Volume times BaseVolume.
 * The fades tween BaseVolume through GoKit, and a fade that reaches zero pauses both sources.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class MusicPlayer : MonoBehaviour
{
	public static MusicPlayer Instance;

    public List<MusicPlayList> PlayLists;
    
    private float _volume = 1.0f;
    public float baseVolume = 1.0f;
    public float BaseVolume
    {
        get { return baseVolume; }
        set
        {
            baseVolume = value;
            // Assigning Volume to itself pushes the new Volume × baseVolume product to both
            // sources.
            Volume = Volume;
        }
    }
    public float Volume
    {
        get { return _volume; }
        set
        {
            _volume = value;
            PlayerPrefs.SetFloat(UISettingsKeys.MusicVolume, _volume);
            foreach (AudioSource audioSource in audioSources)
            {
                if (audioSource != null)
                    audioSource.volume = _volume * baseVolume;
            }
        }
    }


    private AudioSource[] audioSources = new AudioSource[2];
    double nextEventTime;
    int flip;

    private GoTween Fadetween;
    private float baseVolumeReset = 1f;

    
    void Awake()
    {
        Instance = this;
        baseVolumeReset = baseVolume;
        Volume = PlayerPrefs.GetFloat(UISettingsKeys.MusicVolume, _volume);
        for (int i = 0; i < 2; ++i)
        {
            GameObject go = new GameObject("Player");
            go.transform.parent = gameObject.transform;
            audioSources[i] = go.AddComponent<AudioSource>();
            audioSources[i].ignoreListenerVolume = true;
            audioSources[i].volume = _volume * baseVolume;
            audioSources[i].loop = false;
        }
        previousTime = AudioSettings.dspTime;
    }


//Clears current playlists and sets to passed in
    public void SetPlayList(MusicPlayList playlist, bool bRemoveOld = true)
    {
        // Emptiness is checked before the change. If nothing was queued, -1 makes Update start the
        // new list at once; otherwise it follows when the current clip ends.
        bool empty = PlayLists.Empty();

        if (bRemoveOld)
            PlayLists.Clear();

        PlayLists.Add(playlist);

        if (empty)
            nextEventTime = -1;
    }

	void Start()
    {

    }

    double previousTime;
    bool running = false;
    public void StopMusic()
    {
        // Fading from zero to zero makes FadeComplete see 0 and pause both sources. Clearing the
        // clip makes the next PlayMusic fetch a new one.
        FadeMusicIn(1f, 0f, 0f);
        audioSources[flip].clip = null;
    }

    public void PlayMusic()
    {
        if (Fadetween != null)
            Fadetween.complete();

        running = true;
        // With no clip loaded, -1 makes Update pick one now; otherwise a paused source resumes.
        if (audioSources[flip].clip == null)
        {
            nextEventTime = -1;
        }
        else if (audioSources[flip].isPlaying == false)
        {
            audioSources[flip].Play();
        }
    }

    public void FadeOutMusic(float time, float delay = 0f)
    {
        if (Fadetween != null)
        {
            // Completing the running fade can move BaseVolume, so its current level is saved and
            // restored as the starting point of the new fade.
            float bVol = BaseVolume;
            PlayMusic();
            BaseVolume = bVol;
        }
        GoTweenConfig conf = new GoTweenConfig();
        conf.floatProp("BaseVolume", 0f);
        conf.delay = delay;
        conf.onCompleteHandler += FadeOutComplete;
        Fadetween = Go.to(this, time, conf);
    }

    public void FadeMusicToLevel(float time, float level, float delay = 0f)
    {
        if (Fadetween != null)
        {
            float bVol = BaseVolume;
            PlayMusic();
            BaseVolume = bVol;
        }
        GoTweenConfig conf = new GoTweenConfig();
        conf.floatProp("BaseVolume", level);
        conf.delay = delay;
        conf.onCompleteHandler += FadeComplete;
        Fadetween = Go.to(this, time, conf);
    }

    public void FadeMusicToDefault(float time, float delay = 0f)
    {
        FadeMusicToLevel(time, baseVolumeReset, delay);
    }

    public void FadeMusicIn(float time, float level, float delay)
    {
        PlayMusic();
        BaseVolume = 0f;
        GoTweenConfig conf = new GoTweenConfig();
        conf.floatProp("BaseVolume", level);
        conf.delay = delay;
        conf.onCompleteHandler += FadeComplete;
        Fadetween = Go.to(this, time, conf);
    }


    void FadeOutComplete(AbstractGoTween tween)
    {
        running = false;
        BaseVolume = baseVolumeReset;
        audioSources[0].Pause();
        audioSources[1].Pause();
        Fadetween = null;
    }

    void FadeComplete(AbstractGoTween tween)
    {
        // A fade to exactly 0 counts as a fade-out.
        if (BaseVolume == 0f)
        {
            FadeOutComplete(tween);
            return;
        }
        Fadetween = null;
    }

    void Update()
    {
        double time = AudioSettings.dspTime;
        double deltaTime = time - previousTime;
        previousTime = time;
        // While stopped, nextEventTime moves forward with the clock, so the gap to the scheduled
        // point stays as it was at pause.
        if (running == false || PlayLists.Empty())
        {
                nextEventTime += deltaTime;
            return;
        }
// fill up one of the two audio sources if it's not doing anything
        if (time + 1.0f > nextEventTime)
        {
            AudioClip clip = PlayLists.Last().NextClip();
            // A null clip means the last playlist has run out. It is popped and the next one
            // asked, until a clip turns up or no playlists remain.
            while (clip == null)
            {
                PlayLists.Pop();
                if (PlayLists.Empty())
                {
                    nextEventTime = -1;
                    return;
                }
                clip = PlayLists.Last().NextClip();
            }
            if (clip == null)
                return;

            flip = 1 - flip;
            audioSources[flip].clip = clip;
//if next event was longer ago than currently scheduled, play immediately
            if (nextEventTime < time)
            {
                audioSources[flip].Play();
                nextEventTime = time;
                Debug.Log("MusicPlayer: next track playing");
            }
            else
            {
                Debug.Log("MusicPlayer: Next track scheduled");
                audioSources[flip].PlayScheduled(nextEventTime);
            }
            nextEventTime += clip.length;
        }
    }
}
