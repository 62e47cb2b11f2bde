// Stand-in for UnityEngine.SceneManagement and AsyncOperation: scenes by name and build index, single and additive
// loads (completed by the next frame), unloads and the active scene.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		bool m_Done;
		public bool isDone => m_Done;
		public float progress => m_Progress;
		public bool allowSceneActivation { get; set; } = true;
		internal void Complete()
		{
			m_Done = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly Engine.SceneData m_Data;
		internal Scene(Engine.SceneData data) { m_Data = data; }
		public string name => m_Data?.name;
		public int buildIndex => m_Data?.buildIndex ?? -1;
		public bool isLoaded => m_Data != null && m_Data.isLoaded;
		public GameObject[] GetRootGameObjects() => m_Data == null ? new GameObject[0] : Engine.Roots(m_Data, true).ToArray();
		public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
		public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
		public override bool Equals(object o) => o is Scene s && s == this;
		public override int GetHashCode() => m_Data?.GetHashCode() ?? 0;
	}

	internal sealed class PendingLoad
	{
		public int buildIndex;
		public LoadSceneMode mode;
		public Engine.SceneData unload;
		public AsyncOperation operation = new AsyncOperation();
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		internal static void RaiseActiveChanged(Engine.SceneData from, Engine.SceneData to) => activeSceneChanged?.Invoke(new Scene(from), new Scene(to));

		public static int sceneCountInBuildSettings => Engine.SceneCountInBuild;
		public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
		public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(Engine.FindScene(buildIndex));
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			var previous = Engine.ActiveScene;
			Engine.ActiveScene = scene.m_Data;
			if (previous != scene.m_Data) RaiseActiveChanged(previous, scene.m_Data);
			return true;
		}

		static int Index(string name)
		{
			int i = Engine.BuildIndexOf(name);
			// Throws here; for a scene missing from the build settings Unity logs an error and
			// loads nothing.
			if (i < 0) throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
			return i;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(Index(sceneName), mode);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneBuildIndex, mode);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(Index(sceneName), mode);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneBuildIndex, mode);

		static AsyncOperation Queue(int index, LoadSceneMode mode)
		{
			// Throws here, where Unity logs an error for an invalid build index.
			if (Engine.BuildSceneName(index) == null) throw new ArgumentException("No scene with build index " + index);
			var load = new PendingLoad { buildIndex = index, mode = mode };
			Engine.PendingLoads.Add(load);
			return load.operation;
		}

		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Unload(Engine.FindScene(sceneBuildIndex));
		static AsyncOperation Unload(Engine.SceneData data)
		{
			if (data == null || !data.isLoaded) return null;
			var load = new PendingLoad { unload = data };
			Engine.PendingLoads.Add(load);
			return load.operation;
		}
	}
}
