// Stand-in of Unity's physics: axis-aligned boxes, bodies moved by their velocity, push-out from
// solid colliders, and trigger and collision messages. Not the real physics engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	/// <summary>No gravity of its own: the scripts apply theirs.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		Vector3 pendingVelocity;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.VelocityChange) velocity += force;
			else pendingVelocity += force / mass * Engine.FixedStep;
		}

		public void MovePosition(Vector3 position) { transform.position = position; }

		public void Sleep() { velocity = angularVelocity = pendingVelocity = Vector3.zero; }

		internal void Integrate()
		{
			velocity += pendingVelocity;
			pendingVelocity = Vector3.zero;
			transform.position += velocity * Engine.FixedStep;
		}
	}

	/// <summary>A box of the given size, aligned with the axes and centred on its transform.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		/// <summary>The rigidbody on this object or its nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t is not null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb is not null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider { }
	public class MeshCollider : Collider { }
	public class Collision { }

	internal static class Physics
	{
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		/// <summary>One fixed step: move the bodies, push them out of solid colliders, send the messages.</summary>
		internal static void Simulate(List<GameObject> live)
		{
			List<Collider> colliders = live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
			Dictionary<Collider, Rigidbody> body = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			foreach (Rigidbody rb in live.SelectMany(g => g.components.OfType<Rigidbody>()))
			{
				rb.Integrate();
				foreach (Collider own in colliders.Where(c => !c.isTrigger && body[c] == rb))
					foreach (Collider wall in colliders.Where(c => !c.isTrigger && body[c] is null))
						PushOut(rb, own, wall);
			}

			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Touching counts; two colliders of one body never meet.
					if ((body[a] is not null || body[b] is not null) && body[a] != body[b]
						&& Penetration(a, b, out _) >= -1e-4f) now.Add((a, b));
				}

			// Ended pairs first, so a step that leaves one floor and stands on another ends standing.
			foreach ((Collider a, Collider b) in contacts.Where(p => !now.Contains(p)).ToList()) Notify(a, b, "Exit");
			foreach ((Collider a, Collider b) in now) Notify(a, b, contacts.Contains((a, b)) ? "Stay" : "Enter");
			contacts = now;
		}

		static void Notify(Collider a, Collider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			Tell(a, b, message, trigger);
			Tell(b, a, message, trigger);
		}

		/// <summary>To the scripts of the collider's object and of its rigidbody's object, with the other collider.</summary>
		static void Tell(Collider self, Collider other, string message, bool trigger)
		{
			object arg = trigger ? other : new Collision();
			Engine.SendTo(self.gameObject, message, arg);
			Rigidbody rb = self.attachedRigidbody;
			if (rb is not null && rb.gameObject != self.gameObject) Engine.SendTo(rb.gameObject, message, arg);
		}

		/// <summary>The least overlap along any axis (negative when apart), and that axis.</summary>
		static float Penetration(Collider a, Collider b, out int axis)
		{
			Vector3 d = a.transform.position - b.transform.position;
			float least = float.MaxValue;
			axis = 0;
			for (int i = 0; i < 3; i++)
			{
				float overlap = (a.size[i] + b.size[i]) / 2f - System.Math.Abs(d[i]);
				if (overlap < least)
				{
					least = overlap;
					axis = i;
				}
			}
			return least;
		}

		/// <summary>Out along the shortest way, losing the velocity along that axis.</summary>
		static void PushOut(Rigidbody rb, Collider own, Collider wall)
		{
			float overlap = Penetration(own, wall, out int axis);
			if (overlap <= 0f) return;
			Vector3 push = Vector3.zero;
			push[axis] = own.transform.position[axis] < wall.transform.position[axis] ? -overlap : overlap;
			rb.transform.position += push;
			Vector3 v = rb.velocity;
			v[axis] = 0f;
			rb.velocity = v;
		}
	}
}
