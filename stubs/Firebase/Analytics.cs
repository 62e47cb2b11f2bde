// Stand-in for Firebase Analytics: event parameters, and events written to the log instead of sent.
using System.Linq;

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string Name;
		internal readonly string Value;

		/// <summary>
		/// Firebase also accepts long and double values.
		/// </summary>
		public Parameter(string name, string value)
		{
			Name = name;
			Value = value;
		}
	}

	public static class FirebaseAnalytics
	{
		public const string EventAppOpen = "app_open";

		// Logs the event and its parameters; nothing leaves the machine.
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			var text = "Firebase event " + name;
			if (parameters != null && parameters.Length > 0)
				text += " {" + string.Join(", ", parameters.Where(p => p != null).Select(p => p.Name + "=" + p.Value)) + "}";
			UnityEngine.Debug.Log(text);
		}
	}
}
