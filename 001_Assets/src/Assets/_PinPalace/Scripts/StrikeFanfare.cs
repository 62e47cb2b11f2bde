using UnityEngine;
using CallaZa;
using TMPro;

public class StrikeFanfare : MonoBehaviour
{
    [SerializeField] private MeterBehavior Meter;                       // Reference to the strike meter
    [SerializeField] private Animator[] StrikeAnimators;                // Array of Animators to activate when a strike occurs
    [SerializeField] private Animator[] ScoreboardFrameAnimators;       // Array of Animators to activate when a strike occurs
    [SerializeField] private TextMeshPro[] FrameScoreTexts;               // Reference to the strike score text overlays at the end of the Scoreboard
    [SerializeField] private string ForceOnTrigger;                     // Animation trigger to immediately activate the strike animation
    [SerializeField] private string ForceOffTrigger;                    // Animation trigger to immediately deactivate the strike animation
    [SerializeField] private string AnimateOnTrigger;                   // Animation trigger to animate the activation of the strike animation
    [SerializeField] private AudioClip strikeScoreboardSFX;


    private int RunningScore;

    private void OnEnable()
    {
        int index = 0;
        // The other two arrays are indexed alongside StrikeAnimators, so neither may be shorter
        // than it, and none may be shorter than the meter value.
        int currentStrikes = (int) Meter.Value;
        // Each strike frame adds 30, so frames read 30, 60, 90. Afterwards this holds the next
        // frame's total.
        RunningScore = 30;
        
        // Display the anticipated strike scores
        for (index = 0; index < currentStrikes - 2; index++)
        {
            this.FrameScoreTexts[index].text = RunningScore.ToString("N0");
            this.StrikeAnimators[index].SetTrigger(ForceOnTrigger);
            this.ScoreboardFrameAnimators[index].SetTrigger(ForceOnTrigger);
            RunningScore += 30;
        }

        // Last strikes are pending, so use ? instead for them
        for (; index < currentStrikes; index++) 
        {
            this.FrameScoreTexts[index].text = "?";
            this.StrikeAnimators[index].SetTrigger(ForceOnTrigger);
            this.ScoreboardFrameAnimators[index].SetTrigger(ForceOnTrigger);
        }

        // Other slots are dark, so they don't matter
        for (; index < StrikeAnimators.LongLength; index++) 
        {
            this.FrameScoreTexts[index].text = "?";
            this.StrikeAnimators[index].SetTrigger(ForceOffTrigger);
            this.ScoreboardFrameAnimators[index].SetTrigger(ForceOffTrigger);
        }
    }

    private void AnimateStrikeOn()
    {
        // Meter.Value must be at least 1 here.
        long strikeIndex = Meter.Value - 1;
        this.StrikeAnimators[strikeIndex].SetTrigger(AnimateOnTrigger);

        // A frame's score is settled two strikes later. Example: after four strikes, a fifth
        // writes 90 into frame 2, and the total then becomes 120.
        if (strikeIndex >= 2)
        {
            FrameScoreTexts[strikeIndex - 2].text = RunningScore.ToString("N0");
            RunningScore += 30;
        }
    }

    private void AnimateScoreboardFrameOn() 
    {
        this.ScoreboardFrameAnimators[Meter.Value - 1].SetTrigger(AnimateOnTrigger);

        // Skipped when no clip is assigned.
        if (strikeScoreboardSFX)
            SFXPlayer.Instance.PlayClip(strikeScoreboardSFX);
    }
}
