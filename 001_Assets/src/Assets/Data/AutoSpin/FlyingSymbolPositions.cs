/*
 * Maps a reel window position to a symbol position object stored reel by reel in one flat list.
 */
using System;
using System.Collections.Generic;
using TorvoNo;
using UnityEngine;

namespace CallaZa {

	public class FlyingSymbolPositions : MonoBehaviour {

		[SerializeField]
		public GameObject FlyingSymbolDestination;

		[SerializeField]
		private List<int> ReelSymbolCounts;

		[SerializeField]
		private List<GameObject> ReelSymbolPositions;

		public GameObject GetPositionObject(WindowPosition pos) {
			int nFlatIndex = 0;

			// Sums earlier reels' counts, then adds the row; e.g. counts 3, 3, 4 with Col 2 and
			// Row 1 give index 7.
			for (int i = 0; i < pos.Col; i++) {
				nFlatIndex += ReelSymbolCounts[i];
			}

			nFlatIndex += pos.Row;

			// Returns null past the end of the list.
			if (nFlatIndex < ReelSymbolPositions.Count) {
				return ReelSymbolPositions[nFlatIndex];
			}

			return null;
		}

		void Start() {
		}
	
		void Update() {
		}
	}
}
