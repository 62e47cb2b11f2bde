/*
 * Recursively sets the layer of every descendant of a transform, while the parent's own layer
 * stays unchanged.
 */
using UnityEngine;

public sealed class Layers {
	public static void ChangeLayerForAllChildren(Transform parent, int layer) {
		for(int i = parent.childCount, c = 0; c < i; c++) {
			Transform child = parent.GetChild(c);
			child.gameObject.layer = layer;
			ChangeLayerForAllChildren(child.transform, layer);
		}
	}
}
