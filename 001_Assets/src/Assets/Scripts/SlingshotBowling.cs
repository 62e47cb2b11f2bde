/*
 * Plays a slingshot bowling phase of up to three bowls. After each launch it waits, counts pins
 * that toppled or moved far enough, and plays an open, spare or strike fanfare that is also marked
 * on every scoreboard. It then resets the pins and either reloads the projectile or ends the phase
 * with a payout. Each bowl's pin count is stored in PinsScoredPerBowl, which drives both
 * FinalScore and the scoreboard text. OnEnable clears all per-game counts and scoreboards, so the
 * phase can be replayed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace CallaZa {
	public class SlingshotBowling : GamePhase {
		[SerializeField]
		private SlingshotProjectile Projectile;
		[SerializeField]
		private GameObject PinsContainer;
		[SerializeField]
		private float MinimumDisplacementToScore;
		[SerializeField]
		private float SecondsAfterReload;
		[SerializeField]
		private TextMeshPro FanfareOpenText;
		[SerializeField]
		private Animator FanfareAnimator;
		[SerializeField]
		private float FanfareDisplaySeconds;
		[SerializeField]
		private TenthFrameScoreboard[] Scoreboards;

		public int FinalScore {
			// Bowl one counts three times, bowl two twice and bowl three once, on a base of 240;
			// for example 9, 1 and 5 pins give 240 + 27 + 2 + 5 = 274.
			get { return 240 + (3 * PinsScoredPerBowl[0]) + (2 * PinsScoredPerBowl[1]) + PinsScoredPerBowl[2]; }
		}

		private int Bowls;
		private Pin[] Pins;
		private bool[] ScoredPins;
		private float DisplacementThreshold;

		public int[] PinsScoredPerBowl;
		public int spareAmount;
		public int strikeAmount;
		/// <summary>
		/// True after an open bowl that starts a frame, so the next bowl is a spare attempt at the
		/// pins still standing.
		/// </summary>
		private bool IsSpare;

		private BowlingPayoutCalculation PayoutCalc;
		public int Payout { get; private set; }
		[SerializeField]
		private float ResetSecondsAfterLaunch = 5f;

		private void Awake() {
			Pins = PinsContainer.GetComponentsInChildren<Pin>();
			ScoredPins = new bool[Pins.Length];
			PayoutCalc = GetComponent<BowlingPayoutCalculation>();
			PinsScoredPerBowl = new int[3];
		}
		private void OnEnable() {
			Projectile.gameObject.SetActive(true);
			Projectile.OnLaunched += Finish;
			Bowls = 0;
			// Squared so that ShouldScore can compare it with sqrMagnitude without taking a square
			// root.
			DisplacementThreshold = MinimumDisplacementToScore * MinimumDisplacementToScore;
			IsSpare = false;
			spareAmount = strikeAmount = 0;
			Array.Clear(PinsScoredPerBowl, 0, PinsScoredPerBowl.Length);
			Array.ForEach(Scoreboards, sb => sb.Reset());
			UpdateScoreText();
		}
		private void OnDisable() {
			Projectile.OnLaunched -= Finish;
		}
		private void Finish() {
			StartCoroutine(TimedFinish());
		}
		private IEnumerator TimedFinish() {
			yield return new WaitForSeconds(ResetSecondsAfterLaunch);
			int scored = ScorePins();
			if(scored < 10) {
				if(!IsSpare) {
					IsSpare = true;
					MarkOpen(scored);
				} else if(PinsScoredPerBowl[Bowls - 1] + scored == 10) {
					IsSpare = false;
					MarkSpare();
				} else {
					IsSpare = false;
					MarkOpen(scored);
				}
			} else {
				MarkStrike();
			}
			yield return new WaitForSeconds(FanfareDisplaySeconds);
			FanfareAnimator.SetTrigger("Reset");
			yield return ResetAndComplete();
		}
		private void MarkOpen(int scored) {
			FanfareOpenText.text = scored.ToString("N0");
			FanfareAnimator.SetTrigger("Open");
			Array.ForEach(Scoreboards, sb => sb.MarkOpen(Bowls, scored));
		}
		private void MarkSpare() {
			FanfareAnimator.SetTrigger("Spare");
			Array.ForEach(Scoreboards, sb => sb.MarkSpare(Bowls));

			spareAmount++;
		}
		private void MarkStrike() {
			FanfareAnimator.SetTrigger("Strike");
			Array.ForEach(Scoreboards, sb => sb.MarkStrike(Bowls));
			
			strikeAmount++;
		}
		private IEnumerator ResetAndComplete() {
			Projectile.gameObject.SetActive(false);

			// Bowls advances before SetupNextBowl and OnComplete run, because both of them read it
			// through IsComplete.
			Bowls++;
			SetupNextBowl();
			yield return new WaitForSeconds(SecondsAfterReload);
			OnComplete();
		}
		private void OnComplete() {
			if(IsComplete()) {
				Payout = PayoutCalc.Calculate();
				PhaseComplete();
			} else {
				Projectile.gameObject.SetActive(true);
				Projectile.Reload(SlingshotProjectile.TrackerControl.MATCH_TARGET_POSITION);
			}
		}
		private int ScorePins() {
			int scored = 0;
			for(int i = 0; i < Pins.Length; i++)
				if(ShouldScore(Pins[i])) {
					scored++;
					ScoredPins[i] = true;
				}
			PinsScoredPerBowl[Bowls] = scored;

			UpdateScoreText();
			return scored;
		}
		private bool ShouldScore(Pin p) {
			return p.IsToppled || p.transform.localPosition.sqrMagnitude >= DisplacementThreshold;
		}
		private bool IsComplete() {
			// The phase ends after three bowls, or after two bowls that together fell short of ten
			// pins, such as 6 and 3. A strike or a spare in the first two bowls earns the third.
			return Bowls >= 3 || Bowls == 2 && PinsScoredPerBowl[0] + PinsScoredPerBowl[1] < 10;
		}
		private void UpdateScoreText() {
			int score = FinalScore;
			Array.ForEach(Scoreboards, sb => sb.SetScore(score));
		}
		private void SetupNextBowl() {
			// After an open first ball, all pins are reset and those already scored are hidden,
			// which leaves only the standing pins. Otherwise a full rack is set, unless the game
			// has already ended.
			if(IsSpare) {
				for(int i = 0; i < ScoredPins.Length; i++) {
					Pins[i].Reset();
					if(ScoredPins[i])
						Pins[i].gameObject.SetActive(false);
				}
			} else if(!IsComplete()) {
				Array.ForEach(Pins, p => p.Reset());
				Array.Clear(ScoredPins, 0, ScoredPins.Length);
			}
		}

		public void Reset() {
			SetupNextBowl();
			Projectile.Reload(SlingshotProjectile.TrackerControl.DO_NOTHING);
		}
	}
}
