// The engine stand-in's own core, in place of the Unity player: scene registry and loading, object lifecycle
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy and the other messages), the frame loop,
// coroutines, Invoke and destruction. The host and the tests drive it through Start, Frame, Wait and Quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances time by exactly this amount, unlike Unity, whose frame time varies
		/// with real time.
		/// </summary>
		public const float FrameTime = 0.02f;

		internal sealed class SceneData
		{
			public string name;
			public int buildIndex;
			public bool isLoaded;
			public readonly List<GameObject> roots = new List<GameObject>();
		}

		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time, repeat;
		}

		static readonly List<(string name, Action build)> s_BuildScenes = new List<(string, Action)>();
		static readonly List<SceneData> s_Scenes = new List<SceneData>();
		static SceneData s_DontDestroy, s_Active, s_Building;
		static int s_AssetDepth;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Component> s_Ticking = new List<Component>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<(Object obj, float time)> s_PendingDestroy = new List<(Object, float)>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> Invokes = new List<Invocation>();
		internal static readonly List<SceneManagement.PendingLoad> PendingLoads = new List<SceneManagement.PendingLoad>();
		static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();

		// ---- host side ----

		// Registers a scene's builder under its name; the build index is the order of registration.
		public static void RegisterScene(string name, Action build) => s_BuildScenes.Add((name, build));
		internal static int SceneCountInBuild => s_BuildScenes.Count;
		internal static string BuildSceneName(int index) => index >= 0 && index < s_BuildScenes.Count ? s_BuildScenes[index].name : null;
		internal static int BuildIndexOf(string name) => s_BuildScenes.FindIndex(s => s.name == name || s.name.EndsWith("/" + name));

		// Objects made inside build() are assets (prefabs): they get no messages and belong to no scene.
		public static T Asset<T>(Func<T> build)
		{
			s_AssetDepth++;
			try { return build(); }
			finally { s_AssetDepth--; }
		}

		// What Resources.Load finds at that path.
		public static void AddResource(string path, Object asset) => s_Resources[path] = asset;
		internal static Object Resource(string path) => s_Resources.TryGetValue(path, out var o) ? o : null;

		// Starts the player on its first scene (by name).
		public static void Start(string firstScene)
		{
			int index = BuildIndexOf(firstScene);
			if (index < 0) throw new ArgumentException("No scene named " + firstScene + " is registered");
			LoadNow(index, SceneManagement.LoadSceneMode.Single);
		}

		// Runs one frame of simulated time.
		public static void Frame()
		{
			Time.Advance(FrameTime);
			InFrame = true;
			try
			{
				CompleteLoads();
				RunStarts();
				// Nothing in this loop sends FixedUpdate, which Unity calls on its fixed timestep
				// before Update.
				foreach (var b in Behaviours()) if (b.m_Started) Message(b, "Update");
				RunInvokes();
				foreach (var co in Coroutines.ToArray()) if (!co.m_Done && !co.WaitsForEndOfFrame && co.Ready) co.Step();
				foreach (var c in s_Ticking.ToArray())
					if (!c.m_Destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Try(() => c.EngineTick(FrameTime));
				foreach (var b in Behaviours()) if (b.m_Started) Message(b, "LateUpdate");
				foreach (var co in Coroutines.ToArray()) if (!co.m_Done && co.WaitsForEndOfFrame) co.Step();
				Coroutines.RemoveAll(co => co.m_Done);
				RunDestroys();
			}
			finally { InFrame = false; }
		}
		internal static bool InFrame { get; private set; }

		// Runs frames for that many seconds of simulated time.
		public static void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Pause(bool paused)
		{
			foreach (var b in Behaviours(false)) Message(b, "OnApplicationPause", paused);
			foreach (var b in Behaviours(false)) Message(b, "OnApplicationFocus", !paused);
		}

		// Quits the way the player quits: OnApplicationQuit, every object torn down, PlayerPrefs saved.
		public static void Quit()
		{
			foreach (var b in Behaviours(false)) Message(b, "OnApplicationQuit");
			foreach (var go in s_Objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
			PlayerPrefs.Save();
		}

		// Forgets every scene, object and registration (a fresh player, for tests).
		public static void Reset()
		{
			foreach (var go in s_Objects)
			{
				foreach (var c in go.m_Components) c.m_Destroyed = true;
				go.m_Destroyed = true;
			}
			s_BuildScenes.Clear(); s_Scenes.Clear(); s_Objects.Clear(); s_Ticking.Clear(); s_PendingStart.Clear();
			s_PendingDestroy.Clear(); Coroutines.Clear(); Invokes.Clear(); PendingLoads.Clear(); s_Resources.Clear(); ExecutionOrder.Clear();
			s_DontDestroy = s_Active = s_Building = null;
			s_AssetDepth = 0;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.Reload();
		}

		// ---- objects and scenes ----

		internal static IEnumerable<GameObject> LiveObjects() => s_Objects.Where(o => !o.m_Destroyed && o.m_Scene != null && o.m_Scene.isLoaded).ToArray();
		internal static IEnumerable<SceneData> LoadedScenes => s_Scenes.Where(s => s.isLoaded && s != s_DontDestroy);
		// Every loaded scene, the DontDestroyOnLoad objects' scene last, for the host.
		public static SceneManagement.Scene[] AllScenes() => s_Scenes.Where(s => s.isLoaded).OrderBy(s => s == s_DontDestroy).Select(s => new SceneManagement.Scene(s)).ToArray();
		internal static SceneData ActiveScene { get => s_Active; set { s_Active = value; } }

		// The scene a new object goes to: none while building assets, the scene being built, else the active scene.
		internal static SceneData SceneForNewObject()
		{
			if (s_AssetDepth > 0) return null;
			if (s_Building != null) return s_Building;
			if (s_Active == null) s_Active = NewScene("Untitled", -1);
			return s_Active;
		}

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
			Roots(go.m_Scene, true)?.Add(go);
		}

		internal static List<GameObject> Roots(SceneData scene, bool prune)
		{
			if (scene == null) return null;
			if (prune) scene.roots.RemoveAll(r => r.m_Destroyed || r.transform.parent != null);
			return scene.roots;
		}

		internal static void MoveToScene(GameObject go, SceneData scene)
		{
			foreach (var t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.m_Scene = scene;
			Roots(scene, true);
		}

		static bool Live(GameObject go) => go.m_Scene != null && go.m_Scene != s_Building;

		internal static void ComponentAdded(Component c)
		{
			var go = c.gameObject;
			if (go.m_Scene == null) return;
			if (c is Animator || c is AudioSource || c is SpringJoint2D) s_Ticking.Add(c);
			if (!Live(go) || !go.activeInHierarchy) return;
			Wake(c);
		}

		static void Wake(Component c)
		{
			if (c is MonoBehaviour mb && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Message(mb, "Awake");
				if (!mb.m_Started) s_PendingStart.Add(mb);
			}
			if (c is Behaviour b && b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
			{
				b.m_EnableCalled = true;
				Message(b, "OnEnable");
			}
		}

		// The scripts' execution order (Project Settings), which the host sets: scripts of a negative order get Awake
		// and OnEnable before the others, those of a positive order after them; the rest keep the hierarchy's order.
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
		static int Order(Component c) => ExecutionOrder.TryGetValue(c.GetType(), out var order) ? order : 0;

		// Awake and OnEnable, parents before children, for objects that became active in their hierarchy.
		internal static void Activated(GameObject go) => Activated(new[] { go });
		static void Activated(GameObject[] roots)
		{
			var ordered = roots.Where(r => r.m_ActiveSelf && Live(r)).SelectMany(r => r.GetComponentsInChildren<Component>()).Where(c => Order(c) != 0).OrderBy(Order).ToArray();
			foreach (var c in ordered) if (Order(c) < 0 && !c.m_Destroyed && c.gameObject.activeInHierarchy) Wake(c);
			foreach (var go in roots) if (go.m_ActiveSelf) WakeHierarchy(go);
			foreach (var c in ordered) if (Order(c) > 0 && !c.m_Destroyed && c.gameObject.activeInHierarchy) Wake(c);
		}
		static void WakeHierarchy(GameObject go)
		{
			if (!Live(go)) return;
			foreach (var c in go.m_Components.ToArray()) if (!c.m_Destroyed && Order(c) <= 0) Wake(c);
			foreach (var child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf) WakeHierarchy(child.gameObject);
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray()) Disable(c);
			foreach (var child in go.transform.m_Children.ToArray()) Deactivated(child.gameObject);
		}

		static void Disable(Component c)
		{
			if (c is MonoBehaviour mb) StopCoroutines(co => co.m_Owner == mb);
			if (c is Behaviour b && b.m_EnableCalled)
			{
				b.m_EnableCalled = false;
				Message(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!Live(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (b.m_Enabled) Wake(b);
			else if (b.m_EnableCalled) { b.m_EnableCalled = false; Message(b, "OnDisable"); }
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			var go = target is Component c ? c.gameObject : target as GameObject;
			if (go == null || go.m_Scene == null) return;
			go = go.transform.root.gameObject;
			if (s_DontDestroy == null) s_DontDestroy = NewScene("DontDestroyOnLoad", -1);
			go.m_Scene.roots.Remove(go);
			MoveToScene(go, s_DontDestroy);
			s_DontDestroy.roots.Add(go);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			s_PendingDestroy.Add((obj, Time.time + t));
		}

		static void RunDestroys()
		{
			var due = s_PendingDestroy.Where(d => d.time <= Time.time + 1e-5f).ToArray();
			s_PendingDestroy.RemoveAll(d => d.time <= Time.time + 1e-5f);
			foreach (var d in due) DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.m_Components.ToArray()) Disable(c);
				foreach (var c in go.m_Components.ToArray()) DestroyComponent(c);
				go.m_Destroyed = true;
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				s_Objects.Remove(go);
				go.m_Scene?.roots.Remove(go);
			}
			else if (obj is Component comp)
			{
				// Destroying a Transform destroys its whole GameObject here; Unity refuses to
				// destroy a Transform and logs an error instead.
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DestroyComponent(comp);
				comp.gameObject.m_Components.Remove(comp);
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			Disable(c);
			if (c is MonoBehaviour mb && mb.m_Awoken) Message(mb, "OnDestroy");
			c.m_Destroyed = true;
			s_Ticking.Remove(c);
			s_PendingStart.Remove(c as MonoBehaviour);
			Invokes.RemoveAll(i => i.owner == c);
		}

		internal static void StopCoroutines(Predicate<Coroutine> which)
		{
			foreach (var co in Coroutines) if (which(co)) co.m_Done = true;
		}

		// ---- scene loading ----

		static SceneData NewScene(string name, int index)
		{
			var s = new SceneData { name = name, buildIndex = index, isLoaded = true };
			s_Scenes.Add(s);
			return s;
		}

		internal static SceneData FindScene(int buildIndex) => s_Scenes.LastOrDefault(s => s.isLoaded && s.buildIndex == buildIndex);
		internal static SceneData FindScene(string name) => s_Scenes.LastOrDefault(s => s.isLoaded && s.name == name);

		internal static SceneData LoadNow(int index, SceneManagement.LoadSceneMode mode)
		{
			var (name, build) = s_BuildScenes[index];
			if (mode == SceneManagement.LoadSceneMode.Single)
				foreach (var s in s_Scenes.Where(s => s.isLoaded && s != s_DontDestroy).ToArray()) UnloadNow(s);
			var scene = NewScene(name, index);
			var previous = s_Active;
			s_Building = scene;
			try { build(); }
			finally { s_Building = null; }
			if (mode == SceneManagement.LoadSceneMode.Single || s_Active == null) s_Active = scene;
			Activated(Roots(scene, true).ToArray());
			if (mode == SceneManagement.LoadSceneMode.Single)
				foreach (var b in Behaviours(false)) Message(b, "OnLevelWasLoaded", index);
			if (s_Active != previous) SceneManagement.SceneManager.RaiseActiveChanged(previous, s_Active);
			return scene;
		}

		internal static void UnloadNow(SceneData scene)
		{
			foreach (var root in Roots(scene, true).ToArray()) DestroyNow(root);
			scene.isLoaded = false;
			if (s_Active == scene) s_Active = s_Scenes.FirstOrDefault(s => s.isLoaded && s != s_DontDestroy);
		}

		static void CompleteLoads()
		{
			foreach (var load in PendingLoads.ToArray())
			{
				// A load held back from activation holds back the ones queued after it, as in Unity.
				if (!load.operation.allowSceneActivation) { load.operation.m_Progress = 0.9f; break; }
				PendingLoads.Remove(load);
				if (load.unload != null) UnloadNow(load.unload);
				else LoadNow(load.buildIndex, load.mode);
				load.operation.m_Progress = 1f;
				load.operation.Complete();
			}
		}

		// ---- messages ----

		static IEnumerable<MonoBehaviour> Behaviours(bool enabledOnly = true)
		{
			// Objects come in the order they were registered and components in their order on the
			// object; ExecutionOrder is not applied here, so Update, LateUpdate and the other
			// broadcasts ignore it, unlike Unity, whose script execution order governs Update too.
			foreach (var go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !Live(go) || !go.activeInHierarchy) continue;
				foreach (var c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_Destroyed && (!enabledOnly || mb.m_Enabled)) yield return mb;
			}
		}

		static void RunStarts()
		{
			while (true)
			{
				var ready = s_PendingStart.Where(b => !b.m_Destroyed && b.isActiveAndEnabled).ToArray();
				if (ready.Length == 0) return;
				foreach (var b in ready)
				{
					s_PendingStart.Remove(b);
					if (b.m_Started) continue;
					b.m_Started = true;
					Message(b, "Start");
				}
			}
		}

		static void RunInvokes()
		{
			foreach (var inv in Invokes.ToArray())
			{
				if (inv.time > Time.time + 1e-5f || !Invokes.Contains(inv)) continue;
				if (inv.repeat >= 0) inv.time += Math.Max(inv.repeat, FrameTime);
				else Invokes.Remove(inv);
				if (!inv.owner.m_Destroyed) Call(inv.owner, inv.method, null);
			}
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (s_Methods.TryGetValue((type, name, args), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return s_Methods[(type, name, args)] = m;
		}

		// Sends an engine message; a message returning IEnumerator runs as a coroutine.
		internal static bool Message(Component c, string name) => Send(c, FindMethod(c.GetType(), name, 0), null);
		internal static bool Message(Component c, string name, object arg)
		{
			var m = FindMethod(c.GetType(), name, 1);
			return m != null ? Send(c, m, new[] { arg }) : Send(c, FindMethod(c.GetType(), name, 0), null);
		}

		// SendMessage, Invoke and the host's `call`: a method by name, private ones too.
		internal static bool Call(Component c, string name, object arg)
		{
			var m = arg != null ? FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0) : FindMethod(c.GetType(), name, 0) ?? FindMethod(c.GetType(), name, 1);
			if (m == null) return false;
			var ps = m.GetParameters();
			return Send(c, m, ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) });
		}

		static bool Send(Component c, MethodInfo m, object[] args)
		{
			if (m == null) return false;
			Try(() =>
			{
				var result = m.Invoke(c, args);
				if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			});
			return true;
		}

		internal static void Try(Action a)
		{
			try { a(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
