/*
 * Lobby button that offers free chips again after a set number of seconds. Each frame, Update
 * works out whether they are available. Once the persistent blob has come from the server, it
 * compares the stored claim time with the interval; before that, it uses an in-memory time
 * instead. Update then switches the countdown text, sprite, sparkles and collect button, and
 * repeats a ready sound while chips are available. GrantFreeChips deposits the chips and records
 * the claim time, either in the blob or, while offline, in memory until the blob arrives from the
 * server. Init must run first, because it fetches the sprite and the award settings.
 */
using UnityEngine;
using System;
using System.Globalization;

[RequireComponent(typeof(tk2dSprite))]
public class AwardButton : LobbyGridButton
{
    private tk2dSprite sprite;

    [SerializeField]
    GameObject OfferVideoDialogPrefab;

	[SerializeField]
	private tk2dTextMesh m_CountdownText = null;
    [SerializeField]
    GameObject m_CollectButton;

	[SerializeField]
	private AudioClip m_FreeChipSound = null;

	[SerializeField]
	private AudioClip m_FreeChipsReadySound = null;
	public const float FREE_CHIP_SOUND_TIME = 10.0f;
	public const string VIDEO_AD_CONFIG_ID = "lobbyVideoAd";
	/// <summary>
	/// Starting at the maximum makes the ready sound play on the first frame chips are available.
	/// </summary>
	private float m_fFreeChipAudioLoopTimer = FREE_CHIP_SOUND_TIME;  //just need to start it off at the max value so it activates on the next frame

	/// <summary>
	/// Seconds between awards; Init replaces it with the entry's awardReset.
	/// </summary>
	private long m_lSecondsBetweenFreeChips = 10;
    [SerializeField]
    private string readySprite;
    [SerializeField]
    private string notReadySprite;
    [SerializeField]
    private int m_iFreeChipAmount = 500;
    [SerializeField]
    private GameObject sparkles;
    [SerializeField]
    private ParticleSystem collectCoins1;
    [SerializeField]
    private ParticleSystem collectCoins2;
    [SerializeField]
    private ParticleSystem collectCoins3;
    
    /// <summary>
    /// Only meaningful while chips are not available; the offline check leaves it unchanged once
    /// the wait is over.
    /// </summary>
    private long m_lSecondsRemaining;

    private bool m_bFreeChipsAvailable = true;
    private DateTime m_offlineTime;
    private bool m_bOfflineTimeInitialized = false;
    private bool m_bChipsAwardedOffline = false;

    public void Init(Lobby.LobbyItem entry)
    {
        sprite = GetComponent<tk2dSprite>();
        m_lSecondsBetweenFreeChips = entry.awardReset;
        m_iFreeChipAmount = (int)entry.awardAmount;

        if (collectCoins1 != null)
        {
            collectCoins1.Stop();
        }
        if (collectCoins2 != null)
        {
            collectCoins2.Stop();
        }
        if (collectCoins3 != null)
        {
            collectCoins3.Stop();
        }
    }

