/*
 * Animates an experience bar on the HUD that follows ExpManager. Sync copies the level, the level
 * threshold and the experience from ExpManager. Each OnExpAdded award is applied after a delay by
 * tweening DisplayExp, whose setter reclips the bar and moves the particles. A LevelUpEvent only
 * sets levelUpInProgress, which blocks new awards. When the running tween ends, the level-up text
 * is shown, and a tween's time later it is destroyed and the bar resyncs to the new level.
 */
using System.Collections;
using UnityEngine;
using MessageSystem;
using TMPro;
using GameEventListener = MessageSystem.MessageListener;

public class ExpBar : MonoBehaviour
{
    /// <summary>
    /// Horizontal clip width of fillBar's clip rectangle; reads 0 and ignores writes when no
    /// fillBar is assigned. AdjustParticles sizes the particles from this value, not from barClip.
    /// </summary>
    public float fillBarClip
    {
        get
        {
            if (fillBar == null)
            {
                return 0f;
            }

            return fillBar.ClipRect.width;
        }
        set
        {
            if (fillBar != null)
            {
                fillBar.ClipRect = new Rect(0f, 0f, value, 1f);
            }
        }
    }

    /// <summary>
    /// Experience shown on the bar, which lags behind Exp while a tween runs. The Go tween in
    /// DelayExpAdd finds this property by its name, so renaming it breaks the animation. Setting it
    /// refills the bar: for example 150 of a 300 threshold gives a clip of 0.5.
    /// </summary>
    public int DisplayExp
    {
        get
        {
            return _displayexp;
        }
        set
        {
            _displayexp = value;
            barClip = (float)_displayexp / (float)totalExp;
        }
    }

    private const float TweenDuration = 1.5f;

    [SerializeField]
    private tk2dClippedSprite bar;
    [SerializeField]
    private tk2dClippedSprite fillBar;
    [SerializeField]
    private TextContainer levelText;
    [SerializeField]
    private GoEaseType Easing;
    [SerializeField]
    private GameObject LevelUpPrefab;
    [SerializeField]
    private GameObject particles;
    [SerializeField]
    private TextMeshPro InBarTextField;
	[SerializeField]
	private GameObject LevelUpTextPrefab;

	/// <summary>
	/// Instance of LevelUpTextPrefab while it is on screen, null otherwise; UpdateMaxLevelText
	/// leaves the in-bar text alone while it is set.
	/// </summary>
	private GameObject levelUpText;
    private float defaultParticleWidth;
    private float defaultParticleX;

    /// <summary>
    /// Experience the bar is heading to: reset from ExpManager by Sync and raised by each delayed
    /// award.
    /// </summary>
    private int Exp;
    /// <summary>
    /// Threshold of the shown level; it starts at 1 so the DisplayExp ratio has a nonzero divisor
    /// before the first Sync.
    /// </summary>
    private int totalExp = 1;
    private int displayLevel = 1;
    private int _displayexp;
    /// <summary>
    /// Set by a LevelUpEvent and cleared in CompleteLevelUp; while true, AddExp drops new awards.
    /// </summary>
    private bool levelUpInProgress = false;

    private GoTween BarTween;

    public float barClip
    {
        get
        {
            return bar.ClipRect.width;
        }
        set
        {
            // Only a changed width reclips the bar and moves the particles.
            if (value != barClip)
            {
                bar.ClipRect = new Rect(0f, 0f, value, 1f);
                AdjustParticles();
            }
        }
    }

    private void Sync()
    {
        displayLevel = (int)ExpManager.Level;

        if (levelText != null)
        {
            levelText.SetText(displayLevel.ToString());
        }

        totalExp = (int)ExpManager.GetExpForLevel((uint)displayLevel);
        Exp = (int)ExpManager.Exp;
        UpdateMaxLevelText();

        if (DisplayExp != Exp)
            DisplayExp = Exp;
    }

    private void OnLevelLoaded()
    {
        Sync();
    }

    private void Awake()
    {
        Sync();

        defaultParticleWidth = particles.transform.localScale.x;
        defaultParticleX = particles.transform.localPosition.x;
    }

    private void AdjustParticles()
    {
        // The particles cover the unfilled part of fillBar: with a fill of 0.25 and a default
        // width of 1, the scale is 0.75 and the x offset from the default position is (0.75 +
        // 0.25) / 2 = 0.5.
        float particleWidthOffset = Mathf.Clamp01(1f - fillBarClip);
        particles.transform.SetLocalScaleX(particleWidthOffset * defaultParticleWidth);
        //Assumes "particles" GameObject is a child of the exact same parent object as "fillBar" GameObject
        particles.transform.SetLocalPosX(defaultParticleX + (particleWidthOffset + (defaultParticleWidth * fillBarClip)) / 2f);
    }

