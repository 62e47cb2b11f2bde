using UnityEngine;

public static class UnityUtils
{
	// The world bounds of the renderers under a transform.
	public static Bounds GetRenderBounds(Transform t)
	{
		Bounds bounds = t.GetContentBounds(true);
		bounds.center += t.position;
		return bounds;
	}
}