    void Update()
	{
        // Writes an offline claim time as soon as the server blob exists, before this frame's
        // check, so the online check reads it.
        if (m_bChipsAwardedOffline && PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID)) {
            PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, m_offlineTime.ToString("s", CultureInfo.InvariantCulture));
            m_bChipsAwardedOffline = false;
        }
        m_bFreeChipsAvailable = PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID) ? CheckFreeChipsAvailable() : OfflineCheckFreeChipsAvialable();

        UpdateDisplay();

        UpdateAudio();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        SFXPlayer.Instance.StopClip(m_FreeChipsReadySound);
    }

    /// <summary>
    /// The first offline call starts the clock, so chips stay unavailable until a full interval
    /// after that first check or after an offline grant.
    /// </summary>
    private bool OfflineCheckFreeChipsAvialable() {
        if (!m_bOfflineTimeInitialized) {
            m_offlineTime = DateTime.UtcNow;
            m_bOfflineTimeInitialized = true;
        }
        TimeSpan difference = DateTime.UtcNow - m_offlineTime;
        if (difference.TotalSeconds >= m_lSecondsBetweenFreeChips) {
            return true;
        } else {
            // Truncates, e.g. an interval of 3600 and 10.7 s elapsed gives 3590 remaining.
            m_lSecondsRemaining = m_lSecondsBetweenFreeChips - (long)difference.TotalSeconds;
            return false;
        }
    }

    private void UpdateDisplay()
	{
		if(!m_bFreeChipsAvailable)
		{
			string timeString = String.Empty;
			if(m_lSecondsRemaining > 0)
			{
				// Hours are not wrapped, e.g. 3725 gives "01:02:05" and 90000 gives "25:00:00".
				timeString += string.Format("{0:00}:{1:00}:{2:00}", m_lSecondsRemaining / 3600, (m_lSecondsRemaining / 60) % 60, m_lSecondsRemaining % 60);
			}
			else
			{
				// Reached when the count is 0 or less while unavailable, e.g. when a missing
				// stored time left it unset.
				timeString = "Try Later";
			}

			// Compares before assigning so the mesh is committed only when the text changes, not
			// every frame.
			if(m_CountdownText != null && m_CountdownText.text != timeString)
			{
				m_CountdownText.text = timeString;
				m_CountdownText.Commit();
			}
            if (m_CollectButton != null)
            {
                m_CollectButton.SetActive(false);
            }
            if (sprite != null)
            {
                sprite.SetSprite(notReadySprite);
            }
            if (sparkles != null)
            {
                sparkles.SetActive(false);
            }
            SFXPlayer.Instance.StopClip(m_FreeChipsReadySound);
        }
        else
		{
			if(m_CountdownText != null && m_CountdownText.text != String.Empty)
			{
				m_CountdownText.text = String.Empty;
				m_CountdownText.Commit();
			}
            if (sprite != null)
            {
                sprite.SetSprite(readySprite);
            }
            if (sparkles != null)
            {
                sparkles.SetActive(true);
            }

            if(m_CollectButton != null)
            {
                m_CollectButton.SetActive(true);
            }
		}
	}

	void UpdateAudio()
	{
		if(m_bFreeChipsAvailable)
		{
			m_fFreeChipAudioLoopTimer += Time.deltaTime;
			// While chips are available, the ready sound plays again every ten seconds of frame
			// time.
			if(m_fFreeChipAudioLoopTimer >= FREE_CHIP_SOUND_TIME)
			{
				SFXPlayer.Instance.PlayClip(m_FreeChipsReadySound);
				m_fFreeChipAudioLoopTimer = 0.0f;
			}
		}
		else
		{
			// Resets to the maximum so the sound plays at once when chips become available again.
			m_fFreeChipAudioLoopTimer = FREE_CHIP_SOUND_TIME;
		}
	}

	/// <summary>
	/// Returns false when the base class rejects the press, otherwise true; chips are granted
	/// through GrantFreeChips, not here.
	/// </summary>
	protected override bool OnUp()
    {
		if(!base.OnUp())
		{
			return false;
		}

		if(GetType() == typeof(AwardButton))
		{
		}

		if(m_bFreeChipsAvailable) 
		{
		}
        return true; 
    }

	public void GrantFreeChips()//To be triggered by the dialog
    {
		// Only affects the rest of this frame; the next Update works out availability again from
		// the newly recorded time.
		m_bFreeChipsAvailable = false;
		SFXPlayer.Instance.PlayClip(m_FreeChipSound, 1.0f);
		SlotCredits.depositCredits(m_iFreeChipAmount);


        PlayChipCollectAnimation();
		if(PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID)) {
			PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture));
        } else {
            // The claim is kept in memory and written to the blob by Update once the blob has come
            // from the server.
            m_bChipsAwardedOffline = true;
            m_offlineTime = DateTime.UtcNow;
        }
    }

    public void PlayChipCollectAnimation()
    {
        if (collectCoins1 != null)
        {
            collectCoins1.Play();
        }
        if (collectCoins2 != null)
        {
            collectCoins2.Play();
        }
        if (collectCoins3 != null)
        {
            collectCoins3.Play();
        }
    }

    private bool CheckFreeChipsAvailable() { 
		string timeString = PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, null);
        DateTime lastTime;
        // Tries the invariant round-trip "s" format first, then the current culture, then the
        // invariant culture with general parsing.
        if (timeString != null && (DateTime.TryParseExact(timeString, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out lastTime)
            || DateTime.TryParse(timeString, out lastTime) || DateTime.TryParse(timeString, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastTime)))
        {
            TimeSpan difference = DateTime.UtcNow - lastTime;
            // E.g. an interval of 3600 and a claim 1000 s ago gives 2600 remaining; 0 or less
            // means available.
            m_lSecondsRemaining = m_lSecondsBetweenFreeChips - (long)difference.TotalSeconds;
            if (m_lSecondsRemaining <= 0)
            {
                return true;
            }
        }
        else {
            // A missing or unparsable stored time is replaced with now, so chips become available
            // only after a full interval from this point.
            PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture));
        }
        return false;
	}
}
