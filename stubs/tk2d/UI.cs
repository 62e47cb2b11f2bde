// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUIManager, tk2dUIBaseItemControl, tk2dUIMask, tk2dUIProgressBar): the host presses and releases items; they raise their events and scene-wired messages.
using System;
using System.Collections.Generic;
using UnityEngine;

// Where the pointer is while an item is touched.
public struct tk2dUITouch
{
	public Vector2 position;
	public tk2dUITouch(Vector2 position) { this.position = position; }
}

// A tappable item. The host calls Press() when the pointer goes down on it and Release(click) when it comes up.
public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnRelease;
	public event Action OnClick;
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnReleaseUIItem;

	// Messages sent by name to sendMessageTarget, as wired in the scene (down, release, click).
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnReleaseMethodName = "";
	public string SendMessageOnClickMethodName = "";

	// A press on a child item presses this one too.
	public bool registerPressFromChildren;

	bool m_Pressed;
	readonly List<tk2dUIItem> m_PressedParents = new List<tk2dUIItem>();

	public tk2dUITouch Touch => new tk2dUITouch(Input.mousePosition);

	public void Press()
	{
		if (m_Pressed || !isActiveAndEnabled) return;
		m_Pressed = true;
		Engine.Try(() => OnDown?.Invoke());
		Engine.Try(() => OnDownUIItem?.Invoke(this));
		Send(SendMessageOnDownMethodName);

		m_PressedParents.Clear();
		for (var t = transform.parent; t != null; t = t.parent)
		{
			var parent = t.GetComponent<tk2dUIItem>();
			if (parent == null || !parent.registerPressFromChildren || parent.m_Pressed) continue;
			parent.Press();
			if (parent.m_Pressed) m_PressedParents.Add(parent);
		}
	}

	public void Release(bool click)
	{
		if (!m_Pressed) return;
		m_Pressed = false;
		Engine.Try(() => OnRelease?.Invoke());
		Engine.Try(() => OnReleaseUIItem?.Invoke(this));
		Send(SendMessageOnReleaseMethodName);
		if (click && isActiveAndEnabled)
		{
			Engine.Try(() => OnClick?.Invoke());
			Send(SendMessageOnClickMethodName);
		}

		var parents = m_PressedParents.ToArray();
		m_PressedParents.Clear();
		foreach (var parent in parents)
			if (parent != null) parent.Release(click);
	}

	void Send(string methodName)
	{
		if (string.IsNullOrEmpty(methodName) || sendMessageTarget == null) return;
		sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
	}
}

// Base of the controls built on a tk2dUIItem.
public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
}

// The scene's UI input manager: raises OnInputUpdate every frame the pointer is held.
public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager s_Instance;

	public event Action OnInputUpdate;

	// The manager in the loaded scenes, if there is one.
	public static tk2dUIManager Instance__NoCreate
	{
		get
		{
			if (s_Instance == null || !IsLive(s_Instance)) s_Instance = FindObjectOfType<tk2dUIManager>();
			return s_Instance;
		}
	}

	// The manager in the loaded scenes, made on a new object when there is none.
	public static tk2dUIManager Instance
	{
		get
		{
			if (Instance__NoCreate == null) s_Instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return s_Instance;
		}
	}

	static bool IsLive(tk2dUIManager m)
	{
		foreach (var go in Engine.LiveObjects()) if (ReferenceEquals(go, m.gameObject)) return true;
		return false;
	}

	/// <summary>
	/// The argument is ignored and Camera.main is always returned, whereas tk2d picks the UI camera
	/// whose culling mask covers the object's layer.
	/// </summary>
	public Camera GetUICameraForControl(GameObject go) => Camera.main;

	void Update()
	{
		if (Input.GetMouseButton(0)) OnInputUpdate?.Invoke();
	}
}

// A mask that hides what lies behind it; only its anchor is kept.
public class tk2dUIMask : MonoBehaviour
{
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
}

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float m_Value;

	// Progress from 0 to 1.
	public float Value
	{
		get => m_Value;
		set => m_Value = Mathf.Clamp01(value);
	}
}
