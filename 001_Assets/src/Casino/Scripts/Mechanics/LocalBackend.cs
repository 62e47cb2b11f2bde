/*
 * Implements IBackendInterface for standalone play, with most calls forwarded to scene singletons:
 * balance goes to PlayerDataController, analytics to AnalyticsController as Firebase parameters,
 * audio to MusicPlayer and SFXPlayer, ads to AdsVideoManager, config to ConfigReader and scene
 * changes to StandaloneLevelController. Construction makes sure an object tagged Backend exists,
 * spawning a prefab when none is found. Banner and interstitial ad calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class LocalBackend : IBackendInterface
{
    public event Action OnGameplayPaused;
    public event Action OnGameplayUnpaused;

    public LocalBackend()
    {
        // Spawning is skipped whenever any active object tagged Backend already exists, whatever
        // created it.
        GameObject localBackend = GameObject.FindGameObjectWithTag("Backend");

        if (localBackend != null)
            return;

        // Resources.Load finds the prefab by name under a Resources folder; the clone goes into
        // the scene and no reference to it is kept.
        GameObject LocalBackendPrefab = Resources.Load<GameObject>("LocalBackend");
        GameObject.Instantiate(LocalBackendPrefab);
    }

    #region COIN_BALANCE

    private int Balance
    {
        get
        {
            return PlayerDataController.Instance.GetCurrentBalance();
        }
        set
        {
            PlayerDataController.Instance.ChangeBalance(value);
        }
    }

    public void AddBalance(int amount, Transform ChipPosition = null)
    {
        PlayerDataController.Instance.AddBalance(amount, ChipPosition);
    }

    public void SubtractBalance(int amount)
    {
        PlayerDataController.Instance.SubtractBalance(amount);
    }

    public int GetCurrentBalance()
    {
        return PlayerDataController.Instance.GetCurrentBalance();
    }

    #endregion

    #region ANALYTICS

    /// <summary>
    /// Copies the optional string payload into Firebase Analytics Parameter objects in dictionary
    /// enumeration order, so {"bet":"50"} becomes one Parameter("bet","50"); a null payload is
    /// passed on as a null array.
    /// </summary>
    public void LogEvent(string EventCategory, string EventID, Dictionary<string, string> payload = null)
    {
        try
        {
            Parameter[] analyticsPayload = null;

            if (payload != null)
            {
                analyticsPayload = new Parameter[payload.Count];
                int index = 0;
                foreach (string key in payload.Keys)
                {
                    analyticsPayload[index] = new Parameter(key, payload[key]);
                    index++;
                }
            } 

            AnalyticsController.instance.LogEvent(EventCategory, EventID, analyticsPayload);
        }
        catch (Exception e)
        {
            // Any exception thrown while building or sending the event, including a null
            // AnalyticsController instance, is logged here and not rethrown, so the caller carries
            // on.
            Debug.LogErrorFormat("LocalBackend.LogEvent encountered an exception {0} from {1} \n",e.Message, e.Source);
        }
    }

    public void LogUserProperties(Dictionary<string,string> properties)
    {
        try
        {
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("LocalBackend.LogUserProperties encountered an exception {0} from {1} \n", e.Message, e.Source);
        }
    }
    #endregion
    #region PLAYER_EXP
    public void AddEXP( int amount, Transform ExpPopupPosition = null )
    {
        // Not Implemented
        Debug.LogFormat("Added {0} exp", amount);
    }
    #endregion

    #region AUDIO

    public void PlayMusic(AudioClip music)
    {
        MusicPlayer.Instance.PlayMusic();
    }

    public void StopMusic(float fadeOutTime = 0)
    {
        MusicPlayer.Instance.FadeOutMusic(fadeOutTime);
    }

    public void PlaySound(AudioClip sound, bool loop = false)
    {
        // Looping clips go through PlayClipLooping with 1 as its second argument; all other clips
        // go through PlayClip.
        if(loop)
        {
            SFXPlayer.Instance.PlayClipLooping(sound, 1);
        }
        else
        {
            SFXPlayer.Instance.PlayClip(sound);
        }
    }

    public void StopSound(AudioClip sound)
    {
        SFXPlayer.Instance.StopClip(sound);
    }

    public void StopAllSounds()
    {
        SFXPlayer.Instance.StopAllClips();
        // Music is faded with a zero duration while every SFX clip is stopped.
        MusicPlayer.Instance.FadeOutMusic(0f);
    }

    public void SetSoundVolume(float volume)
    {
        // The volume goes straight to the player singleton, with no clamping or PlayerPrefs write
        // in this method.
        SFXPlayer.Instance.Volume = volume;
    }

    public void SetMusicVolume(float volume)
    {
        MusicPlayer.Instance.Volume = volume;
    }

    public float GetSoundVolume()
    {
        return SFXPlayer.Instance.Volume;
    }

    public float GetMusicVolume()
    {
        return MusicPlayer.Instance.Volume;
    }

    #endregion

    public void ShowBannerAds()
    {
        //NOT IMPLEMENTED
    }

    public void HideBannerAds()
    {
        //NOT IMPLEMENTED
    }

    public void ShowInterstitalAd()
    {
        // NOT IMPLEMENTED
    }

    /// <summary>
    /// The callback is handed to ConfigReader, which decides when it runs and with what value.
    /// </summary>
    public void GetConfig(string name, Action<string> callback)
    {
        ConfigReader.GetConfig(name, callback);
    }

    public void ShowVideoAd(Action<bool> AdFinishedCallback, int zone = 0)
    {
        // Passes false, the zone and the callback to AdsVideoManager; the callback receives a bool
        // result.
        AdsVideoManager.Instance.ShowVideoAd(false, zone, AdFinishedCallback);
    }

    public bool IsVideoAdAvailable()
    {
        return AdsVideoManager.Instance.IsVideoAdAvailable();
    }

    public void ShowV4C(Action<bool> AdFinishedCallback, int zone = 0)
    {
        // Uses ShowRewardedVideo with the same zone and callback shape as ShowVideoAd.
        AdsVideoManager.Instance.ShowRewardedVideo(zone, AdFinishedCallback);
    }

    public bool IsV4CAvailable()
    {
        // Returns true without asking AdsVideoManager, unlike IsVideoAdAvailable.
        return true;
    }

    #region SCENELOADING

    public void LoadGameScene()
    {
        StandaloneLevelController.Instance.LoadGameScene();
    }

    public void UnloadGameScene()
    {
        StandaloneLevelController.Instance.UnloadGameScene();
    }

    public void LoadBonusScene()
    {
        StandaloneLevelController.Instance.LoadBonusScene();
    }

    public void UnloadBonusScene()
    {
        StandaloneLevelController.Instance.UnloadBonusScene();
    }
		
    #endregion
}
