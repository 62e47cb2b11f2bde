// Each test starts a fresh player with the host's scenes and its own data folder, one test at a time: the engine is
// reset, and every static field of the game and the stand-ins goes back to the value it had before the first test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Statics holds a snapshot taken once per process, so every test after the first starts from
	/// the values seen when the first test began.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		/// <summary>
		/// The "N" format gives a GUID without dashes, so each test instance writes to a folder no
		/// other test shares.
		/// </summary>
		readonly string m_DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected readonly List<string> Log = new List<string>();

		protected GameTest()
		{
			// Environment variables are process-wide, so the config and no-fill settings are
			// cleared here or a previous test's values would still apply.
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_DataDir);
			Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", null);
			Environment.SetEnvironmentVariable("ADCOLONY_NO_FILL", null);
			Fresh();
		}

		void Fresh()
		{
			Engine.Reset();
			Statics.Restore();
			// Subscribed only after Restore has set the static fields back, so that restore cannot
			// drop this test's handler.
			Debug.Logged += (type, text) => Log.Add(text);
			Example.Scenes.Register();
		}

		// Quits and starts the player again on the same data folder (or on another: a second device).
		protected void Restart(string scene, string dataDir = null)
		{
			Engine.Quit();
			// Without a dataDir the same folder stays in use, so what the first run saved is read
			// again.
			if (dataDir != null) Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			Fresh();
			Engine.Start(scene);
		}

		// A streaming assets folder of this test's own, holding the given configs.
		protected string Configs(params (string name, string json)[] configs)
		{
			var dir = Path.Combine(m_DataDir, "StreamingAssets");
			Directory.CreateDirectory(dir);
			// Each config becomes "<name>.json"; a repeated name overwrites the earlier file.
			foreach (var (name, json) in configs) File.WriteAllText(Path.Combine(dir, name + ".json"), json);
			// Set only after the files are written, so nothing reads a half-filled folder.
			Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", dir);
			return dir;
		}

		protected static GameObject Find(string path) => Example.Host.Find(path);
		protected static void Run(string command) => Example.Host.Execute(command);

		public void Dispose()
		{
			Engine.Quit();
			// The delete is recursive and also removes the StreamingAssets folder made by Configs.
			if (Directory.Exists(m_DataDir)) Directory.Delete(m_DataDir, true);
		}

		static class Statics
		{
			/// <summary>
			/// This initializer runs on first use of Statics, which is the first Restore, after the
			/// first Engine.Reset.
			/// </summary>
			static readonly List<(object owner, FieldInfo field, object value, object[] items)> s_Initial = Snapshot();

			static List<(object, FieldInfo, object, object[])> Snapshot()
			{
				var fields = new List<(object, FieldInfo, object, object[])>();
				foreach (var assembly in new[] { typeof(LocalBackend).Assembly, typeof(Engine).Assembly })
					foreach (var type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
					{
						// The static constructor is run first, so each field is read with its
						// initialized value rather than a default.
						RuntimeHelpers.RunClassConstructor(type.TypeHandle);
						foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							// Constants have no storage and cannot be set back.
							if (f.IsLiteral) continue;
							var value = f.GetValue(null);
							// Contents are copied because the same collection instance is refilled
							// on restore; arrays count as IList here.
							var items = value is IDictionary d ? Entries(d) : value is IList l ? l.Cast<object>().ToArray() : null;
							fields.Add((null, f, value, items));
							// the state of a singleton held in a readonly field
							if (f.IsInitOnly && value != null && items == null && !value.GetType().IsValueType && value.GetType().Assembly == assembly)
								foreach (var inner in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
									if (!inner.IsInitOnly) fields.Add((value, inner, inner.GetValue(value), null));
						}
					}
				return fields;
			}

			static object[] Entries(IDictionary d)
			{
				var entries = new List<object>();
				for (var e = d.GetEnumerator(); e.MoveNext();) entries.Add(e.Entry);
				return entries.ToArray();
			}

			// Collections are emptied and refilled in place; other values are set back where the field allows it.
			public static void Restore()
			{
				foreach (var (owner, field, value, items) in s_Initial)
				{
					if (items != null)
					{
						// An array cannot be cleared or grown, so its elements are copied back in
						// place instead.
						if (value is IDictionary d) { d.Clear(); foreach (DictionaryEntry e in items) d[e.Key] = e.Value; }
						else if (value is Array a) Array.Copy(items, a, items.Length);
						else { var l = (IList)value; l.Clear(); foreach (var i in items) l.Add(i); }
					}
					// Readonly fields keep their instance; only their contents or inner fields are
					// restored above.
					if (!field.IsInitOnly) field.SetValue(owner, value);
				}
			}
		}
	}
}
