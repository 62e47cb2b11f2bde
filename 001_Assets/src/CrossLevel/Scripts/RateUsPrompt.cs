using UnityEngine;

/// <summary>
/// The lobby's side of the rate-us check: starts the check once a launch, tells it of the chips the player wins in any
/// scene and of pauses in the lobby, and opens the prompt when the check calls for it, or at the next lobby once it has
/// come due elsewhere.
/// </summary>
public class RateUsPrompt : MonoBehaviour
{
    [SerializeField]
    private UIDialog Prompt;

    private static bool _checkStarted = false;
    private static bool _due = false;
    private static RateUsPrompt _lobby;

    private void Start()
    {
        _lobby = this;
        if (!_checkStarted)
        {
            _checkStarted = true;
            RateUsController.Instance.openCallback = Open;
            PersistentDataManager.OnChipsModified += OnChipsModified;
            RateUsController.Instance.StartCheck();
        }
        else if (_due)
        {
            Open();
        }
    }

    private static void Open()
    {
        _due = _lobby == null;
        if (!_due)
        {
            _lobby.Prompt.Present();
        }
    }

    private static void OnChipsModified(long amount)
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
