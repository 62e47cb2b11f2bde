// Stand-in for the Unity player's services: Time (simulated), Debug (standard output), Input (the host's pointer),
// PlayerPrefs (saved to a file in GAME_DATA_DIR), Application, Screen, SystemInfo and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Always equal to deltaTime here; Unity's smoothDeltaTime is a smoothed average of recent
		/// frame times.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		/// <summary>
		/// unscaledTime and realtimeSinceStartup advance only by the simulated step, not by
		/// wall-clock time as in Unity.
		/// </summary>
		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			time += deltaTime;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}

	/// <summary>
	/// Assert is absent, so Warning, Log and Exception are numbered 1, 2 and 3 here, against 2, 3
	/// and 4 in Unity.
	/// </summary>
	public enum LogType { Error, Warning, Log, Exception }

	public static class Debug
	{
		// Every line logged, for the tests to read.
		public static event Action<LogType, string> Logged;

		static void Write(LogType type, object message)
		{
			var text = message?.ToString() ?? "Null";
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Logged?.Invoke(type, text);
		}
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
		public static void LogException(Exception e) => Write(LogType.Exception, e);
	}

	public static class Input
	{
		static Vector3 s_Position;
		static int s_UpFrame = -1;
		static bool s_Held;

		public static Vector3 mousePosition => s_Position;
		/// <summary>
		/// Only button 0 is tracked, so any other button reads as not held; Unity also reports the
		/// right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && s_Held;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_UpFrame == Time.frameCount;

		// The host's pointer: moved to a screen point, pressed or released; a change is seen by the next frame.
		public static void Pointer(Vector3 screenPosition, bool held)
		{
			s_Position = screenPosition;
			if (!held && s_Held) s_UpFrame = Time.frameCount + 1;
			s_Held = held;
		}

		internal static void Reset()
		{
			s_Position = Vector3.zero;
			s_UpFrame = -1;
			s_Held = false;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Prefs;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (s_Prefs == null)
					s_Prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return s_Prefs;
			}
		}
		static void Set(string key, object value) => Prefs[key] = JsonSerializer.SerializeToElement(value);

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
		}

		// Every key with its value, for the host's `prefs`.
		public static IEnumerable<KeyValuePair<string, string>> All() => Prefs.OrderBy(p => p.Key).Select(p => new KeyValuePair<string, string>(p.Key, p.Value.ToString()));
		internal static void Reload() => s_Prefs = null;
	}

	public enum RuntimePlatform { LinuxPlayer = 13 }

	public static class Application
	{
		public static string persistentDataPath =>
			Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string dir && dir != "" ? Path.GetFullPath(dir)
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
		public static string streamingAssetsPath =>
			Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS") is string dir && dir != "" ? Path.GetFullPath(dir)
			: Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>
		/// Fixed at "1.0" here, and platform at the Linux player, whatever the project's settings
		/// say.
		/// </summary>
		public static string version => "1.0";
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
		public static bool isLoadingLevel => Engine.PendingLoads.Count > 0;
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
		public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);

		/// <summary>
		/// Only logs the address; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280x720 here; Unity reports the current window size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		internal static void Reset()
		{
			sleepTimeout = SleepTimeout.SystemSetting;
			orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Environment.MachineName.ToLowerInvariant() + "-device";
	}

	public static class Resources
	{
		public static Object Load(string path, Type type) => As(Engine.Resource(path), type);
		public static T Load<T>(string path) where T : Object => (T)As(Engine.Resource(path), typeof(T));
		static Object As(Object o, Type type) =>
			o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : type.IsInstanceOfType(o) ? o : null;
	}

	public static class LayerMask
	{
		static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) => Array.IndexOf(s_Layers, layerName);
	}
}
