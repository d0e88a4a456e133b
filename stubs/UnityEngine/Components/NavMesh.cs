// Stand-in for Unity 5's NavMeshAgent and NavMeshObstacle (UnityEngine): the agent walks straight to its destination on the XZ plane.
using System;

namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updateRotation = true;
		private bool m_UpdatePosition = true;
		[NonSerialized] private Vector3 m_Destination, m_NextPosition, m_Velocity, m_DesiredVelocity;
		[NonSerialized] private bool m_HasPath, m_Stopped, m_Placed;
		[NonSerialized] private NavMeshPathStatus m_PathStatus;

		public bool pathPending { get { return false; } }
		public NavMeshPathStatus pathStatus { get { return m_PathStatus; } }
		public bool hasPath { get { return m_HasPath; } }
		public Vector3 desiredVelocity { get { return m_DesiredVelocity; } }

		// With updatePosition the agent drives the transform; without it, it moves only its own position.
		public bool updatePosition
		{
			get { return m_UpdatePosition; }
			set
			{
				if (value == m_UpdatePosition)
					return;
				if (value && m_Placed)
					transform.position = m_NextPosition;
				else if (!value)
					nextPosition = transform.position;
				m_UpdatePosition = value;
			}
		}

		public Vector3 nextPosition
		{
			get { return m_UpdatePosition || !m_Placed ? transform.position : m_NextPosition; }
			set
			{
				m_NextPosition = value;
				m_Placed = true;
				if (m_UpdatePosition)
					transform.position = value;
			}
		}

		public Vector3 destination
		{
			get { return m_Destination; }
			set { SetDestination(value); }
		}

		public float remainingDistance
		{
			get
			{
				if (!m_HasPath)
					return 0f;
				Vector3 d = m_Destination - nextPosition;
				return new Vector2(d.x, d.z).magnitude;
			}
		}

		/// <summary>
		/// Every target gets a complete path at once here; in Unity this can return false, and a
		/// path can be partial or pending.
		/// </summary>
		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			m_PathStatus = NavMeshPathStatus.PathComplete;
			return true;
		}

		public void Stop() { m_Stopped = true; m_Velocity = m_DesiredVelocity = Vector3.zero; }
		public void Resume() { m_Stopped = false; }
		public void Move(Vector3 offset) { nextPosition = nextPosition + offset; }

		public bool Warp(Vector3 newPosition)
		{
			nextPosition = newPosition;
			return true;
		}

		/// <summary>
		/// The transform is never turned, whatever updateRotation says; Unity turns it toward the
		/// motion.
		/// </summary>
		internal override void EngineUpdate()
		{
			m_Velocity = m_DesiredVelocity = Vector3.zero;
			if (!m_HasPath || m_Stopped)
				return;
			Vector3 pos = nextPosition;
			Vector3 to = m_Destination - pos;
			to.y = 0f;
			float dist = to.magnitude;
			if (dist > stoppingDistance && dist > 0f)
			{
				float step = Mathf.Min(speed * Time.deltaTime, dist);
				m_DesiredVelocity = m_Velocity = to / dist * speed;
				nextPosition = pos + to / dist * step;
				dist -= step;
			}
			if (dist <= stoppingDistance)
			{
				m_HasPath = false;
				m_Velocity = m_DesiredVelocity = Vector3.zero;
			}
		}
	}

	public class NavMeshObstacle : Behaviour { }
}
