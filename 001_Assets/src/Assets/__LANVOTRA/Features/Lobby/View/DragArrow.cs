/*
 * Exposes one public DragPage field, assignable in the inspector.
 */
using UnityEngine;

public class DragArrow : MonoBehaviour {
    public DragPage page;
}
