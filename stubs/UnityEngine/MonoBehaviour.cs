// Stand-in for UnityEngine.MonoBehaviour, its coroutines and Invoke, and the yield instructions.
// A coroutine runs to its first yield at once; the frame loop resumes it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's MonoBehaviour also has StartCoroutine and StopCoroutine by method name,
	/// InvokeRepeating, IsInvoking and CancelInvoke with no argument; this stub offers none of
	/// these, so only the IEnumerator and Coroutine overloads, single Invoke and CancelInvoke by
	/// name work here.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;


		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var co = new Coroutine(this, routine);
			Engine.Coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(co => co.m_Owner == this && co.m_Root == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(co => co == routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(co => co.m_Owner == this);

		public void Invoke(string methodName, float time) => Engine.Invokes.Add(new Engine.Invocation { owner = this, method = methodName, time = Time.time + time, repeat = -1 });
		public void CancelInvoke(string methodName) => Engine.Invokes.RemoveAll(i => i.owner == this && i.method == methodName);

	}

	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => m_Predicate();
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		int m_WaitFrame;
		float m_WaitUntil;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			m_Owner = owner;
			m_Root = root;
			m_Stack.Push(root);
		}

		internal bool WaitsForEndOfFrame => m_Wait is WaitForEndOfFrame;

		// Whether the instruction the coroutine yielded has been met (checked once a frame, after Update).
		internal bool Ready
		{
			get
			{
				if (Time.frameCount <= m_WaitFrame) return false;
				switch (m_Wait)
				{
					case WaitForSeconds _: return Time.time >= m_WaitUntil - 1e-5f;
					case Coroutine c: return c.m_Done;
					case AsyncOperation op: return op.isDone;
					case CustomYieldInstruction y: return !y.keepWaiting;
					case WWW w: return w.isDone;
					case WaitForEndOfFrame _: return false;
					default: return true;
				}
			}
		}

		internal void Step()
		{
			m_Wait = null;
			while (!m_Done)
			{
				var top = m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					m_Done = true;
					break;
				}
				if (!moved)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) m_Done = true;
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					m_Stack.Push(nested);
					continue;
				}
				m_Wait = current;
				m_WaitFrame = Time.frameCount;
				if (current is WaitForSeconds s) m_WaitUntil = Time.time + s.m_Seconds;
				break;
			}
		}
	}
}
