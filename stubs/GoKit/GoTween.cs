// Stand-in for GoKit's tweens: AbstractGoTween (delay, iterations, easing, completion) and GoTween (a target and its properties).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class AbstractGoTween
{
	readonly float m_Duration;
	readonly int m_Iterations;
	readonly GoLoopType m_LoopType;
	readonly GoEaseType m_EaseType;
	readonly Action<AbstractGoTween> m_OnComplete;
	float m_DelayLeft, m_Elapsed;
	bool m_Started, m_Finished, m_Broken;

	internal AbstractGoTween(float duration, GoTweenConfig config)
	{
		m_Duration = Math.Max(0f, duration);
		m_Iterations = config.m_Iterations < 0 ? -1 : Math.Max(1, config.m_Iterations);
		m_LoopType = config.m_LoopType;
		m_EaseType = config.easeType;
		m_OnComplete = config.onCompleteHandler;
		m_DelayLeft = config.delay;
	}

	// Whether the thing tweened is gone (a destroyed Unity object): the tween then stops without a word.
	internal abstract bool TargetGone { get; }
	// Reads the start values, once the delay is over.
	internal abstract void Begin();
	// Sets the properties at an eased time (0 the start, 1 the end; beyond them for the overshooting eases).
	internal abstract void Apply(float easedTime);

	// Jumps to the end of the last iteration and fires onComplete (a tween that loops forever ends its current pass).
	public void complete()
	{
		if (m_Finished) return;
		if (TargetGone)
		{
			m_Finished = true;
			return;
		}
		if (!m_Started) Start();
		Finish();
	}

	// Stops where it is, without onComplete.
	public void destroy() => m_Finished = true;

	// Advances by dt seconds; false once the tween is over.
	internal bool Step(float dt)
	{
		if (m_Finished) return false;
		if (TargetGone)
		{
			m_Finished = true;
			return false;
		}
		if (m_DelayLeft > 0f)
		{
			m_DelayLeft -= dt;
			if (m_DelayLeft > 1e-5f) return true;
			dt = Math.Max(0f, -m_DelayLeft);
			m_DelayLeft = 0f;
		}
		if (!m_Started) Start();
		m_Elapsed += dt;
		if (m_Iterations >= 0 && m_Elapsed >= m_Iterations * m_Duration - 1e-4f)
		{
			Finish();
			return false;
		}
		if (m_Duration <= 0f)
		{
			Show(0, 1f);
			return true;
		}
		int iteration = (int)(m_Elapsed / m_Duration);
		Show(iteration, (m_Elapsed - iteration * m_Duration) / m_Duration);
		return true;
	}

	void Start()
	{
		m_Started = true;
		Guard(Begin);
	}

	void Finish()
	{
		Show(m_Iterations > 0 ? m_Iterations - 1 : 0, 1f);
		m_Finished = true;
		if (m_OnComplete != null) Engine.Try(() => m_OnComplete(this));
	}

	// PingPong runs every other pass backwards; RestartFromBeginning starts each pass again from the start values.
	void Show(int iteration, float t)
	{
		t = Mathf.Clamp01(t);
		if (m_LoopType == GoLoopType.PingPong && iteration % 2 == 1) t = 1f - t;
		float eased = GoEasing.Ease(m_EaseType, t);
		Guard(() => Apply(eased));
	}

	// A property that can't be read or set is reported once; the tween still keeps its time and completes.
	void Guard(Action a)
	{
		if (m_Broken) return;
		try { a(); }
		catch (Exception e)
		{
			m_Broken = true;
			Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
		}
	}
}

public class GoTween : AbstractGoTween
{
	readonly List<Func<object, Action<float>>> m_Properties;
	readonly List<Action<float>> m_Setters = new List<Action<float>>();

	public object target { get; }

	internal GoTween(object target, float duration, GoTweenConfig config) : base(duration, config)
	{
		this.target = target;
		m_Properties = new List<Func<object, Action<float>>>(config.m_Properties);
	}

	internal override bool TargetGone => target == null || target is UnityEngine.Object o && o == null;

	internal override void Begin()
	{
		foreach (var property in m_Properties) m_Setters.Add(property(target));
	}

	internal override void Apply(float easedTime)
	{
		foreach (var set in m_Setters) set(easedTime);
	}
}
