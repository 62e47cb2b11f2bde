/*
 * Shows winning pay lines after a spin: the pay-line objects from the slot config are cached and
 * hidden once, the win lines reported during a spin are saved, and at spin completion a coroutine
 * cycles through them. Each cycle shows every winning line together for AllPayLineTime, then each
 * line alone for SinglePayLineTime, then repeats, firing win and idle triggers on the matched
 * symbols. The cycle never ends by itself; HidePayLines stops it, clears pending triggers and
 * hides the lines, and OnEnable restarts it from the saved lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TorvoNo;

namespace CallaZa
{
	// The PayLineAnimator uses the configured PayLine objects to display and animate the PayLines visually.
	[RequireComponent(typeof(SlotConfig))]
	[RequireComponent(typeof(SlotBehavior))]
	public class PayLineAnimator : MonoBehaviour, SpinStartAction, LinesWonAction, SpinCompleteAction, CompletableGameplayAction
    {
		[SerializeField]
		private float AllPayLineTime;

		[SerializeField]
		private float SinglePayLineTime;

		[SerializeField]
		private int SpinStartPriority;

		[SerializeField]
		private int LinesWonPriority;

		[SerializeField]
		private int SpinCompletePriority;

		/// <summary>
		/// Hashed once so every trigger call reuses the integer ids.
		/// </summary>
		private static readonly int winLineHash = Animator.StringToHash("OnWinLine");
		private static readonly int transitionToIdleHash = Animator.StringToHash("TransitionToIdle");

		/// <summary>
		/// Minus one, or any value past the end of the list, makes the next loop step play the
		/// all-lines pass; apart from its initial value, only HidePayLines sets it back to -1.
		/// </summary>
		int m_iWinLineIndex = -1;

		Coroutine PayLineAnimationCoroutine = null;

		private SlotBehavior SlotBehave;
		private Slot Config;

		private List<WinLine> SavedWinLines;
		private GameObject[] CachedPayLines;

		void Awake()
		{
			SlotBehave = GetComponent<SlotBehavior>();
			Config = GetComponent<SlotConfig>().Config;

			CreateAndCachePayLines();
			HidePayLines();
		}

		void OnEnable()
		{
			if (SavedWinLines != null)
			{
				StartAnimations(SavedWinLines);
			}
		}

		private void ResetSavedWinLines()
        {
			SavedWinLines = null;
        }

		private void CreateAndCachePayLines()
        {
			if (CachedPayLines == null)
            {
				CachedPayLines = Array.ConvertAll(Config.PayLines, pl =>
				{
					GameObject go = pl.Object;
					go.SetActive(false);
					return go;
				});
			}
		}

        /// <summary>
        /// With the list cleared here, a spin that reports no winning lines hands null to
        /// StartAnimations, and that coroutine exits at once.
        /// </summary>
        void SpinStartAction.OnSpinStart()
        {
			ResetSavedWinLines();
        }

        int SpinStartAction.Priority
        {
            get
            {
				return SpinStartPriority;
            }
        }

        bool CompletableGameplayAction.Complete
        {
            get
            {
				return true;
            }
        }

        void LinesWonAction.OnLinesWon(List<WinLine> wls)
        {
			SavedWinLines = wls;
        }

        int LinesWonAction.Priority
        {
            get
            {
				return LinesWonPriority;
            }
        }

        void SpinCompleteAction.OnSpinComplete()
        {
			StartAnimations(SavedWinLines);
        }

        int SpinCompleteAction.Priority
        {
            get
            {
				return SpinCompletePriority;
            }
        }

		private void StartAnimations(List<WinLine> wls)
		{
			PayLineAnimationCoroutine = StartCoroutine(CycleWinLineAnimations(wls));
		}

        IEnumerator CycleWinLineAnimations(List<WinLine> winLines)
        {
			while (winLines != null && winLines.Count > 0)
			{
				if (m_iWinLineIndex < 0 || m_iWinLineIndex >= winLines.Count) {
					Array.ForEach(CachedPayLines, pl => pl.SetActive(false));

					foreach(WinLine wl in winLines)
                    {
						AnimateLine(wl);
                    }

					yield return new WaitForSeconds(AllPayLineTime);

					foreach (WinLine wl in winLines)
					{
						SetTriggerForSymbolsOnPayLine(wl, transitionToIdleHash);
					}

					m_iWinLineIndex = 0;
				}
                else
                {
					Array.ForEach(CachedPayLines, pl => pl.SetActive(false));
					AnimateLine(winLines[m_iWinLineIndex]);
					yield return new WaitForSeconds(SinglePayLineTime);

					// The list is the saved reference itself, so this guards against it shrinking
					// during the wait.
					if (m_iWinLineIndex < winLines.Count)
					{
						SetTriggerForSymbolsOnPayLine(winLines[m_iWinLineIndex], transitionToIdleHash);
					}

					++m_iWinLineIndex;
				}
			}
		}

		private void AnimateLine(WinLine wl)
        {
			TriggerPayLineAnimation(wl.PayLine);
			SetTriggerForSymbolsOnPayLine(wl, winLineHash);
		}

		private void SetTriggerForSymbolsOnPayLine(WinLine wl, int hash)
        {
			var windowOffsets = wl.PayLine.WindowOffsets;
			int reelStart = 0;
			int reelEnd = wl.MatchCount;
			// Left matches cover the first MatchCount reels and right matches the last ones, e.g.
			// 5 reels with MatchCount 3 to the right covers reels 2, 3 and 4.
			if (wl.MatchDirection == WinLine.Match.Right)
            {
				reelStart = windowOffsets.Length - wl.MatchCount;
				reelEnd = windowOffsets.Length;
			}
			for (int i = reelStart; i < reelEnd; ++i)
			{
				var anim = SlotBehave.SymbolForPosition(i, windowOffsets[i]).GetComponentInChildren<Animator>();
				if (anim != null)
				{
					anim.SetTrigger(hash);
				}
			}
		}

		private void ResetTriggersForSymbolsOnPayLine(WinLine wl)
        {
			var windowOffsets = wl.PayLine.WindowOffsets;
			int reelStart = 0;
			int reelEnd = wl.MatchCount;
			if (wl.MatchDirection == WinLine.Match.Right)
			{
				reelStart = windowOffsets.Length - wl.MatchCount;
				reelEnd = windowOffsets.Length;
			}
			for (int i = reelStart; i < reelEnd; ++i)
			{
				var anim = SlotBehave.SymbolForPosition(i, windowOffsets[i]).GetComponentInChildren<Animator>();
				if (anim != null)
				{
					anim.ResetTrigger(winLineHash);
					anim.ResetTrigger(transitionToIdleHash);
				}
			}
		}

		public void ShowPayLines(int lines)
		{
			// A count above the number of cached pay lines throws, and zero or a negative count
			// shows none.
			for (uint i = 0; i < lines; ++i)
			{
				CachedPayLines[i].SetActive(true);
			}
		}

		public void HidePayLines()
        {
			if (CachedPayLines == null)
            {
				return;
            }
			if (PayLineAnimationCoroutine != null)
			{
				StopCoroutine(PayLineAnimationCoroutine);
				PayLineAnimationCoroutine = null;
			}
			if (SavedWinLines != null)
            {
				// Clears win and idle triggers still queued on the symbols so they do not fire
				// after the lines are hidden.
				SavedWinLines.ForEach(ResetTriggersForSymbolsOnPayLine);
            }
			Array.ForEach(CachedPayLines, pl => pl.SetActive(false));

			m_iWinLineIndex = -1;
		}

		private void TriggerPayLineAnimation(TorvoNo.PayLine payLine)
		{
			// Id indexes the cached array, so it must equal the pay line's position in
			// Config.PayLines.
			var payLineObject = CachedPayLines[payLine.Id];
			var animator = payLineObject.GetComponent<Animator>();
			if (animator != null)
			{
				payLineObject.SetActive(true);
				animator.SetTrigger(winLineHash);
			}
		}
	}
}
