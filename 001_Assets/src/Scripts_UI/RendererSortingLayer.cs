/*
 * Applies the serialized sorting layer name and order to this object's Renderer each time it is
 * enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RendererSortingLayer : MonoBehaviour {
    [SerializeField]
    string SortingLayerName;
    [SerializeField]
    int SortingOrder;
    void OnEnable()
    {
        Renderer r = GetComponent<Renderer>();
        r.sortingLayerName = SortingLayerName;
        r.sortingOrder = SortingOrder;
    }

}
