// Stand-in for Unity's physics (UnityEngine): colliders with world bounds, triggers that fire on bounds overlap, rigidbody state, a character controller on flat ground; raycasts hit nothing.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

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

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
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

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override void LocalBox(out Vector3 c, out Vector3 s) { CapsuleBox(center, radius, height, direction, out c, out s); }

		internal static void CapsuleBox(Vector3 center, float radius, float height, int direction, out Vector3 c, out Vector3 s)
		{
			c = center;
			float d = 2f * radius, l = Mathf.Max(height, d);
			s = new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		[NonSerialized] private Vector3 lastVelocity;

		public bool isGrounded { get { return true; } }
		public Vector3 velocity { get { return lastVelocity; } }

		internal override void LocalBox(out Vector3 c, out Vector3 s) { CapsuleCollider.CapsuleBox(center, radius, height, 1, out c, out s); }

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
			lastVelocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return flags;
		}

		public bool SimpleMove(Vector3 speed)
		{
			Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		[NonSerialized] private bool sleeping;

		// Forces change the velocities only; bodies are not moved by the simulation.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		private Vector3 Change(Vector3 v, ForceMode mode)
		{
			if (isKinematic)
				return Vector3.zero;
			sleeping = false;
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
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }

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
