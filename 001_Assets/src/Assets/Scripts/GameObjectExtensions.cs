/*
 * Transform helpers that change one axis of position or scale, plus a content-bounds measure, a
 * parent lookup and a Unix-seconds clock. Each setter reads the whole vector, changes the copy and
 * writes it back, since Unity returns position, localPosition and localScale by value.
 */
using System;
using UnityEngine;

public static class GameObjectExtensions
{
	public static void SetPosX(this Transform t, float x)
	{
		Vector3 p = t.position;
		p.x = x;
		t.position = p;
	}

	public static void SetPosY(this Transform t, float y)
	{
		Vector3 p = t.position;
		p.y = y;
		t.position = p;
	}

	public static void SetPosZ(this Transform t, float z)
	{
		Vector3 p = t.position;
		p.z = z;
		t.position = p;
	}

	public static void SetPosition2D(this Transform t, Vector2 xy)
	{
		t.position = new Vector3(xy.x, xy.y, t.position.z);
	}

	public static void SetLocalPosX(this Transform t, float x)
	{
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void SetLocalPosY(this Transform t, float y)
	{
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	public static void SetLocalPosition2D(this Transform t, Vector2 xy)
	{
		t.localPosition = new Vector3(xy.x, xy.y, t.localPosition.z);
	}

	public static void SetLocalScaleX(this Transform t, float x)
	{
		Vector3 s = t.localScale;
		s.x = x;
		t.localScale = s;
	}

	public static void SetLocalScaleY(this Transform t, float y)
	{
		Vector3 s = t.localScale;
		s.y = y;
		t.localScale = s;
	}

	public static void SetParent(this GameObject go, Transform parent)
	{
		go.transform.SetParent(parent);
	}

	// The bounds of the renderers on the object (and its children), relative to its position.
	public static Bounds GetContentBounds(this Transform t, bool includeChildren)
	{
		Renderer[] renderers = includeChildren ? t.GetComponentsInChildren<Renderer>() : t.GetComponents<Renderer>();
		// With no renderers, the result is a zero-size box at the local origin.
		if (renderers.Length == 0)
			return new Bounds(Vector3.zero, Vector3.zero);
		// Starting from the first renderer's box, rather than an empty Bounds, keeps the point
		// (0,0,0) out of the union.
		Bounds bounds = renderers[0].bounds;
		foreach (Renderer r in renderers)
			bounds.Encapsulate(r.bounds);
		// Only the centre is shifted: a box centred at (5,2,0) on an object at (4,0,0) comes back
		// centred at (1,2,0), still in world axes and scale.
		bounds.center -= t.position;
		return bounds;
	}

	// The T on the object or the nearest of its parents.
	public static T GetOuterOfType<T>(this Transform t)
	{
		return t.GetComponentInParent<T>();
	}

	// Seconds since 1970
	public static int GetCurrentTime()
	{
		// Whole seconds in UTC, cut toward zero by the int cast.
		return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}
}
