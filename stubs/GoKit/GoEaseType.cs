// Stand-in for GoKit's enums (GoEaseType, GoLoopType, GoLookAtType) and its easing curves.
using System;

public enum GoEaseType
{
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut,
	QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	ElasticIn, ElasticOut, ElasticInOut,
	BackIn, BackOut, BackInOut,
	BounceIn, BounceOut, BounceInOut,
	Punch
}

public enum GoLoopType { RestartFromBeginning, PingPong }

public enum GoLookAtType { None, NextPathNode, TargetTransform }

static class GoEasing
{
	const double Back = 1.70158;

	// Progress (0 at the start, 1 at the end) at time t in [0, 1]. Elastic and Back overshoot; Punch shakes and comes back to 0.
	internal static float Ease(GoEaseType type, float time)
	{
		double t = time;
		switch (type)
		{
			case GoEaseType.SineIn: return (float)(1 - Math.Cos(t * Math.PI / 2));
			case GoEaseType.SineOut: return (float)Math.Sin(t * Math.PI / 2);
			case GoEaseType.SineInOut: return (float)((1 - Math.Cos(t * Math.PI)) / 2);
			case GoEaseType.QuadIn: return In(t, 2);
			case GoEaseType.QuadOut: return Out(t, 2);
			case GoEaseType.QuadInOut: return InOut(t, 2);
			case GoEaseType.CubicIn: return In(t, 3);
			case GoEaseType.CubicOut: return Out(t, 3);
			case GoEaseType.CubicInOut: return InOut(t, 3);
			case GoEaseType.QuartIn: return In(t, 4);
			case GoEaseType.QuartOut: return Out(t, 4);
			case GoEaseType.QuartInOut: return InOut(t, 4);
			case GoEaseType.QuintIn: return In(t, 5);
			case GoEaseType.QuintOut: return Out(t, 5);
			case GoEaseType.QuintInOut: return InOut(t, 5);
			case GoEaseType.ExpoIn: return t <= 0 ? 0f : (float)Math.Pow(2, 10 * (t - 1));
			case GoEaseType.ExpoOut: return t >= 1 ? 1f : (float)(1 - Math.Pow(2, -10 * t));
			case GoEaseType.ExpoInOut:
				if (t <= 0 || t >= 1) return (float)t;
				return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : 1 - Math.Pow(2, 10 - 20 * t) / 2);
			case GoEaseType.CircIn: return (float)(1 - Math.Sqrt(1 - t * t));
			case GoEaseType.CircOut: return (float)Math.Sqrt(1 - (1 - t) * (1 - t));
			case GoEaseType.CircInOut:
				return (float)(t < 0.5 ? (1 - Math.Sqrt(1 - 4 * t * t)) / 2 : (1 + Math.Sqrt(1 - Math.Pow(2 - 2 * t, 2))) / 2);
			case GoEaseType.ElasticIn: return 1f - Elastic(1 - t);
			case GoEaseType.ElasticOut: return Elastic(t);
			case GoEaseType.ElasticInOut: return t < 0.5 ? (1f - Elastic(1 - 2 * t)) / 2 : (1f + Elastic(2 * t - 1)) / 2;
			case GoEaseType.BackIn: return (float)(t * t * ((Back + 1) * t - Back));
			case GoEaseType.BackOut: return 1f - (float)((1 - t) * (1 - t) * ((Back + 1) * (1 - t) - Back));
			case GoEaseType.BackInOut:
			{
				double s = Back * 1.525, u = 2 * t;
				return (float)(u < 1 ? u * u * ((s + 1) * u - s) / 2 : ((u - 2) * (u - 2) * ((s + 1) * (u - 2) + s) + 2) / 2);
			}
			case GoEaseType.BounceIn: return 1f - Bounce(1 - t);
			case GoEaseType.BounceOut: return Bounce(t);
			case GoEaseType.BounceInOut: return t < 0.5 ? (1f - Bounce(1 - 2 * t)) / 2 : (1f + Bounce(2 * t - 1)) / 2;
			case GoEaseType.Punch: return t <= 0 || t >= 1 ? 0f : (float)(Math.Pow(2, -10 * t) * Math.Sin(t * 2 * Math.PI / 0.3));
			default: return (float)t;
		}
	}

	static float In(double t, int power) => (float)Math.Pow(t, power);
	static float Out(double t, int power) => (float)(1 - Math.Pow(1 - t, power));
	static float InOut(double t, int power) => t < 0.5 ? (float)(Math.Pow(2 * t, power) / 2) : (float)(1 - Math.Pow(2 - 2 * t, power) / 2);

	// Overshoots the end and settles on it in decaying waves.
	static float Elastic(double t) => t <= 0 ? 0f : t >= 1 ? 1f : (float)(1 + Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3));

	// Hits the end and bounces off it three times, each lower.
	static float Bounce(double t)
	{
		const double n = 7.5625, d = 2.75;
		if (t < 1 / d) return (float)(n * t * t);
		if (t < 2 / d) { t -= 1.5 / d; return (float)(n * t * t + 0.75); }
		if (t < 2.5 / d) { t -= 2.25 / d; return (float)(n * t * t + 0.9375); }
		t -= 2.625 / d;
		return (float)(n * t * t + 0.984375);
	}
}
