/*
 * At Start, places a copy of each listed symbol's prefab, found by id on the slot, under every
 * configured position transform, on this object's layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CallaZa {
	public class PopulatePaytable : MonoBehaviour {
	
		[Serializable]
		struct SymbolPositions {
			public uint SymbolId;
			public Transform[] Positions;
		}
		[SerializeField] SymbolPositions[] SymbolLocations;
		[SerializeField] SlotBehavior Slot;
		
		void Start() {
			Array.ForEach(SymbolLocations, (sl) => {
				Symbol sym = Slot.SymbolForId(sl.SymbolId);
				Array.ForEach(sl.Positions, (pos) => {
					GameObject pfb = Instantiate<GameObject>(sym.Prefab);
					pfb.layer = gameObject.layer;
					pfb.SetParent(pos);
					// Zero local position and unit scale make the copy match its parent position
					// transform.
					pfb.transform.localPosition = Vector3.zero;
					pfb.transform.localScale = Vector3.one;
					// Setting the layer on the root alone leaves the prefab's children on their
					// own layers.
					Layers.ChangeLayerForAllChildren(pfb.transform, pfb.layer);
				});
			});
		}
	}
}
