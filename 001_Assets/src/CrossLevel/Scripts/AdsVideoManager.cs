/*
 * Loads a video-ad configuration, sets up AdColony with its zones, and keeps one preloaded
 * interstitial for the commercial-break frame and one for the rewarded frame. Start runs LoadData,
 * which asks ConfigReader for the remote file and falls back to the assigned local text asset when
 * the result is null. Parsing builds the frame-to-zone map and then requests an ad for every
 * frame. AdColony events fill, clear or re-request the cached ads, so an ad can only be played
 * after a request has succeeded. ShowVideoAd plays the cached ad for a frame or, with none cached,
 * spawns the offline ad prefab, and the caller's callback is resolved by the reward event or by
 * ApplyAdsCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;
using AdColony;


public class AdsVideoManager : MonoBehaviour
{

    [SerializeField]
    private string AndroidVideoAdConfigName = "adsVideoConfig-android.json";
    [SerializeField]
    private string iOSVideoAdConfigName = "adsVideoConfig-ios.json";

    /// <summary>
    /// Zone ids are stored in the order they appear in the config's AdsParams list, and
    /// IsVideoAdAvailable indexes into this array by that position.
    /// </summary>
    [Serializable]
    public class AdColonyParameters
    {
        public string[] AdColonyZoneIds;
        public string AdColonyGameVersion = string.Empty;  // e.g. "1.0"
        public string AdColonyGameId = string.Empty;
    }
    

    protected AdColonyParameters AdColonyCurrentParameters = new AdColonyParameters();

    /// <summary>
    /// Default in seconds; LoadData overwrites it with the config's millisecond value divided by
    /// 1000.
    /// </summary>
    private float   houseAdWaitTime = 10f;

    public    TextAsset AndroidLocalAdParameters;
    public    TextAsset iOSLocalAdParameters;
    public    GameObject OfflineAdReference;


    protected float AdTimerQuitGame;
    protected float AdTimerCurrentValue;
    protected float AdTimeout = 3f;
    /// <summary>
    /// Kept only when the config has no HouseAdWaitTimeBustOut key; otherwise LoadData replaces it
    /// with that value converted to seconds.
    /// </summary>
    private float houseAdWaitTimeBustOut = 15f;

    protected bool waitingForAd;


    /// <summary>
    /// Filled by Ads_OnRequestInterstitial for the zone mapped to COMBREAKADS_FRAME_ID and cleared
    /// when a request for that zone fails; ShowVideoAd plays it only for that frame.
    /// </summary>
    protected InterstitialAd _currentAd;
    /// <summary>
    /// Filled for the zone mapped to REWARDEDADS_FRAME_ID; ShowVideoAd plays it for that frame and
    /// for any frame other than COMBREAKADS_FRAME_ID.
    /// </summary>
    protected InterstitialAd _currentRewardedAd;

    protected int _currentFrame;


    private float timeSecondsGameplayWait;

	public float TimeSecondsGameplayWait {
		get { return timeSecondsGameplayWait; }
	}

    public float HouseAdWaitTime {
        get { return houseAdWaitTime; }
    }

    public float HouseAdWaitTimeBustOut {
        get { return houseAdWaitTimeBustOut; }
    }

    public int CurrentFrame{
        get{ return _currentFrame; }
    }

    /// <summary>
    /// These two frame ids are the only keys that select a cached ad slot; other frames in the
    /// config are requested, but their loaded ads are not kept.
    /// </summary>
    public const int REWARDEDADS_FRAME_ID = -1;
    public const int COMBREAKADS_FRAME_ID = -2;

    /// <summary>
    /// Maps frame id to zone id from the config; it stays null until LoadData has parsed a config,
    /// and both AdColony event handlers iterate over it.
    /// </summary>
    protected  Dictionary<int,string> frameZoneIdMathcing;

	[HideInInspector]
	public GameObject OfflineAdObject;

	protected CountdownTimer OfflineAdTimer;


	/// <summary>
	/// Holds one pending completion callback. A show call with a null callback leaves the previous
	/// one in place, and both paths that invoke it set it back to null, so it fires at most once.
	/// </summary>
	protected Action<bool> AdsCallback;

    public static AdsVideoManager Instance;

    protected void Start()
	{
        // Instance is only set here, so it stays null until this component's Start has run.
        Instance = this;
		LoadData();
    }

    /// <summary>
    /// AdColony raises these as static events; OnDisable removes the same four handlers so a
    /// disabled manager stops receiving them.
    /// </summary>
    protected void OnEnable()
    { 
        // subscribe for events
        AdColony.Ads.OnRequestInterstitial += Ads_OnRequestInterstitial;
        AdColony.Ads.OnRequestInterstitialFailedWithZone += Ads_OnRequestInterstitialFailed;
        AdColony.Ads.OnRewardGranted += Ads_OnRewardGranted;
        AdColony.Ads.OnClosed += Ads_OnClosed;
    }

    protected void OnDisable()
    {
        AdColony.Ads.OnRequestInterstitial -= Ads_OnRequestInterstitial;
        AdColony.Ads.OnRequestInterstitialFailedWithZone -= Ads_OnRequestInterstitialFailed;
        AdColony.Ads.OnRewardGranted -= Ads_OnRewardGranted;
        AdColony.Ads.OnClosed -= Ads_OnClosed;
    }

    /// <summary>
    /// A failure to fetch the remote config is handled by parsing the local parameters instead; the
    /// arguments are not inspected.
    /// </summary>
    private void SecureConfigError(bool fromNetwork, int resultCode)
    {
        LoadData(null);
    }



    protected void LoadData()
	{
        // The string overload below is the completion callback, so parsing happens whenever
        // ConfigReader delivers a result.
        ConfigReader.GetConfig(AndroidVideoAdConfigName, LoadData);
    }

    protected void LoadData(string config)
	{
        // A null config means no remote data, so the assigned Android text asset is parsed
        // instead.
        if (config == null)
        {
            config = AndroidLocalAdParameters.text;
        }
        Dictionary<string, object> adData = Json.Deserialize(config) as Dictionary<string, object>;
        // Config times are in milliseconds, so 10000 becomes 10 seconds; timeSecondsGameplayWait
        // is read as given, with no conversion.
        houseAdWaitTime = float.Parse(adData["HouseAdWaitTime"].ToString()) / 1000f;

        AdTimerQuitGame = float.Parse(adData["AdTimerQuitGame"].ToString()) / 1000f;
        this.timeSecondsGameplayWait = float.Parse(adData["timeSecondsGameplayWait"].ToString());


        AdTimerCurrentValue = 0;
        List<object> pars = adData["AdsParams"] as List<object> ;
        // Each AdsParams entry needs a frame and a zoneId. A repeated frame makes Dictionary.Add
        // throw, which stops the rest of the setup.
        frameZoneIdMathcing = new Dictionary<int, string>(pars.Count);
        AdColonyCurrentParameters.AdColonyZoneIds = new string[pars.Count];
        for (int i = 0; i < pars.Count; i++)
         {
            Dictionary<string,object> o = (Dictionary<string,object>)pars[i];
            AdColonyCurrentParameters.AdColonyZoneIds[i] = o["zoneId"].ToString();
            frameZoneIdMathcing.Add(int.Parse(o["frame"].ToString()), o["zoneId"].ToString());
        }

        if (adData.ContainsKey("appid"))
            AdColonyCurrentParameters.AdColonyGameId = adData["appid"].ToString();

        if (adData.ContainsKey("HouseAdWaitTimeBustOut"))
        {
            this.houseAdWaitTimeBustOut = float.Parse(adData["HouseAdWaitTimeBustOut"].ToString()) / 1000f;
        }
        else
        {
            this.houseAdWaitTimeBustOut = 15f;
        }

        // Configuration happens before the per-frame requests, so every requested zone is among
        // those passed here.
        AppOptions options = new AppOptions();
        options.AdOrientation = AdOrientationType.AdColonyOrientationAll;
        Ads.Configure(AdColonyCurrentParameters.AdColonyGameId, options,
             AdColonyCurrentParameters.AdColonyZoneIds);
        Debug.Log("ADcolony configured");
        Casino_BlackJack.IntervalAdController.ResetAdTime();



        // Preloads one ad per configured frame; the results arrive later through
        // Ads_OnRequestInterstitial.
        foreach(var frame in frameZoneIdMathcing.Keys)
        {
            this.RequestAdForCurrentCall(frame);
        }

    }



    /// <summary>
    /// Both public entry points only start the coroutine; which cached ad it plays depends on the
    /// frame alone.
    /// </summary>
    public void ShowVideoAd(bool forced = true, int frameRound= REWARDEDADS_FRAME_ID, Action<bool> OnComplete = null){
        StartCoroutine( ShowVideoAd( frameRound, forced, OnComplete ));
    }

    public void ShowRewardedVideo(int frame, Action<bool> OnComplete=null){
        StartCoroutine( ShowVideoAd( frame, true, OnComplete));
    }

    protected IEnumerator ShowVideoAd(int frameRound= REWARDEDADS_FRAME_ID, bool isRewarded=false, Action<bool> OnComplete = null){
        _currentFrame = frameRound;

        if (OnComplete != null)
            AdsCallback = OnComplete;


        // Frame -2 plays the commercial-break ad, while -1 and any other frame play the rewarded
        // ad. With nothing cached, the offline prefab is shown instead.
        switch(frameRound){
        case COMBREAKADS_FRAME_ID:
            if(_currentAd != null){
                Ads.ShowAd(_currentAd);
            }else{
                ShowOfflineAd();
            }
            break;
        case REWARDEDADS_FRAME_ID:
        default:
            if(_currentRewardedAd != null){
                Ads.ShowAd(_currentRewardedAd);
            }else{
                ShowOfflineAd();
            }
            break;
        }

        yield return 0;
    }




	/// <summary>
	/// Logs the failure, instantiates the offline ad prefab and re-requests the current frame's
	/// zone so a later call may find an ad ready.
	/// </summary>
	protected void ShowOfflineAd()
	{

        BackendFactory.GetBackendInstance().LogEvent("Gameplay", "videoAdFailed");
        Instantiate(OfflineAdReference);
		RequestAdForCurrentCall(_currentFrame);
	}

	/// <summary>
	/// Reports success to the pending callback once and clears it; with no callback pending it does
	/// nothing.
	/// </summary>
	public void ApplyAdsCallback()
	{
		if (AdsCallback != null)
		{
			AdsCallback (true);
			AdsCallback = null;
		}
	}

	/// <summary>
	/// zone is a position in AdColonyZoneIds, not a frame id. The method returns true when either
	/// cached ad belongs to that zone's id, and false with a logged error when no ids are loaded or
	/// the index is past the end.
	/// </summary>
	public bool IsVideoAdAvailable(int zone=0)
	{
        
        string zoneId  = string.Empty;
        if (AdColonyCurrentParameters.AdColonyZoneIds == null || zone >= AdColonyCurrentParameters.AdColonyZoneIds.Length)
        {
            Debug.LogErrorFormat("Invaid zone: {0}", zone.ToString());
            return false;
        }
        zoneId = AdColonyCurrentParameters.AdColonyZoneIds[zone];

        return (_currentAd != null && _currentAd.ZoneId == zoneId) || (_currentRewardedAd != null && _currentRewardedAd.ZoneId == zoneId);
	}

	protected void RequestAdForCurrentCall(int frameRound= REWARDEDADS_FRAME_ID)
	{

		string zoneId  = string.Empty;

        // A frame with a mapped zone gets a new request with the pre and post popups turned off.
        // An unmapped -1 or -2 clears its cached slot, so ShowVideoAd falls back to the offline
        // ad.
        if(frameZoneIdMathcing != null && frameZoneIdMathcing.ContainsKey(frameRound))
        {
            zoneId = frameZoneIdMathcing[frameRound];
            var opts= new AdOptions();
            opts.ShowPostPopup = false;
            opts.ShowPrePopup = false;
            Ads.RequestInterstitialAd(zoneId, opts);
        }else{
            switch (frameRound)
            {
            case REWARDEDADS_FRAME_ID:
                _currentRewardedAd = null;
                break;
            case COMBREAKADS_FRAME_ID:
                _currentAd = null;
                break;
            }
        }
	}

    /// <summary>
    /// After an ad closes, the first frame mapped to its zone is requested again so that slot is
    /// refilled.
    /// </summary>
    private void Ads_OnClosed(InterstitialAd obj)
    {
        foreach(var zonePair in this.frameZoneIdMathcing)
        {
            if(zonePair.Value == obj.ZoneId)
            {
                this.RequestAdForCurrentCall(zonePair.Key);
                break;
            }
        }
	}

    /// <summary>
    /// A failed reward reports false and clears the callback, so the following ApplyAdsCallback
    /// does nothing; a successful one reports true through ApplyAdsCallback.
    /// </summary>
    private void Ads_OnRewardGranted(string zoneId, bool success, string rewardName, int rewardAmount)
    {
        if (!success && AdsCallback != null)
        {
            AdsCallback(false);
            AdsCallback = null;
        }
        this.ApplyAdsCallback();
    }

    /// <summary>
    /// Clears whichever cached ad belongs to the failed zone, so a later show for that frame uses
    /// the offline ad.
    /// </summary>
    private void Ads_OnRequestInterstitialFailed(string zoneId)
    {
        if (_currentAd != null && _currentAd.ZoneId == zoneId)
        {
            _currentAd = null;
        }
        if (_currentRewardedAd != null && _currentRewardedAd.ZoneId == zoneId)
        {
            _currentRewardedAd = null;
        }
        Debug.Log("Ads_OnRequestInterstitialFailed");
    }

    /// <summary>
    /// A zone mapped to several frames is checked against each of them; only keys -2 and -1 store
    /// the ad, replacing any earlier one in that slot.
    /// </summary>
    private void Ads_OnRequestInterstitial(InterstitialAd obj)
    {
        Debug.Log("Ads_OnRequestInterstitial::" + obj.ZoneId);
        foreach(var zonePair in this.frameZoneIdMathcing)
        {
            if(zonePair.Value == obj.ZoneId)
            {
                switch (zonePair.Key)
                {
                case COMBREAKADS_FRAME_ID:
                    _currentAd = obj;
                    break;
                case REWARDEDADS_FRAME_ID:
                    _currentRewardedAd = obj;
                    break;
                }
            }
        }
    }
}
