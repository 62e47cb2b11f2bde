/*
 * Picker configuration that copies a fixed, inspector-set list of option values and supplies a
 * fixed pick count.
 */
using UnityEngine;
using System;

namespace CallaZa {
	public class ExplicitPickerConfig : MonoBehaviour, PickerConfig {
	
		[SerializeField] int Picks;
		[SerializeField] int[] Values;
	
		public void FillOptionValues(int[] values) {
			// The list must match the option count exactly; e.g. 5 options with 4 values throws.
			if (Values.Length != values.Length) {
				throw new System.InvalidProgramException("number of explicit values does not match actual values");
			}
			
			Array.Copy(Values, values, values.Length);
		}
	
		public int NumPicks { get { return Picks; } }
	}
}
