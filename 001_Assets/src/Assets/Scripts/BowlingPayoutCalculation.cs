/*
 * Works out the bowling bonus payout from the SlingshotBowling on the same object and picks which
 * fanfare shows it. Calculate prices the bowls either by configured per-pin, spare and strike
 * rewards or by final score scaled by the triggering slot's total bet. It then adds a perfect-game
 * bonus when the score is 300. Awake must run before Calculate so Bowling is set, and
 * PayoutFanfare holds a value only after Calculate has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	public class BowlingPayoutCalculation : MonoBehaviour {
		[SerializeField]
		private float PerfectGameTotalBetMultiplier;
		[SerializeField]
		private float TotalBetPayoutReductionFactor;
		[SerializeField]
		private BowlingPayoutFanfare BaseFanfare;
		[SerializeField]
		private PerfectGameBowlingPayoutFanfare PerfectGameFanfare;
		[SerializeField]
		private SlotBehavior TriggeringSlot;

		public BowlingPayoutFanfare PayoutFanfare { get; private set; }

		private SlingshotBowling Bowling;

		/// <summary>
		/// Without a triggering slot, the strike reward is the base that the multiplier scales; the
		/// int cast drops any fraction.
		/// </summary>
		private int PerfectGameBonus {
			get { 
				if(TriggeringSlot != null) {
					return (int)(TriggeringSlot.TotalBet * PerfectGameTotalBetMultiplier);
				}

				return (int)(StandaloneLevelController.Instance.StandaloneRulecController.BonusGameRewardsVals.strikeReward * PerfectGameTotalBetMultiplier);
			}
		}

		private void Awake() {
			Bowling = GetComponent<SlingshotBowling>();
		}

		public int Calculate() {
			int score = Bowling.FinalScore;
			int payout = 0;

			// Reward-table pricing applies in a bowler bonus game or when no slot is set; e.g.
			// bowls of 10, 10 and 7 pins with pinReward 5 give 135 before spare and strike
			// rewards.
			if (StandaloneLevelController.Instance.StandaloneBonusgameController.CheckForBonusType() == StandaloneBonusgameController.BG_TYPE.BOWLERGAME || TriggeringSlot == null) { 
				payout = 0;
				for (int i = 0; i < Bowling.PinsScoredPerBowl.Length; i++) {
					payout += Bowling.PinsScoredPerBowl[i] * StandaloneLevelController.Instance.StandaloneRulecController.BonusGameRewardsVals.pinReward;
				}
				
				Debug.Log(Bowling.spareAmount);
				Debug.Log(Bowling.strikeAmount);

				payout += Bowling.spareAmount * StandaloneLevelController.Instance.StandaloneRulecController.BonusGameRewardsVals.spareReward;
				payout += Bowling.strikeAmount * StandaloneLevelController.Instance.StandaloneRulecController.BonusGameRewardsVals.strikeReward;
			} else {
				// Example: score 150, total bet 100 and reduction factor 50 give 300, with any
				// fraction truncated.
				payout = (int)(score * TriggeringSlot.TotalBet / TotalBetPayoutReductionFactor);
			}
			
			if (score == 300) {
				int blackoutPayout = PerfectGameBonus;
				PerfectGameFanfare.SetPayout(payout, blackoutPayout);
				PayoutFanfare = PerfectGameFanfare;
				payout += blackoutPayout;
			} else {
				BaseFanfare.SetPayout(payout);
				PayoutFanfare = BaseFanfare;
			}

			return payout;
		}
	}
}
