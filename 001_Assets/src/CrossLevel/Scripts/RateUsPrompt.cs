using UnityEngine;

/// <summary>
/// The lobby's side of the rate-us check: starts the check, tells it of the chips the player wins and of pauses, and
/// opens the prompt when the check calls for it.
/// </summary>
public class RateUsPrompt : MonoBehaviour
{
    [SerializeField]
    private UIDialog Prompt;

    private void Start()
    {
        RateUsController.Instance.openCallback = Prompt.Present;
        RateUsController.Instance.StartCheck();
    }

    private void OnEnable()
    {
        PersistentDataManager.OnChipsModified += OnChipsModified;
    }

    private void OnDisable()
    {
        PersistentDataManager.OnChipsModified -= OnChipsModified;
    }

    private void OnDestroy()
    {
        if (RateUsController.Instance != null)
        {
            RateUsController.Instance.openCallback = null;
        }
    }

    private void OnChipsModified(long amount)
    {
        if (amount > 0)
        {
            RateUsController.Instance.EventTriggered(RateUsData.RateEvent.WIN);
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            RateUsController.Instance.EventTriggered(RateUsData.RateEvent.PAUSE);
        }
    }

    public void DontShowAgain()
    {
        RateUsController.Instance.OnButton_DontShowAgain();
    }
}
