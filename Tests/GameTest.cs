// Each test starts a fresh player with the host's scenes and its own data folder, one test at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public abstract class GameTest : IDisposable
	{
		readonly string m_DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_DataDir);
			Engine.Reset();
			Example.Scenes.Register();
		}

		protected static GameObject Find(string path) => Example.Host.Find(path);
		protected static void Run(string command) => Example.Host.Execute(command);

		public void Dispose()
		{
			Engine.Quit();
			if (Directory.Exists(m_DataDir)) Directory.Delete(m_DataDir, true);
		}
	}
}
