// Stand-in for GoKit's GoTweenConfig: the chainable description of what a tween animates, when and how.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig
{
	// Each property reads its start value from the target when the tween starts and gives back the setter for an eased time.
	internal readonly List<Func<object, Action<float>>> m_Properties = new List<Func<object, Action<float>>>();
	internal int m_Iterations = 1;
	internal GoLoopType m_LoopType;

	public float delay;
	public GoEaseType easeType = GoEaseType.Linear;
	public Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig position(Vector3 endValue, bool isRelative) =>
		Vector(endValue, isRelative, "position", t => t.position, (t, v) => t.position = v);

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative) =>
		Vector(endValue, isRelative, "localPosition", t => t.localPosition, (t, v) => t.localPosition = v);

	// Euler angles, tweened as three numbers (so 360 is a whole turn).
	public GoTweenConfig rotation(Vector3 endValue, bool isRelative) =>
		Vector(endValue, isRelative, "rotation", t => t.eulerAngles, (t, v) => t.eulerAngles = v);

	public GoTweenConfig localRotation(Vector3 endValue, bool isRelative) =>
		Vector(endValue, isRelative, "localRotation", t => t.localEulerAngles, (t, v) => t.localEulerAngles = v);

	public GoTweenConfig scale(float endValue) => scale(new Vector3(endValue, endValue, endValue));

	/// <summary>
	/// Always absolute here; GoKit's scale also takes an isRelative flag.
	/// </summary>
	public GoTweenConfig scale(Vector3 endValue) =>
		Vector(endValue, false, "scale", t => t.localScale, (t, v) => t.localScale = v);

	// Moves the transform's world position along the path (offset by the start position when relative).
	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null)
	{
		// lookAtType and lookTarget are ignored, so the transform never turns; GoKit turns it
		// toward the next node or lookTarget.
		m_Properties.Add(target =>
		{
			var t = AsTransform(target, "positionPath");
			var offset = isRelative ? t.position : Vector3.zero;
			return e => t.position = offset + path.PointAt(e);
		});
		return this;
	}

	/// <summary>
	/// No isRelative here, unlike GoKit's floatProp.
	/// </summary>
	public GoTweenConfig floatProp(string propertyName, float endValue)
	{
		m_Properties.Add(target =>
		{
			var (type, get, set) = Member(target, propertyName);
			float from = Convert.ToSingle(get());
			return e => set(Convert.ChangeType(from + (endValue - from) * e, type));
		});
		return this;
	}

	public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative)
	{
		m_Properties.Add(target =>
		{
			var (type, get, set) = Member(target, propertyName);
			int from = Convert.ToInt32(get());
			int to = isRelative ? from + endValue : endValue;
			return e => set(Convert.ChangeType((int)Math.Round(from + (to - from) * (double)e), type));
		});
		return this;
	}

	/// <summary>
	/// No isRelative here, unlike GoKit's colorProp.
	/// </summary>
	public GoTweenConfig colorProp(string propertyName, Color endValue)
	{
		m_Properties.Add(target =>
		{
			var (_, get, set) = Member(target, propertyName);
			var from = (Color)get();
			return e => set(new Color(
				from.r + (endValue.r - from.r) * e, from.g + (endValue.g - from.g) * e,
				from.b + (endValue.b - from.b) * e, from.a + (endValue.a - from.a) * e));
		});
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	// iterations below zero: forever (onComplete never comes). Each iteration is one pass, so a PingPong there and back is 2.
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		m_Iterations = iterations;
		m_LoopType = loopType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	GoTweenConfig Vector(Vector3 endValue, bool isRelative, string what, Func<Transform, Vector3> get, Action<Transform, Vector3> set)
	{
		m_Properties.Add(target =>
		{
			var t = AsTransform(target, what);
			var from = get(t);
			var to = isRelative ? from + endValue : endValue;
			return e => set(t, Vector3.LerpUnclamped(from, to, e));
		});
		return this;
	}

	static Transform AsTransform(object target, string what) =>
		target as Transform ?? throw new InvalidOperationException($"GoKit: {what} tweens a Transform, not {target?.GetType().Name ?? "null"}");

	// A property or field of the target by name, public or not, declared on its type or a base type.
	static (Type type, Func<object> get, Action<object> set) Member(object target, string name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (var type = target.GetType(); type != null; type = type.BaseType)
		{
			var p = type.GetProperty(name, flags);
			if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
				return (p.PropertyType, () => p.GetValue(target), v => p.SetValue(target, v));
			var f = type.GetField(name, flags);
			if (f != null)
				return (f.FieldType, () => f.GetValue(target), v => f.SetValue(target, v));
		}
		throw new MissingMemberException($"GoKit: {target.GetType().Name} has no property or field {name} to tween");
	}
}
