/*
 * When the component is disabled, invokes the one inspector-configured UnityEvent chosen by Index;
 * an index out of range, negative included, invokes nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnDisableAction : MonoBehaviour {
	[System.Serializable]
	public class DisableEvent : UnityEngine.Events.UnityEvent {}
	
	[SerializeField]
	private int Index;
	[SerializeField]
	List<DisableEvent> m_OnDisable = new List<DisableEvent>();

	public void SetIndex(int i)
	{
		this.Index = i;
	}

	void OnDisable () {
		if (Index >= 0 && Index < m_OnDisable.Count)
			m_OnDisable[Index].Invoke();
		return;
	}
}
