/*
 * Runs the first-launch chip award pop-up, keeping the slot screen's CanvasGroup non-interactable
 * until the player confirms. Update looks up that CanvasGroup frame by frame until it is found,
 * and also refreshes the award text. OnLetsPlayClicked acts only once: it records data through
 * PersistentDataManager, restores interaction and starts a fade that destroys this object.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using CallaZa;

// Defines the behavior of the start of game chip award pop up that happens when the player first starts the application
public class FTUEChipAwardMediator:MonoBehaviour
{
    [SerializeField]
    private TextMeshPro StartingChipAwardText;
    [SerializeField]
    private Transform ChipSpawnLocation;
    [SerializeField]
    private float FadeDelaySeconds = 0.7f;
    [SerializeField]
    private GameObject persistentObjectsPrefab;
    [SerializeField]
    private GameObject[] PopUpGOs;
    [SerializeField]
    private BoxCollider InputBlocker;

    private CanvasGroup gamePhaseCanvasGroup;
    private Animator anim;
    /// <summary>
    /// Guards OnLetsPlayClicked so repeated clicks run its steps only once.
    /// </summary>
    bool m_bLetsPlayClicked = false;

    private void Start()
    {
        if (PopUpGOs != null)
        {
            foreach (GameObject b in PopUpGOs)
            {
                b.SetActive(false);
            }
        }

        anim = GetComponent<Animator>();
    }

    private void Update()
    {
        // The lookup repeats every frame until a SlotBehavior with a CanvasGroup is found, because
        // it may not exist yet at Start.
        if (gamePhaseCanvasGroup == null)
        {
            var gamePhase = FindObjectOfType<SlotBehavior>();
            if (gamePhase != null)
            {
                gamePhaseCanvasGroup = gamePhase.gameObject.GetComponent<CanvasGroup>();
                if (gamePhaseCanvasGroup != null)
                {
                    gamePhaseCanvasGroup.interactable = false;
                }
            }
        }

        if (StartingChipAwardText != null)
        {
            // N0 adds group separators and drops decimals, so 5000 shows as "5,000" under an en-US
            // culture.
            StartingChipAwardText.text = String.Format("{0:N0}", PersistentDataManager.InitialChipValue);
        }
    }

    public void OnLetsPlayClicked()
    {
        if (!m_bLetsPlayClicked)
        {
            InputBlocker.enabled = false;

            m_bLetsPlayClicked = true;

            PersistentDataManager.AddEXP(0);

            PersistentDataManager.ModifyChipCount(0);

            // The "s" format with the invariant culture writes a sortable yyyy-MM-ddTHH:mm:ss
            // stamp that does not depend on the device culture.
            PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, DateTime.UtcNow.ToString("s", System.Globalization.CultureInfo.InvariantCulture));

            // Without an Animator the pop-up is never faded or destroyed.
            if(anim != null)
                StartCoroutine(FadeOutAfterDelay());

            if (gamePhaseCanvasGroup != null)
            {
                gamePhaseCanvasGroup.interactable = true;
            }
        }
    }

    IEnumerator FadeOutAfterDelay()
    {
        yield return new WaitForSeconds( FadeDelaySeconds );
        anim.SetTrigger("FadeOut");
        // Waiting one frame lets the triggered transition begin, so the next state's info is
        // available.
        yield return null;

        // For example, a 0.5 second fade clip gives a destroy delay of 1.5 seconds.
        var destroyDelay = anim.GetNextAnimatorStateInfo(0).length + 1.0f;

        Destroy(this.gameObject, destroyDelay);
    }

    private void OnLevelWasLoaded()
    {
    }
}
