// Stand-in for the Unity engine's script attributes (UnityEngine and UnityEngine.Serialization).
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }

	public sealed class HideInInspector : Attribute { }

	/// <summary>
	/// The tooltip text is dropped here, while Unity's TooltipAttribute keeps it in its tooltip
	/// field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	// The components added with this one when it is added to an object.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
}

namespace UnityEngine.Serialization
{
	// The namespace a script's using names; no field carries the attribute.
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine
{
	// The social platform (Game Center, Google Play Games): no player is signed in here, so no report is accepted;
	// each report is printed.
	public static class Social
	{
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: progress " + progress + " on " + achievementID + " refused, no player is signed in");
			callback?.Invoke(false);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	// The namespace a script's using names; nothing is signed in here.
	public interface ILocalUser { }
}
