// Stand-in for UnityEngine.Events: UnityAction and UnityEvent, with runtime listeners and the persistent calls a scene wires.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public class UnityEvent
	{
		[Serializable]
		internal class PersistentCall
		{
			public Object target;
			public string methodName;
			public object argument;
		}

		[SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		UnityAction m_Calls;

		// A call the scene file holds: a method by name on an object, with no argument or the given one.
		public void AddPersistentCall(Object target, string methodName, object argument = null) =>
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

		public void AddListener(UnityAction call) => m_Calls += call;
		public void RemoveListener(UnityAction call) => m_Calls -= call;
		public void Invoke()
		{
			foreach (var call in m_PersistentCalls.ToArray())
			{
				if (call.target == null) continue;
				var args = call.argument != null ? new[] { call.argument } : new object[0];
				var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
					.FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == args.Length);
				if (method == null) { Debug.LogError($"Missing method {call.methodName} on {call.target}"); continue; }
				Engine.Try(() => method.Invoke(call.target, args.Length == 0 ? null : args));
			}
			m_Calls?.Invoke();
		}
	}
}
