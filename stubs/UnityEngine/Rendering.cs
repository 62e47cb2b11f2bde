// Stand-in for the Unity renderers, camera and assets that feed them. Nothing is drawn: renderers keep what is set
// and report bounds from their object's position and scale; the camera maps an orthographic view onto the 1280x720 screen.
using System.Linq;

namespace UnityEngine
{
	// Art is not loaded here: a sprite is a blank placeholder with its name.
	public sealed class Sprite : Object { }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		// Size in local units; the host sets it where the art would give it.
		public Vector3 Size { get; set; } = new Vector3(1, 1, 0);
		/// <summary>
		/// Ignores rotation, unlike Unity, whose bounds enclose the rotated shape.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.Scale(Size, transform.lossyScale));
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class LineRenderer : Renderer
	{
		readonly Vector3[] m_Positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public enum ParticleSystemShapeType { Sphere = 0, Cone = 4, Box = 5 }

	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constantMax { get; set; }
		}
		public struct EmissionModule
		{
			internal ParticleSystem m_System;
			public MinMaxCurve rate { get => m_System.m_Rate; set => m_System.m_Rate = value; }
		}
		public struct ForceOverLifetimeModule
		{
			internal ParticleSystem m_System;
			public MinMaxCurve y { get => m_System.m_ForceY; set => m_System.m_ForceY = value; }
		}
		public struct ShapeModule
		{
			internal ParticleSystem m_System;
			public ParticleSystemShapeType shapeType { get => m_System.m_Shape; set => m_System.m_Shape = value; }
			public Vector3 box { get => m_System.m_Box; set => m_System.m_Box = value; }
		}

		MinMaxCurve m_Rate, m_ForceY;
		ParticleSystemShapeType m_Shape = ParticleSystemShapeType.Box;
		Vector3 m_Box = Vector3.one;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float playbackSpeed { get; set; } = 1f;
		public EmissionModule emission => new EmissionModule { m_System = this };
		public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule { m_System = this };
		public ShapeModule shape => new ShapeModule { m_System = this };
		/// <summary>
		/// Both do nothing here, where Unity starts and stops emission.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// Falls back to any enabled camera when none is tagged MainCamera; Unity then gives null.
		/// </summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera")
			?? Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
		public float orthographicSize { get; set; } = 5f;
		public float aspect => (float)Screen.width / Screen.height;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		/// <summary>
		/// Treats the camera as orthographic and unrotated, looking along +z; Unity honours its
		/// rotation and projection.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var p = transform.position;
			return new Vector3(((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth, ((w.y - p.y) / (2f * orthographicSize) + 0.5f) * pixelHeight, w.z - p.z);
		}
	}
}
