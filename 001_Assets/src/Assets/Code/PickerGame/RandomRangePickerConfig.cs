/*
 * Picker configuration that gives each option an independent uniform random value from MinValue
 * through MaxValue.
 */
using System;
using UnityEngine;

namespace CallaZa {

	public class RandomRangePickerConfig : MonoBehaviour, PickerConfig {
		static readonly System.Random Rng = new System.Random();
	
		[SerializeField] int MinValue;
		[SerializeField] int MaxValue;
		[SerializeField] int Picks;
	
		public void FillOptionValues(int[] values) {
			// Next excludes its upper bound, hence MaxValue + 1; e.g. MinValue 1 and MaxValue 3
			// give 1, 2 or 3.
			for (int i=0; i<values.Length; ++i) {
				// inclusive
				values[i] = Rng.Next(MinValue, MaxValue + 1);
			}
		}
	
		public int NumPicks { get { return Picks; } }
	}
}
