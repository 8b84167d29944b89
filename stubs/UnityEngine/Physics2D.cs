// Stands in for Unity's 2D physics: moving circles against still circles and boxes, pushed out, reflected, with OnCollisionEnter2D on both sides.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public bool isKinematic { get; set; }
		public float gravityScale { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public bool isTrigger { get; set; }
		internal Vector2 Center
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
			}
		}
		internal virtual Vector2 WorldSize { get { return Vector2.zero; } }
		public Bounds bounds { get { return new Bounds(Center, WorldSize); } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		internal override Vector2 WorldSize { get { return new Vector2(2 * WorldRadius, 2 * WorldRadius); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
		internal override Vector2 WorldSize { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)); } }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
	}

	public class Collision2D
	{
		internal Collision2D(GameObject other, ContactPoint2D contact) { gameObject = other; contacts = new[] { contact }; }
		public GameObject gameObject { get; }
		public ContactPoint2D[] contacts { get; }
	}

	internal static class Physics2D
	{
		internal static void Step(float dt)
		{
			// Kinematic bodies are left out here and never move, whereas a kinematic Rigidbody2D
			// in Unity still moves by its velocity; moving bodies also never collide with each
			// other here.
			List<Rigidbody2D> bodies = Engine.FindAll(typeof(Rigidbody2D), false).Cast<Rigidbody2D>().Where(b => !b.isKinematic).ToList();
			List<Collider2D> still = Engine.FindAll(typeof(Collider2D), false).Cast<Collider2D>()
				.Where(c => c.enabled && !c.isTrigger && !bodies.Any(b => b.gameObject == c.gameObject)).ToList();
			foreach (Rigidbody2D body in bodies)
			{
				if (!body) continue;
				if (body.gravityScale != 0) body.velocity += new Vector2(0f, -9.81f * body.gravityScale * dt);
				body.transform.position += (Vector3)(body.velocity * dt);
				CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
				if (circle == null || !circle.enabled) continue;
				foreach (Collider2D other in still)
				{
					if (!body || !other || !other.isActiveAndEnabled || !Touching(circle, other, out Vector2 normal, out float depth, out Vector2 point)) continue;
					body.transform.position += (Vector3)(normal * depth);
					float along = Vector2.Dot(body.velocity, normal);
					// The bounce is fully elastic, whereas Unity's default physics material has no
					// bounciness.
					if (along < 0) body.velocity -= 2 * along * normal;
					var contact = new ContactPoint2D { point = point };
					// The message is sent on every step with an overlap, such as each step a
					// circle rests on a box under gravity, whereas Unity sends it once when
					// contact begins.
					Notify(body.gameObject, new Collision2D(other.gameObject, contact));
					Notify(other.gameObject, new Collision2D(body.gameObject, contact));
				}
			}
		}

		static void Notify(GameObject go, Collision2D collision)
		{
			if (!go) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && mb) Engine.Send(mb, "OnCollisionEnter2D", collision);
		}

		static bool Touching(CircleCollider2D circle, Collider2D other, out Vector2 normal, out float depth, out Vector2 point)
		{
			Vector2 c = circle.Center;
			float r = circle.WorldRadius;
			normal = Vector2.up; depth = 0; point = c;
			if (other is CircleCollider2D round)
			{
				Vector2 d = c - round.Center;
				float dist = d.magnitude, reach = r + round.WorldRadius;
				if (dist >= reach) return false;
				if (dist > 0) normal = d / dist;
				depth = reach - dist;
				point = round.Center + normal * round.WorldRadius;
				return true;
			}
			if (!(other is BoxCollider2D box)) return false;
			Vector2 half = box.WorldSize / 2, min = box.Center - half, max = box.Center + half;
			var closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
			if (closest != c)
			{
				Vector2 d = c - closest;
				float dist = d.magnitude;
				if (dist >= r) return false;
				normal = d / dist;
				depth = r - dist;
				point = closest;
				return true;
			}
			float left = c.x - min.x, right = max.x - c.x, down = c.y - min.y, up = max.y - c.y;
			float least = Mathf.Min(Mathf.Min(left, right), Mathf.Min(down, up));
			if (least == left) { normal = Vector2.left; point = new Vector2(min.x, c.y); }
			else if (least == right) { normal = Vector2.right; point = new Vector2(max.x, c.y); }
			else if (least == down) { normal = Vector2.down; point = new Vector2(c.x, min.y); }
			else { normal = Vector2.up; point = new Vector2(c.x, max.y); }
			depth = least + r;
			return true;
		}
	}
}
