// Stand-in for GoKit's GoSpline: a path through a list of points, as straight segments or a smooth curve, walked at an even speed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	const int SamplesPerSegment = 24;

	readonly Vector3[] m_Samples;
	readonly float[] m_Distances;

	// The points are copied. With curves, a Catmull-Rom spline passes through every point.
	public GoSpline(List<Vector3> nodes, bool useStraightLines = false)
	{
		var points = nodes?.ToArray() ?? new Vector3[0];
		var samples = new List<Vector3>();
		if (useStraightLines || points.Length < 3) samples.AddRange(points);
		else
		{
			for (int i = 0; i < points.Length - 1; i++)
			{
				var before = i > 0 ? points[i - 1] : points[0] * 2f - points[1];
				var after = i + 2 < points.Length ? points[i + 2] : points[i + 1] * 2f - points[i];
				for (int s = 0; s < SamplesPerSegment; s++)
					samples.Add(CatmullRom(before, points[i], points[i + 1], after, (float)s / SamplesPerSegment));
			}
			samples.Add(points[points.Length - 1]);
		}
		m_Samples = samples.ToArray();
		m_Distances = new float[m_Samples.Length];
		for (int i = 1; i < m_Samples.Length; i++) m_Distances[i] = m_Distances[i - 1] + Vector3.Distance(m_Samples[i - 1], m_Samples[i]);
	}

	// The point a fraction t of the path's length along it.
	internal Vector3 PointAt(float t)
	{
		if (m_Samples.Length == 0) return Vector3.zero;
		float total = m_Distances[m_Distances.Length - 1];
		if (total <= 0f) return m_Samples[0];
		float d = Mathf.Clamp01(t) * total;
		int i = Array.BinarySearch(m_Distances, d);
		if (i >= 0) return m_Samples[i];
		i = ~i;
		float span = m_Distances[i] - m_Distances[i - 1];
		return Vector3.LerpUnclamped(m_Samples[i - 1], m_Samples[i], span > 0f ? (d - m_Distances[i - 1]) / span : 0f);
	}

	static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t, t3 = t2 * t;
		return 0.5f * (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3);
	}
}
