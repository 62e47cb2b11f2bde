/*
 * Picker configuration that draws each option's value from a weighted table, where a value's
 * chance is its weight divided by the total of all weights.
 */
using System;
using System.Linq;
using UnityEngine;

namespace CallaZa {

	public class WeightedValuePickerConfig : MonoBehaviour, PickerConfig {
		
		static readonly System.Random Rng = new System.Random();

		[Serializable]
		struct WeightedValue {
			public int Weight;
			public int Value;
		}

		[SerializeField] WeightedValue[] WeightedValues;
		[SerializeField] int Picks;

		int TotalWeight;

		public void FillOptionValues(int[] values) {
			// The total is rebuilt on every call, so weight edits between fills take effect.
			TotalWeight = 0;
			Array.ForEach(WeightedValues, (wv) => TotalWeight += wv.Weight);
			
			// generate each option's selection value
			for (int i=0; i<values.Length; ++i) {
				// random number from zero until total weight
				int weightedPick = Rng.Next(TotalWeight);
				// Subtracts weights until the remaining pick falls inside one entry; e.g. weights
				// 3, 1 and pick 3: 3 > 3 fails, leaving 0, then 1 > 0 selects the second value.
				foreach (WeightedValue wv in WeightedValues) {
					if (wv.Weight > weightedPick) {
						values[i] = wv.Value;
						break;
					} else {
						weightedPick -= wv.Weight;
					}
				}
			}
		}
		
		public int NumPicks { get { return Picks; } }
	}
}