    private void OnEnable()
    {
        ExpManager.OnExpAdded += AddExp;
        GameEventBus.RegisterEventListener(typeof(LevelUpEvent), new GameEventListener(DisplayLevelUpText), 0);
        StartCoroutine(SyncFromServer());
    }

    private void OnDisable()
    {
        ExpManager.OnExpAdded -= AddExp;
        GameEventBus.RemoveEventListener(typeof(LevelUpEvent), new GameEventListener(DisplayLevelUpText));
    }

    private void AddExp(long amount)
    {
        // Awards below 1 are ignored, and awards arriving during a level-up are dropped rather
        // than queued; the Sync after the level-up picks up ExpManager's stored value.
        if (amount < 1 || levelUpInProgress)
        {
            return;
        }

        StartCoroutine(DelayExpAdd(amount));
    }
    private IEnumerator SyncFromServer()
    {
        yield return null;
        Sync();
    }

    private IEnumerator DelayExpAdd(long amount)
    {
        // The wait comes first, so a second award within this time waits in its own coroutine;
        // when that coroutine resumes, the earlier tween is completed before the bar snaps to Exp.
        yield return new WaitForSeconds(TweenDuration);

        if (BarTween != null)
        {
            BarTween.complete();
        }

        DisplayExp = Exp;

        Exp = Exp + (int)amount;

        // Tweens DisplayExp from its current value to the new Exp over TweenDuration with the
        // configured easing; false makes the end value absolute, not relative.
        BarTween = Go.to(this, TweenDuration, new GoTweenConfig()
            .intProp("DisplayExp", Exp, false)
            .onComplete(OnTweenDone)
            .setEaseType(Easing));
    }

    private void OnTweenDone(AbstractGoTween tween)
    {
        // A LevelUpEvent received meanwhile shows the text only once the bar has finished filling;
        // FinishLevelUp is invoked by name a tween's time later.
        if (levelUpInProgress)
        {
            DisplayLevelUpText();
            Invoke("FinishLevelUp", TweenDuration);
        }

        BarTween = null;
        UpdateMaxLevelText();
    }

    private void DisplayLevelUpText(BaseMessage e)
    {
        levelUpInProgress = true;
    }

    // The level-up text stays for a tween's time, then the bar goes on from the new level.
    private void FinishLevelUp()
    {
        StartCoroutine(DestroyLevelUpText());
        CompleteLevelUp(new LevelUpEvent(ExpManager.Level));
    }

    private void CompleteLevelUp(BaseMessage e)
    {
        // Clearing the flag before Sync lets awards through again, and Sync moves the bar to
        // ExpManager's level, threshold and experience.
        levelUpInProgress = false;
        Sync();

        if (e.Callback != null)
        {
            e.Callback(null);
        }
    }

    private void UpdateMaxLevelText()
    {
        // While the level-up text is shown, the in-bar field stays as it is; otherwise it shows
        // the max-level label only at MAX_LEVEL and is hidden below it.
        if (InBarTextField != null && levelUpText == null)
        {
            if (displayLevel == ExpManager.MAX_LEVEL)
            {
                InBarTextField.gameObject.SetActive(true);
                InBarTextField.SetText("MaxLevel");
            }
            else
            {
                InBarTextField.gameObject.SetActive(false);
            }
        }
    }

    private void DisplayLevelUpText()
    {
        if (LevelUpTextPrefab != null && levelUpText == null)
        {
            // Only one level-up text exists at a time; it takes the in-bar field's position and
            // hides that field.
            levelUpText = GameObject.Instantiate(LevelUpTextPrefab);
            levelUpText.SetParent(transform);
            levelUpText.transform.position = InBarTextField.transform.position;
            InBarTextField.gameObject.SetActive(false);
        }
    }

    private void HideLevelUpText(BaseMessage e)
    {
        StartCoroutine(DestroyLevelUpText());

        e.Callback(null);
    }

	private IEnumerator DestroyLevelUpText()
	{
		// We should only be called if levelUpText is set
		// Adding a timeout anyway just in case something goes wrong
		int fallbackFramecount = 10000;
		while (levelUpText == null && fallbackFramecount > 0)
		{
			--fallbackFramecount;
			yield return null;
		}

		if (levelUpText != null)
		{
			// Detaching takes it out of the hierarchy at once, since Destroy takes effect later;
			// levelUpText is nulled before Sync so UpdateMaxLevelText can restore the in-bar
			// field.
			levelUpText.SetParent(null);
			GameObject.Destroy(levelUpText);
			levelUpText = null;
			Sync();
		}
	}
}
