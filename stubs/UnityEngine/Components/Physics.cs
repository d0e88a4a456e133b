// Stand-in for Unity's physics (UnityEngine): colliders with world bounds, triggers that fire on bounds overlap, rigidbody state, a character controller on flat ground; raycasts hit nothing.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}

		// The collider's box in its own space (center, size); the world bounds enclose it.
		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.zero;
		}

		public virtual Bounds bounds
		{
			get
			{
				Vector3 c, s;
				LocalBox(out c, out s);
				Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = c + new Vector3(((i & 1) - 0.5f) * s.x, (((i >> 1) & 1) - 0.5f) * s.y, (((i >> 2) & 1) - 0.5f) * s.z);
					Vector3 w = transform.TransformPoint(corner);
					min = Vector3.Min(min, w);
					max = Vector3.Max(max, w);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Vector3.Max(b.min, Vector3.Min(b.max, position));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				// The sphere scales with the largest axis of the transform.
				Vector3 w = transform.TransformPoint(center);
				float scale = Mathf.Max((transform.TransformPoint(center + Vector3.right) - w).magnitude,
					Mathf.Max((transform.TransformPoint(center + Vector3.up) - w).magnitude, (transform.TransformPoint(center + Vector3.forward) - w).magnitude));
				return new Bounds(w, Vector3.one * (2f * radius * scale));
			}
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		// An upright capsule's box: as wide as the capsule, and at least that high.
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			float d = 2f * radius;
			s = new Vector3(d, Mathf.Max(height, d), d);
		}

		// No ground is simulated: the controller stands on it, so a move downward stops there.
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			if (motion.y < 0f)
			{
				motion.y = 0f;
				flags = CollisionFlags.Below;
			}
			transform.position += motion;
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		// Forces change the velocities only; bodies are not moved by the simulation.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }
		public void MovePosition(Vector3 position) { transform.position = position; }

		private Vector3 Change(Vector3 v, ForceMode mode)
		{
			if (isKinematic)
				return Vector3.zero;
			switch (mode)
			{
				case ForceMode.Impulse: return v / mass;
				case ForceMode.VelocityChange: return v;
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				default: return v * Time.fixedDeltaTime / mass;
			}
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }

		// Once a fixed step: pairs of a trigger and another collider (of another body) whose world bounds
		// began or stopped overlapping get OnTriggerEnter/OnTriggerExit on both objects. A pair whose
		// collider was destroyed, disabled or deactivated is dropped without a message, as in Unity.
		internal static void Step()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (Live(c))
					live.Add(c);
			touching.RemoveWhere(p => !Live(p.Item1) || !Live(p.Item2));

			List<(Collider, Collider, bool)> changes = new List<(Collider, Collider, bool)>();
			for (int i = 0; i < live.Count; i++)
			{
				Bounds bi = live[i].bounds;
				for (int j = i + 1; j < live.Count; j++)
				{
					if ((!live[i].isTrigger && !live[j].isTrigger) || SameBody(live[i], live[j]))
						continue;
					bool overlap = Overlap(bi, live[j].bounds);
					if (overlap != touching.Contains((live[i], live[j])))
						changes.Add((live[i], live[j], overlap));
				}
			}
			foreach ((Collider a, Collider b, bool enter) in changes)
			{
				if (enter)
					touching.Add((a, b));
				else
					touching.Remove((a, b));
				string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
				if (a == null || b == null)
					continue;
				a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Colliders of one object or one rigidbody are parts of one body and never trigger each other.
		private static bool SameBody(Collider a, Collider b)
		{
			if (a.gameObject == b.gameObject)
				return true;
			Rigidbody ra = a.attachedRigidbody;
			return ra != null && ra == b.attachedRigidbody;
		}

		private static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		private static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}

		// Unordered pairs compared by reference (Object's own equality treats destroyed objects as equal).
		private class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) x, (Collider, Collider) y)
			{
				return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
			}

			public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
		}
	}
}
