// Stand-in for the Unity animator: it keeps its parameters and the triggers set on it, and runs a plain state machine
// (states with a length, trigger and bool transitions, exit transitions) calling its StateMachineBehaviours.
// No clip is played: animation events are the host's `call`.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
	}

	public class AnimationClip : Object { }

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public abstract class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		// A state of the controller, as the host describes it.
		[Serializable]
		public class State
		{
			public string name;
			public float length = 1f;
			public bool loop;
			public string exitTo;
			public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
			// parameter name (trigger or bool) -> state entered when it is set
			public Dictionary<string, string> transitions = new Dictionary<string, string>();
		}

		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
		public static int StringToHash(string name)
		{
			int h = 0;
			foreach (var ch in name) h = unchecked(h * 31 + ch);
			s_Names[h] = name;
			return h;
		}
		static string Name(int hash) => s_Names.TryGetValue(hash, out var n) ? n : hash.ToString();

		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		readonly Dictionary<string, AnimatorControllerParameterType> m_Types = new Dictionary<string, AnimatorControllerParameterType>();
		readonly List<State> m_States = new List<State>();
		readonly List<string> m_Triggered = new List<string>();
		State m_Current;
		float m_StateTime;

		public bool isInitialized => gameObject.activeInHierarchy;

		// ---- the controller, as the host builds it ----
		public void AddParameter(string name, AnimatorControllerParameterType type)
		{
			m_Types[name] = type;
			if (!m_Values.ContainsKey(name)) m_Values[name] = type == AnimatorControllerParameterType.Float ? 0f : type == AnimatorControllerParameterType.Int ? 0 : (object)false;
		}
		public State AddState(string name, float length = 1f, string exitTo = null, params StateMachineBehaviour[] behaviours)
		{
			var s = new State { name = name, length = length, exitTo = exitTo };
			s.behaviours.AddRange(behaviours);
			m_States.Add(s);
			return s;
		}
		// The triggers set since the host last asked, for `show`.
		public IEnumerable<KeyValuePair<string, object>> Values => m_Values;
		public List<string> Triggered => m_Triggered;

		public AnimatorControllerParameter[] parameters =>
			m_Types.Select(p => new AnimatorControllerParameter { name = p.Key, type = p.Value }).ToArray();

		void Set(string name, object value, AnimatorControllerParameterType type)
		{
			if (!m_Types.ContainsKey(name)) m_Types[name] = type;
			m_Values[name] = value;
		}
		/// <summary>
		/// Unlike Unity, which warns and ignores a parameter the controller lacks, setting an
		/// unknown trigger, bool or float here adds it; each trigger set is also recorded in
		/// Triggered.
		/// </summary>
		public void SetTrigger(string name) { Set(name, true, AnimatorControllerParameterType.Trigger); m_Triggered.Add(name); }
		public void SetTrigger(int id) => SetTrigger(Name(id));
		public void ResetTrigger(string name) { if (m_Types.ContainsKey(name)) m_Values[name] = false; }
		public void ResetTrigger(int id) => ResetTrigger(Name(id));
		public void SetBool(string name, bool value) => Set(name, value, AnimatorControllerParameterType.Bool);
		public void SetBool(int id, bool value) => SetBool(Name(id), value);
		public void SetFloat(string name, float value) => Set(name, value, AnimatorControllerParameterType.Float);
		public float GetFloat(string name) => m_Values.TryGetValue(name, out var v) && v is float f ? f : 0f;

		public void Play(string stateName)
		{
			var s = m_States.Find(x => x.name == stateName);
			// Unity warns and stays put when Play names no state; here a bare state of that name
			// becomes current, with no behaviours or transitions.
			if (s == null) { m_Current = new State { name = stateName }; m_StateTime = 0f; return; }
			Enter(s);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(m_Current, m_StateTime);
		/// <summary>
		/// Transitions here are instant, so there is never a next state; Unity fills this while a
		/// transition blends.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
			m_Current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { name = m_Current.name } } };

		static AnimatorStateInfo Info(State s, float time) => s == null ? default :
			new AnimatorStateInfo { m_Name = s.name, length = s.length, normalizedTime = s.length > 0 ? time / s.length : 1f };

		void Enter(State s)
		{
			m_Current = s;
			m_StateTime = 0f;
			foreach (var b in s.behaviours) Engine.Try(() => b.OnStateEnter(this, Info(s, 0f), 0));
		}

		// Takes a transition whose trigger or bool is set, from the current state or from any state ("Any").
		void Transit()
		{
			if (m_States.Count == 0 || !gameObject.activeInHierarchy) return;
			if (m_Current == null) Enter(m_States[0]);
			foreach (var from in new[] { m_Current, m_States.Find(s => s.name == "Any") })
			{
				if (from == null) continue;
				foreach (var t in from.transitions)
				{
					if (!(m_Values.TryGetValue(t.Key, out var v) && v is bool on && on)) continue;
					if (m_Types[t.Key] == AnimatorControllerParameterType.Trigger) m_Values[t.Key] = false;
					var next = m_States.Find(s => s.name == t.Value);
					if (next != null && next != m_Current) { Enter(next); return; }
				}
			}
		}

		internal override void EngineTick(float dt)
		{
			if (m_States.Count > 0 && m_Current == null) Enter(m_States[0]);
			Transit();
			if (m_Current != null)
			{
				m_StateTime += dt;
				var info = Info(m_Current, m_StateTime);
				foreach (var b in m_Current.behaviours.ToArray()) Engine.Try(() => b.OnStateUpdate(this, info, 0));
				if (m_Current.exitTo != null && m_StateTime >= m_Current.length)
				{
					var next = m_States.Find(s => s.name == m_Current.exitTo);
					if (next != null) Enter(next);
				}
				else if (m_Current.loop && m_StateTime >= m_Current.length) m_StateTime -= m_Current.length;
			}
			foreach (var mb in gameObject.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Engine.Message(mb, "OnAnimatorMove");
		}
	}
}
