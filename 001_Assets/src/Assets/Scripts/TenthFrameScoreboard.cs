/*
 * Drives the tenth-frame scoreboard: a total score text plus one text and animator per bowl,
 * indexed by bowl number. Enabling clears all bowl texts and sends Reset to every bowl animator.
 */
using System;
using TMPro;
using UnityEngine;

namespace CallaZa {
	public class TenthFrameScoreboard : MonoBehaviour {
		[SerializeField]
		private TextMeshPro ScoreText;
		[SerializeField]
		private TextMeshPro[] FrameScoreTexts;
		[SerializeField]
		private Animator[] FrameScoreAnimators;
		[SerializeField]
		private string SpareTrigger = "Spare";
		[SerializeField]
		private string StrikeTrigger = "Strike";
		[SerializeField]
		private string OpenTrigger = "Open";

		private void OnEnable() {
			Reset();
		}

		public void Reset() {
			Array.ForEach(FrameScoreTexts, fst => fst.text = string.Empty);
			Array.ForEach(FrameScoreAnimators, fsa => fsa.SetTrigger("Reset"));
		}
		public void SetScore(int score) {
			ScoreText.text = score.ToString("N0");
		}
		/// <summary>
		/// Only open bowls show a number, while spares and strikes rely on their animator trigger
		/// alone. bowl must be a valid index in both arrays.
		/// </summary>
		public void MarkOpen(int bowl, int score) {
			FrameScoreTexts[bowl].text = score.ToString("N0");
			FrameScoreAnimators[bowl].SetTrigger(OpenTrigger);
		}
		public void MarkSpare(int bowl) {
			FrameScoreAnimators[bowl].SetTrigger(SpareTrigger);
		}
		public void MarkStrike(int bowl) {
			FrameScoreAnimators[bowl].SetTrigger(StrikeTrigger);
		}
	}
}
