// The host's command language (wait, click, hold, drag, call, collide, load, pause, resume, show, prefs), read one
// command a line, each echoed before it runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Example
{
	public static class Host
	{
		public static void Run(TextReader input)
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				var command = line.Split('#')[0].Trim();
				if (command.Length == 0) continue;
				Console.WriteLine("> " + command);
				try { Execute(command); }
				catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
			}
		}

		public static void Execute(string command)
		{
			var words = Split(command);
			string Arg(int i) => i < words.Count ? words[i] : throw new ArgumentException("missing argument " + i + " of " + words[0]);
			float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
			switch (words[0])
			{
				case "wait": Engine.Wait(Number(Arg(1))); break;
				case "sleep": Sleep(Number(Arg(1))); break;
				case "click": Click(Find(Arg(1))); break;
				case "hold": Hold(Find(Arg(1)), Number(Arg(2))); break;
				case "drag": Drag(Find(Arg(1)), new Vector3(Number(Arg(2)), Number(Arg(3)), 0)); break;
				case "call": Call(Find(Arg(1)), Arg(2), words.Skip(3).ToArray()); break;
				case "collide": Collide(Find(Arg(1)), Find(Arg(2)), Number(Arg(3))); break;
				case "load": SceneManager.LoadScene(Arg(1)); Engine.Frame(); break;
				case "pause": Engine.Pause(true); break;
				case "resume": Engine.Pause(false); break;
				case "show": Console.Write(Show(words.Count > 1 ? Find(words[1]) : null)); break;
				case "set": SetMember(Find(Arg(1)), Arg(2), Arg(3)); break;
				case "where": Console.WriteLine(Where(Find(Arg(1)))); break;
				case "rotate": Screen.orientation = (ScreenOrientation)Enum.Parse(typeof(ScreenOrientation), Arg(1)); break;
				case "prefs": foreach (var p in PlayerPrefs.All()) Console.WriteLine(p.Key + " = " + p.Value); break;
				case "stops": Find(Arg(1)).GetComponent<CallaZa.SlotBehavior>().Slot.SetNextSpinResult(words.Skip(2).Select(int.Parse).ToArray()); break;
				default: throw new ArgumentException("unknown command " + words[0]);
			}
		}

		// Frames at the real frame rate for that many real seconds, for answers that come in real time (the servers' stand-in).
		public static void Sleep(float seconds)
		{
			for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; System.Threading.Thread.Sleep((int)(Engine.FrameTime * 1000))) Engine.Frame();
		}

		// Words split on blanks; a word in double quotes may hold blanks.
		static List<string> Split(string command)
		{
			var words = new List<string>();
			var word = new StringBuilder();
			bool quoted = false;
			foreach (var ch in command + " ")
			{
				if (ch == '"') quoted = !quoted;
				else if (char.IsWhiteSpace(ch) && !quoted) { if (word.Length > 0) words.Add(word.ToString()); word.Clear(); }
				else word.Append(ch);
			}
			return words;
		}

		static IEnumerable<GameObject> Roots() => Engine.AllScenes().SelectMany(s => s.GetRootGameObjects());

		// The object at a hierarchy path (root/child/...), in any loaded scene; a child `Name[i]` is the i-th child of
		// that name (from 0).
		public static GameObject Find(string path)
		{
			var parts = path.Trim('/').Split('/');
			foreach (var root in Roots().Where(r => r.name == parts[0]))
			{
				var t = root.transform;
				foreach (var part in parts.Skip(1)) t = t == null ? null : Child(t, part);
				if (t != null) return t.gameObject;
			}
			throw new ArgumentException("no object at " + path);
		}

		static Transform Child(Transform parent, string name)
		{
			var indexed = System.Text.RegularExpressions.Regex.Match(name, @"^(.+)\[(\d+)\]$");
			if (!indexed.Success) return parent.Find(name);
			return parent.Cast<Transform>().Where(c => c.name == indexed.Groups[1].Value).ElementAtOrDefault(int.Parse(indexed.Groups[2].Value));
		}

		static Vector3 ScreenPoint(Vector3 world) => Camera.main != null ? Camera.main.WorldToScreenPoint(world) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

		// A tap: UI pointer down, tk2dUIItem press and OnMouseDown; a frame; then pointer up and click, release and OnMouseUp; a frame.
		public static void Click(GameObject target) => Hold(target, 0f);

		public static void Hold(GameObject target, float seconds)
		{
			if (!target.activeInHierarchy) { Console.WriteLine(target.name + " is not active"); return; }
			var data = new PointerEventData(EventSystem.current) { position = ScreenPoint(target.transform.position) };
			Input.Pointer(data.position, true);
			var item = target.GetComponent<tk2dUIItem>();
			foreach (var h in Handlers<IPointerDownHandler>(target)) h.OnPointerDown(data);
			item?.Press();
			target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			Engine.Wait(Math.Max(seconds, Engine.FrameTime));
			Input.Pointer(data.position, false);
			foreach (var h in Handlers<IPointerUpHandler>(target)) h.OnPointerUp(data);
			item?.Release(true);
			target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			if (target.activeInHierarchy) foreach (var h in Handlers<IPointerClickHandler>(target)) h.OnPointerClick(data);
			Engine.Frame();
		}

		// The event system's receiver: the nearest object, from the target up, with a handler of that kind.
		static IEnumerable<T> Handlers<T>(GameObject target)
		{
			for (var t = target.transform; t != null; t = t.parent)
			{
				var handlers = t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
				if (handlers.Length > 0) return handlers;
			}
			return new T[0];
		}

		// OnMouseDown (and a tk2dUIItem's press), OnMouseDrag along the way to the world point over a few frames (on the
		// screen of the camera in the target's scene), OnMouseUp (and the release) a frame later; after each frame, the
		// OnTriggerEnter2D/Exit2D of the physics engine where the dragged object's colliders come to overlap a trigger,
		// or leave it.
		public static void Drag(GameObject target, Vector3 to)
		{
			var camera = UnityEngine.Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.scene == target.scene);
			Vector3 ToScreen(Vector3 world) => camera != null ? camera.WorldToScreenPoint(world) : ScreenPoint(world);
			var from = target.transform.position;
			var item = target.GetComponent<tk2dUIItem>();
			var touching = Touching(target);
			Input.Pointer(ToScreen(from), true);
			item?.Press();
			target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			const int steps = 10;
			for (int i = 1; i <= steps; i++)
			{
				Engine.Frame();
				touching = Triggers(target, touching);
				Input.Pointer(ToScreen(Vector3.Lerp(from, to, (float)i / steps)), true);
				target.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			}
			Engine.Frame();
			Triggers(target, touching);
			Input.Pointer(ToScreen(to), false);
			item?.Release(false);
			target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			Engine.Frame();
		}

		// Pairs of a collider of the target and another it overlaps, either of them a trigger.
		static List<(Collider2D, Collider2D)> Touching(GameObject target)
		{
			bool On(Collider2D c) => c.enabled && c.gameObject.activeInHierarchy;
			bool Overlap(Bounds a, Bounds b) => a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
			var mine = target.GetComponentsInChildren<Collider2D>().Where(On).ToArray();
			return UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(o => On(o) && !mine.Contains(o))
				.SelectMany(o => mine.Where(m => (m.isTrigger || o.isTrigger) && Overlap(m.bounds, o.bounds)).Select(m => (m, o))).ToList();
		}

		static List<(Collider2D, Collider2D)> Triggers(GameObject target, List<(Collider2D, Collider2D)> before)
		{
			var now = Touching(target);
			foreach (var (m, o) in now.Except(before)) { m.SendMessage("OnTriggerEnter2D", o, SendMessageOptions.DontRequireReceiver); o.SendMessage("OnTriggerEnter2D", m, SendMessageOptions.DontRequireReceiver); }
			foreach (var (m, o) in before.Except(now)) { m.SendMessage("OnTriggerExit2D", o, SendMessageOptions.DontRequireReceiver); o.SendMessage("OnTriggerExit2D", m, SendMessageOptions.DontRequireReceiver); }
			return now;
		}

		// What the physics engine would send both objects when they meet at that relative speed.
		public static void Collide(GameObject a, GameObject b, float speed)
		{
			a.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(speed, 0) }, SendMessageOptions.DontRequireReceiver);
			b.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(-speed, 0) }, SendMessageOptions.DontRequireReceiver);
		}

		// A method of a component by name, as a UnityEvent, SendMessage or animation event of the scene would call it;
		// parameters left out take their default values.
		public static void Call(GameObject target, string componentMethod, string[] args)
		{
			int dot = componentMethod.LastIndexOf('.');
			var typeName = componentMethod.Substring(0, dot);
			var methodName = componentMethod.Substring(dot + 1);
			var component = FindComponent(target, typeName);
			var methods = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(m => m.Name == methodName && m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.IsOptional))
				.OrderBy(m => m.GetParameters().Length).ToArray();
			if (methods.Length == 0) throw new ArgumentException($"no {methodName} with {args.Length} arguments on {typeName}");
			// of the overloads, the first that the arguments convert to
			object[] Values(MethodInfo m) => m.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
			var method = methods.FirstOrDefault(m => { try { Values(m); return true; } catch (Exception) { return false; } }) ?? methods[0];
			var values = Values(method);
			var result = method.Invoke(component, values);
			if (result is System.Collections.IEnumerator routine && component is MonoBehaviour mb) mb.StartCoroutine(routine);
			else if (method.ReturnType != typeof(void)) Console.WriteLine(result);
		}

		static Component FindComponent(GameObject target, string typeName) =>
			target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName || c.GetType().FullName == typeName)
				?? throw new ArgumentException($"no {typeName} on {target.name}");

		// A field or property of a component set by name, as an animation curve of the scene would set it.
		public static void SetMember(GameObject target, string componentMember, string value)
		{
			int dot = componentMember.LastIndexOf('.');
			var component = FindComponent(target, componentMember.Substring(0, dot));
			var name = componentMember.Substring(dot + 1);
			var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = component.GetType(); t != null; t = t.BaseType)
				if ((t.GetField(name, flags)?.FieldType ?? t.GetProperty(name, flags)?.PropertyType) is Type type)
				{
					Build.Set(component, name, Convert(value, type));
					return;
				}
			throw new ArgumentException($"no {name} on {component.GetType().Name}");
		}

		static object Convert(string s, Type type)
		{
			if (type == typeof(string)) return s;
			if (type.IsEnum) return Enum.Parse(type, s);
			if (type == typeof(GameObject)) return Find(s);
			if (typeof(Component).IsAssignableFrom(type)) return Find(s).GetComponent(type);
			if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Build.Assets.TryGetValue(s, out var asset) ? asset : Resources.Load(s, type);
			return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
		}

		// An object's world position, rotation and scale, and what its RectTransform, renderer, sprite or text and particles hold.
		public static string Where(GameObject go)
		{
			var t = go.transform;
			var line = new StringBuilder($"{go.name} position={t.position} rotation={t.eulerAngles} scale={t.localScale}");
			if (t is RectTransform rect) line.Append($" size={rect.sizeDelta}");
			if (go.GetComponent<Renderer>() is Renderer r) line.Append($" bounds={r.bounds.size} sorting={r.sortingLayerName}/{r.sortingOrder}");
			if (go.GetComponent<tk2dBaseSprite>() is tk2dBaseSprite sprite) line.Append($" color={sprite.color}");
			if (go.GetComponent<tk2dTextMesh>() is tk2dTextMesh text) line.Append($" color={text.color}");
			if (go.GetComponent<TextMesh>() is TextMesh mesh) line.Append($" color={mesh.color}");
			if (go.GetComponent<ParticleSystem>() is ParticleSystem particles) line.Append($" particles={particles.startSize:F2}/{particles.startSpeed:F2} box={particles.shape.box}");
			return line.ToString();
		}

		// The hierarchy below an object (or every loaded scene): active flags, texts, animator parameters and triggers, sounds.
		public static string Show(GameObject target)
		{
			var text = new StringBuilder();
			if (target != null) Show(target, 0, text);
			else
				foreach (var scene in Engine.AllScenes())
				{
					text.AppendLine("scene " + scene.name + (scene == SceneManager.GetActiveScene() ? " (active)" : ""));
					foreach (var root in scene.GetRootGameObjects()) Show(root, 1, text);
				}
			return text.ToString();
		}

		static void Show(GameObject go, int depth, StringBuilder text)
		{
			if ((go.hideFlags & HideFlags.HideInHierarchy) != 0) return;
			var line = new StringBuilder(new string(' ', depth * 2) + go.name);
			if (!go.activeSelf) { text.AppendLine(line + " [inactive]"); return; }
			foreach (var c in go.GetComponents<Component>())
			{
				if (c.GetType().GetProperty("text", typeof(string)) is PropertyInfo p && p.CanRead)
					line.Append($" {c.GetType().Name}=\"{p.GetValue(c)}\"");
				if (c is Behaviour b && !b.enabled) line.Append($" {c.GetType().Name}[disabled]");
				if (c is Animator animator)
				{
					var triggers = animator.parameters.Where(p => p.type == AnimatorControllerParameterType.Trigger).Select(p => p.name).ToList();
					foreach (var v in animator.Values) if (!triggers.Contains(v.Key)) line.Append($" {v.Key}={v.Value}");
					if (animator.Triggered.Count > 0) line.Append(" triggers: " + string.Join(",", animator.Triggered));
					animator.Triggered.Clear();
				}
				if (c is AudioSource audio && audio.Started.Count > 0) line.Append(" sounds: " + string.Join(",", audio.Started));
			}
			text.AppendLine(line.ToString());
			foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, text);
		}
	}
}
