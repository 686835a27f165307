// Stand-in for the game engine's 2D physics (UnityEngine): gravity and velocity on bodies, overlap of box and circle
// colliders (turned only by multiples of 90 degrees), and the Enter/Stay/Exit messages. There is no collision
// response: bodies pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;

		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;

		public bool isKinematic;

		public float gravityScale = 1f;
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		public Vector2 offset;

		/// <summary>The body on this object or its nearest ancestor.</summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		internal Vector2 center
		{
			get { return transform.TransformPoint(offset); }
		}

		/// <summary>Half width and half height in the world.</summary>
		internal virtual Vector2 extents
		{
			get { return new Vector2(0f, 0f); }
		}

		public bool OverlapPoint(Vector2 point)
		{
			return Physics2D.overlap(this, point, 0f);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override Vector2 extents
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float w = Math.Abs(size.x * scale.x) / 2f;
				float h = Math.Abs(size.y * scale.y) / 2f;
				float angle = transform.rotation.eulerAngles.z;
				bool quarterTurn = Math.Abs(Math.Round(angle / 90f) % 2) == 1;
				return quarterTurn ? new Vector2(h, w) : new Vector2(w, h);
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float worldRadius
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			}
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);

		private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			foreach (Collider2D c in Engine.colliders)
			{
				if (Engine.running(c) && c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && overlap(c, point, radius))
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>Does the collider overlap the circle at point (a radius of 0 is a point)?</summary>
		internal static bool overlap(Collider2D c, Vector2 point, float radius)
		{
			Vector2 d = point - c.center;
			if (c is CircleCollider2D circle)
			{
				return d.magnitude <= circle.worldRadius + radius;
			}
			Vector2 e = c.extents;
			Vector2 outside = new Vector2(Math.Max(Math.Abs(d.x) - e.x, 0f), Math.Max(Math.Abs(d.y) - e.y, 0f));
			return outside.magnitude <= radius;
		}

		private static bool overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D circle)
			{
				return overlap(b, a.center, circle.worldRadius);
			}
			if (b is CircleCollider2D other)
			{
				return overlap(a, b.center, other.worldRadius);
			}
			Vector2 d = a.center - b.center;
			return Math.Abs(d.x) <= a.extents.x + b.extents.x && Math.Abs(d.y) <= a.extents.y + b.extents.y;
		}

		internal static void forget()
		{
			touching.Clear();
			gravity = new Vector2(0f, -9.81f);
		}

		/// <summary>One fixed step: bodies fall and move, then overlapping pairs get their messages.</summary>
		internal static void step(float dt)
		{
			foreach (Rigidbody2D body in Engine.bodies.ToArray())
			{
				if (Engine.running(body) && !body.isKinematic)
				{
					body.velocity += gravity * body.gravityScale * dt;
					body.transform.position += (Vector3)(body.velocity * dt);
				}
			}
			List<Collider2D> active = Engine.colliders.FindAll(c => Engine.running(c) && c.enabled);
			// Each collider's body, found once a step rather than once for every pair.
			List<Rigidbody2D> activeBodies = active.ConvertAll(c => c.attachedRigidbody);
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < active.Count; i++)
			{
				for (int j = i + 1; j < active.Count; j++)
				{
					Collider2D a = active[i];
					Collider2D b = active[j];
					Rigidbody2D bodyA = activeBodies[i];
					Rigidbody2D bodyB = activeBodies[j];
					if ((bodyA == null && bodyB == null) || bodyA == bodyB || !overlap(a, b))
					{
						continue;
					}
					now.Add((a, b));
					notify(a, b, touching.Contains((a, b)) ? "Stay" : "Enter");
				}
			}
			foreach ((Collider2D a, Collider2D b) in touching)
			{
				if (!now.Contains((a, b)) && a && b)
				{
					notify(a, b, "Exit");
				}
			}
			touching = now;
		}

		private static void notify(Collider2D a, Collider2D b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			deliver(a, b, trigger, phase);
			deliver(b, a, trigger, phase);
		}

		/// <summary>To the scripts on the collider's object and on its body's object, passing the other side.</summary>
		private static void deliver(Collider2D own, Collider2D other, bool trigger, string phase)
		{
			object argument = other;
			if (!trigger)
			{
				Rigidbody2D otherBody = other.attachedRigidbody;
				argument = new Collision2D { gameObject = otherBody != null ? otherBody.gameObject : other.gameObject };
			}
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			Engine.sendToObject(own.gameObject, message, argument);
			Rigidbody2D body = own.attachedRigidbody;
			if (body != null && body.gameObject != own.gameObject)
			{
				Engine.sendToObject(body.gameObject, message, argument);
			}
		}
	}
}
