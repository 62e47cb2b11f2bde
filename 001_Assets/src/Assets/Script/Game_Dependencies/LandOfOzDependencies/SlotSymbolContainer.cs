/*
 * At start, instantiates the symbol prefab picked by SymbolNumber under this object, centred on
 * it, copying this object's scale and the sorting layer of its nearest MeshRenderer.
 */
using UnityEngine;

public class SlotSymbolContainer : MonoBehaviour {
	[SerializeField]
	int SymbolNumber;
	// Use this for initialization
	void Start () {
		var symbol = (GameObject)Instantiate(Slot.Instance.symbolPrefabs[SymbolNumber]);
		symbol.transform.parent = transform;
		symbol.transform.localPosition = new Vector3(0,0,0);
		symbol.transform.localScale = symbol.transform.parent.localScale;
		
		var sortingLayerName = GetComponentInParent<MeshRenderer>().sortingLayerName;
		symbol.GetComponent<MeshRenderer>().sortingLayerName = sortingLayerName;
	}
}
