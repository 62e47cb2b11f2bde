// Stand-in for Unity's 2D physics components. No physics engine runs: bodies and joints keep what is set (but a spring
// on a free body settles it on its anchor at once), colliders report bounds from their shape, and the host delivers the
// collisions (`collide`) with a Collision2D, and the triggers a dragged object meets.
using System.Linq;

namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		protected virtual Vector3 LocalSize => Vector3.one;
		public Bounds bounds => new Bounds(transform.position, Vector3.Scale(LocalSize, transform.lossyScale));
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		protected override Vector3 LocalSize => new Vector3(radius * 2, radius * 2, 0);
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		protected override Vector3 LocalSize => size;
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		protected override Vector3 LocalSize => new Vector3(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y), 0);
	}

	public sealed class SpringJoint2D : Behaviour
	{
		public float frequency { get; set; }
		// The world point the spring pulls its body back to.
		public Vector2 connectedAnchor { get; set; }

		internal override void EngineTick(float dt)
		{
			var body = GetComponent<Rigidbody2D>();
			if (body != null && !body.isKinematic) transform.position = new Vector3(connectedAnchor.x, connectedAnchor.y, transform.position.z);
		}
	}

	public sealed class BoxCollider : Behaviour { }

	public class Collision2D
	{
		public Vector2 relativeVelocity { get; set; }
	}
}
