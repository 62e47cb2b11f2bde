/*
 * Runs a slot-machine bonus phase of one or more rounds. In each round a trail of running lights
 * cycles over a ring of payout lights until the player stops it. The light under the head picks a
 * payout tier, which is valued from the current round's config and stored. After the last round,
 * the stored round payouts are combined by MultiplePayoutCalculation and the phase completes. The
 * Stops counter is shared by every method: it is both the number of finished rounds and the index
 * of the current round's RoundConfig, so anything that reads the current round must run before
 * Stop increments it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// Awake fetches both required components with GetComponent, so they must be on this same
    /// GameObject.
    /// </summary>
    [RequireComponent(typeof(MultiplePayoutCalculation), typeof(AudioSource))]
    public class LightStopGamePhase : GamePhase
    {
        [SerializeField]
        private SlotBehavior Slot;
        [SerializeField]
        private RoundConfig[] RoundConfigs;
        /// <summary>
        /// One text per payout tier, indexed the same way as LightPayout.PayoutIndex; each round's
        /// Payouts array must have at least this many entries, because UpdatePayoutTexts reads one
        /// payout per entry.
        /// </summary>
        [SerializeField]
        private PayoutInfo[] PaytableInfo;
        /// <summary>
        /// The ring the head travels in order; LightColors, built in Awake, is parallel to this
        /// array.
        /// </summary>
        [SerializeField]
        private LightPayout[] LightPayouts;
        [SerializeField]
        private MultiTextMeshPro FinalPayoutText;
        [SerializeField]
        private MultiTextMeshPro RoundTitle;
        [SerializeField]
        private string RoundTitleDisplayTrigger;
        [SerializeField]
        private string RoundTitleHideTrigger;
        /// <summary>
        /// Element 0 is the head and later elements trail behind it; RunningLightImages is parallel
        /// to this array.
        /// </summary>
        [SerializeField]
        private RunningLightAnchor[] RunningLightAnchors;
        /// <summary>
        /// Awake rejects values of zero or less; the cycle waits 1 / LightsPerSecond between steps,
        /// for example 0.05 s at 20.
        /// </summary>
        [SerializeField]
        private float LightsPerSecond;
        [SerializeField]
        private float SecondsBetweenRounds;
        /// <summary>
        /// Stop is ignored until this long after the lights start running in a round.
        /// </summary>
        [SerializeField]
        private float MinimumLightRunSeconds;
        [SerializeField]
        private float TitleToLightRunDelay;
        [SerializeField]
        private float DelayBeforeCompletion;
        [SerializeField]
        private AudioClip LightStopSound;

        [System.Serializable]
        public class RoundConfig
        {
            /// <summary>
            /// Indexed by payout tier; read as a bet multiplier or as a literal amount, according
            /// to PayoutMethod.
            /// </summary>
            public float[] Payouts;
            public string Title;
            public TMPro.TextMeshPro PayoutAmountText;
            public PayoutMethod PayoutMethod;
            public Animator PayoutAnimator;
            public string PayoutTrigger;
            public MultiTextMeshPro AnimatedPayoutText;
            /// <summary>
            /// When not null, prefixed to every paytable text while this round is current.
            /// </summary>
            public string PaytablePrefix;
        }

        [System.Serializable]
        public class PayoutInfo
        {
            public TMPro.TextMeshPro PayoutInfoText;
        }

        [System.Serializable]
        public class LightPayout
        {
            public LightAnchor Light;
            public uint PayoutIndex;
            public float GlowSize;
        }

        public enum PayoutMethod
        {
            MultiplyTotalBet,
            DirectAmount,
        }

        /// <summary>
        /// Set only when the last round stops; until then it returns whatever Payout last held (0
        /// on a fresh component).
        /// </summary>
        public int FinalPayout
        {
            get { return Payout; }
        }

        /// <summary>
        /// Endless loop: it advances the head one light, wraps past the end to 0 and repositions
        /// the trail. It only stops through StopCoroutine.
        /// </summary>
        IEnumerator LightCycle()
        {
            while (true)
            {
                if (++HeadLight >= LightPayouts.Length)
                    HeadLight = 0;

                AdjustLightsFromHead();

                yield return new WaitForSeconds(1.0f / LightsPerSecond);
            }
        }

        /// <summary>
        /// Places running light i on payout light HeadLight - i, wrapping backwards past 0. Example
        /// with 3 running lights, 8 payout lights and HeadLight 1: running lights 0 and 1 go to
        /// payout lights 1 and 0, then the index wraps and running light 2 goes to 7. If there are
        /// more running lights than payout lights, the extra ones are left where they were.
        /// </summary>
        void AdjustLightsFromHead()
        {
            int runningIndex = 0;
            int runningLightCount = RunningLightAnchors.Length;
            int headIndex = HeadLight;

            for (; runningIndex < runningLightCount && headIndex >= 0; ++runningIndex, --headIndex)
                UpdateLight(runningIndex, headIndex);

            if (headIndex < 0)
            {
                headIndex = LightPayouts.Length - 1;

                for (; runningIndex < runningLightCount && headIndex >= 0; ++runningIndex, --headIndex)
                    UpdateLight(runningIndex, headIndex);
            }
        }

        /// <summary>
        /// Moves the running light onto the payout light. It takes the payout light's RGB but keeps
        /// the image's own alpha, then scales the glow to GlowSize.
        /// </summary>
        void UpdateLight(int runningIndex, int payoutIndex)
        {
            var payout = LightPayouts[payoutIndex];
            var rla = RunningLightAnchors[runningIndex];

            rla.transform.position = payout.Light.transform.position;

            var lightImage = RunningLightImages[runningIndex];
            var lightColor = lightImage.color;
            var payoutColor = LightColors[payoutIndex].Color;

            lightColor.r = payoutColor.r;
            lightColor.g = payoutColor.g;
            lightColor.b = payoutColor.b;

            lightImage.color = lightColor;
            lightImage.transform.localScale = new Vector3(payout.GlowSize, payout.GlowSize);
        }

        /// <summary>
        /// LightColors and RunningLightImages are looked up once here, so lights added later are
        /// not picked up. The action lists come from this object and its children.
        /// </summary>
        void Awake()
        {
            if (LightsPerSecond <= 0.0f)
                throw new System.InvalidProgramException("lights per second must be positive");

            AudioSource = GetComponent<AudioSource>();
            PayoutCalculation = GetComponent<MultiplePayoutCalculation>();

            RoundPayouts = new int[RoundConfigs.Length];

            LightColors = Array.ConvertAll(LightPayouts, lp => lp.Light.GetComponentInChildren<LightColorSource>());
            RunningLightImages = Array.ConvertAll(RunningLightAnchors, rla => rla.GetComponentInChildren<SpriteRenderer>());
            RoundStartActions = GetComponentsInChildren<RoundStartAction>();
            LightStoppedActions = GetComponentsInChildren<LightStoppedAction>();

            // Sorting descending means higher Priority actions are notified first.
            Array.Sort(RoundStartActions, (RoundStartAction l, RoundStartAction r) => r.Priority.CompareTo(l.Priority));
            Array.Sort(LightStoppedActions, (LightStoppedAction l, LightStoppedAction r) => r.Priority.CompareTo(l.Priority));

            // A single enumerator is reused for every round, so each StartCoroutine resumes the
            // same loop after its last yield instead of starting a new one.
            RunningLights = LightCycle();
        }

        /// <summary>
        /// Clears last play's round amounts and shows the paytable for round Stops, which is 0 on
        /// first enable and after OnDisable.
        /// </summary>
        void OnEnable()
        {
            Array.ForEach(RoundConfigs, rc => rc.PayoutAmountText.text = string.Empty);

            // LightCycle increments before positioning, so on a fresh enumerator the first step
            // after starting moves the head to index 2.
            HeadLight = 1;

            UpdatePayoutTexts();
            AdjustLightsFromHead();
            EnableLightAnchors();
        }

        /// <summary>
        /// Resetting Stops lets StartFirstRound start a new play on the next enable.
        /// </summary>
        void OnDisable()
        {
            StopCoroutine(RunningLights);
            Stops = 0;
        }

        private int Stops;
        private int HeadLight;
        private LightColorSource[] LightColors;
        private SpriteRenderer[] RunningLightImages;
        private IEnumerator RunningLights;
        private int[] RoundPayouts;
        private MultiplePayoutCalculation PayoutCalculation;
        private int Payout;
        /// <summary>
        /// True only after a round's minimum run time; cleared as soon as Stop accepts a press, so
        /// repeated presses count once.
        /// </summary>
        private bool Stoppable;
        private RoundStartAction[] RoundStartActions;
        private LightStoppedAction[] LightStoppedActions;
        private AudioSource AudioSource;

        /// <summary>
        /// Ignored once any round has been stopped, so it cannot start a second sequence mid-phase.
        /// </summary>
        public void StartFirstRound()
        {
            if (Stops == 0)
                StartNextRound();
        }

        void StartNextRound()
        {
            StartCoroutine(DoStartNextRound());
        }

        /// <summary>
        /// Freezes the lights and leaves only the head image visible and flashing. It scores the
        /// tier under the head for the current round, notifies stop actions, and then either
        /// schedules the next round or totals every round and schedules PhaseComplete.
        /// </summary>
        public void Stop()
        {
            if (!Stoppable)
                return;

            Stoppable = false;

            StopCoroutine(RunningLights);

            AudioSource.Stop();
            AudioSource.PlayOneShot(LightStopSound);

            AdjustLightsFromHead();

            var rc = RoundConfigs[Stops];

            Array.ForEach(RunningLightImages, rla => rla.enabled = false);
            RunningLightImages[0].enabled = true;
            RunningLightAnchors[0].GetComponent<Animator>().SetTrigger("StartFlash");

            // The head's PayoutIndex selects both the paytable text and the entry in this round's
            // Payouts.
            uint payoutIndex = LightPayouts[HeadLight].PayoutIndex;
            // Must run before ++Stops below, because PayoutForRound reads RoundConfigs[Stops].
            int roundPayout = PayoutForRound(payoutIndex);
            string roundPayoutText = roundPayout.ToString("N0");

            rc.PayoutAnimator.SetTrigger(rc.PayoutTrigger);
            rc.AnimatedPayoutText.SetText(PaytableInfo[payoutIndex].PayoutInfoText.text);
            rc.PayoutAmountText.text = roundPayoutText;

            RoundPayouts[Stops] = roundPayout;

            Array.ForEach(LightStoppedActions, lsa => lsa.OnLightStopped());

            // The increment moves to the next round; when it reaches the round count, every slot
            // of RoundPayouts has been filled.
            if (++Stops >= RoundConfigs.Length)
            {
                Payout = PayoutCalculation.Calculate(RoundPayouts);
                string payoutText = Payout.ToString("N0");

                FinalPayoutText.SetText(payoutText);

                ExecuteAfter(PhaseComplete, DelayBeforeCompletion);

                Dictionary<string, string> eventDetails = new Dictionary<string, string>();
                eventDetails.Add("payout", Payout.ToString());
            }
            else
                ExecuteAfter(StartNextRound, SecondsBetweenRounds);

            Dictionary<string, string> tierEventDetails = new Dictionary<string, string>();
            tierEventDetails.Add("payout", $"tier-{payoutIndex}");
        }

        /// <summary>
        /// Values a tier for the current round. With MultiplyTotalBet and a TotalBet of 40, a
        /// payout of 2.5 gives 100, and a payout of 2.5 with a TotalBet of 33 gives 82.5, truncated
        /// to 82. DirectAmount truncates the float the same way.
        /// </summary>
        int PayoutForRound(uint payoutIndex)
        {
            var rc = RoundConfigs[Stops];
            float rcPayout = rc.Payouts[payoutIndex];

            switch (rc.PayoutMethod)
            {
                case PayoutMethod.DirectAmount:
                    return (int)rcPayout;
                case PayoutMethod.MultiplyTotalBet:
                    return (int)(rcPayout * Slot.TotalBet);
                default:
                    throw new InvalidProgramException($"unsupported payout method: {rc.PayoutMethod}");
            }
        }

        void EnableLightAnchors()
        {
            Array.ForEach(RunningLightImages, rla => rla.enabled = true);
        }

        /// <summary>
        /// Shows the paytable for the new round (Stops is already advanced), then restores the full
        /// trail and runs the round-start actions. It shows the title, waits, hides the title and
        /// resumes the light loop. Only after MinimumLightRunSeconds does it allow Stop.
        /// </summary>
        IEnumerator DoStartNextRound()
        {
            UpdatePayoutTexts();

            // Before the first round no head flash has been started, so there is nothing to end.
            if (Stops > 0)
                RunningLightAnchors[0].GetComponent<Animator>().SetTrigger("EndFlash");

            EnableLightAnchors();
            Array.ForEach(RoundStartActions, rsa => rsa.OnRoundStart());
            RoundTitle.GetComponent<Animator>().SetTrigger(RoundTitleDisplayTrigger);
            RoundTitle.SetText(RoundConfigs[Stops].Title);

            if (TitleToLightRunDelay > 0.0f)
                yield return new WaitForSeconds(TitleToLightRunDelay);

            RoundTitle.GetComponent<Animator>().SetTrigger(RoundTitleHideTrigger);
            StartCoroutine(RunningLights);

            // Stop silences this source before it plays the stop sound.
            AudioSource.Play();

            yield return new WaitForSeconds(MinimumLightRunSeconds);

            Stoppable = true;
        }

        /// <summary>
        /// Rewrites every paytable entry with its value for round Stops, formatted with thousands
        /// separators, so the values shown follow the round's method and the current bet.
        /// </summary>
        void UpdatePayoutTexts()
        {
            for (uint payoutIndex = 0; payoutIndex < PaytableInfo.Length; ++payoutIndex)
            {
                string payoutText = PayoutForRound(payoutIndex).ToString("N0");
                string roundPrefix = RoundConfigs[Stops].PaytablePrefix;

                if (roundPrefix != null)
                    payoutText = roundPrefix + payoutText;

                PaytableInfo[payoutIndex].PayoutInfoText.text = payoutText;
            }
        }

        /// <summary>
        /// When sec is zero or less, no wait is yielded, so the action runs inside StartCoroutine
        /// before this call returns.
        /// </summary>
        void ExecuteAfter(Action a, float sec)
        {
            StartCoroutine(DoExecuteAfter(a, sec));
        }

        IEnumerator DoExecuteAfter(Action a, float sec)
        {
            if (sec > 0.0f)
                yield return new WaitForSeconds(sec);

            a();
        }
    }
}
