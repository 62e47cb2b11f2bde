/*
 * Plain data component with public inspector settings for auto spin: two button sprites, hold and
 * interval timings, delays, three priority numbers and a pressed-button scale.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	public class AutoSpinConfig : MonoBehaviour {
		
		public Sprite AutoSpinSprite;
		public Sprite SlamSprite;
		public float AutoSpinHoldSeconds;
		public bool ForceAutoSpin;
		public bool AutoSpinOnEnable;
		public float AutoSpinIntervalSeconds;
		public float AfterSlamDelaySeconds;
		public float AdditionalSecondsForPayoutFanfare;
		public int SpinStartPriority;
		public int SpinCompletePriority;
		public int PayoutPriority;
		public float ButtonDepressedScale;
	}
}
