/*
 * Runs a pick phase. Awake gathers child options and pick actions and wires each option's button
 * to DoPick with its index. OnEnable refills values from the sibling PickerConfig, shows them, and
 * resets every animator and button. Each pick runs all actions, and the phase completes when the
 * pick count is used up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa {
	[RequireComponent(typeof(PickerConfig))]
	public class PickerBehavior : GamePhase {
		
		PickerOption[] Options;
		int[] PickValues;
		OnPickAction[] OnPickActions;
		int Remaining;
	
		void Awake() {
			this.OnPickActions = GetComponentsInChildren<OnPickAction>();
			// Comparing r to l sorts in descending priority; e.g. priorities 1, 5, 3 run as 5, 3,
			// 1.
			Array.Sort(this.OnPickActions, (OnPickAction l, OnPickAction r) => r.Priority.CompareTo(l.Priority));

			Options = GetComponentsInChildren<PickerOption>();
			PickValues = new int[Options.Length];
			for (int i=0; i<Options.Length; ++i) {
				PickerOption opt = Options[i];
				Button b = opt.GetComponentInChildren<Button>();
				// A per-iteration copy, so each listener captures its own index instead of the
				// shared loop variable.
				int option = i;
				b.onClick.AddListener(() => DoPick(option));
			}
		}
		
		void OnEnable() {
			PickerConfig conf = GetComponent<PickerConfig>();
			conf.FillOptionValues(this.PickValues);
			for (int i=0; i<Options.Length; ++i) {
				Options[i].SetOptionAmount(PickValues[i]);
			}
			this.Remaining = conf.NumPicks;
			// At least one option must stay unpicked; e.g. 5 options allow at most 4 picks.
			if (Remaining >= Options.Length) {
				throw new System.InvalidProgramException("the maximum number of picks must be less than the number of options");
			}
			
			foreach (PickerOption opt in Options) {
				Animator anim = opt.GetComponent<Animator>();
				anim.SetTrigger("Reset");
				Button button = opt.GetComponentInChildren<Button>();
				button.interactable = true;
			}
		}
		
		void DoPick(int choice) {
			// Ignores clicks once picks run out and any out-of-range index.
			if (Remaining <= 0 || choice >= Options.Length) return;
			Remaining--;
			
			PickerOption option = Options[choice];
			int value = PickValues[choice];
			Array.ForEach(this.OnPickActions, (opa) => opa.OnPick(choice, option, value));
			
			if (Remaining == 0) {
				PhaseComplete();
			}
		}
	}
}
