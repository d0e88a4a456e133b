// Stand-in for Unity's BaseInputModule (UnityEngine.EventSystems): the base of the input modules an EventSystem drives.
using System;

namespace UnityEngine.EventSystems
{
	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour
	{
		[NonSerialized]
		private AxisEventData m_AxisEventData;
		[NonSerialized]
		private EventSystem m_EventSystem;
		[NonSerialized]
		private BaseEventData m_BaseEventData;

		protected EventSystem eventSystem
		{
			get { return m_EventSystem; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_EventSystem = GetComponent<EventSystem>();
			m_EventSystem.UpdateModules();
		}

		protected override void OnDisable()
		{
			m_EventSystem.UpdateModules();
			base.OnDisable();
		}

		public abstract void Process();

		protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
		{
			if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone)
			{
				return MoveDirection.None;
			}
			if (Mathf.Abs(x) > Mathf.Abs(y))
			{
				return x > 0 ? MoveDirection.Right : MoveDirection.Left;
			}
			return y > 0 ? MoveDirection.Up : MoveDirection.Down;
		}

		protected static GameObject FindCommonRoot(GameObject g1, GameObject g2)
		{
			if (g1 == null || g2 == null)
			{
				return null;
			}
			for (Transform t1 = g1.transform; t1 != null; t1 = t1.parent)
			{
				for (Transform t2 = g2.transform; t2 != null; t2 = t2.parent)
				{
					if (t1 == t2)
					{
						return t1.gameObject;
					}
				}
			}
			return null;
		}

		// Sends exit to the old hover chain and enter to the new one, stopping at their common root.
		protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
		{
			if (newEnterTarget == null || currentPointerData.pointerEnter == null)
			{
				foreach (GameObject hovered in currentPointerData.hovered)
				{
					ExecuteEvents.Execute(hovered, currentPointerData, ExecuteEvents.pointerExitHandler);
				}
				currentPointerData.hovered.Clear();
				if (newEnterTarget == null)
				{
					currentPointerData.pointerEnter = null;
					return;
				}
			}

			if (currentPointerData.pointerEnter == newEnterTarget && newEnterTarget)
			{
				return;
			}

			GameObject commonRoot = FindCommonRoot(currentPointerData.pointerEnter, newEnterTarget);
			if (currentPointerData.pointerEnter != null)
			{
				for (Transform t = currentPointerData.pointerEnter.transform; t != null; t = t.parent)
				{
					if (commonRoot != null && commonRoot.transform == t)
					{
						break;
					}
					ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerExitHandler);
					currentPointerData.hovered.Remove(t.gameObject);
				}
			}

			currentPointerData.pointerEnter = newEnterTarget;
			if (newEnterTarget != null)
			{
				for (Transform t = newEnterTarget.transform; t != null && t.gameObject != commonRoot; t = t.parent)
				{
					ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerEnterHandler);
					currentPointerData.hovered.Add(t.gameObject);
				}
			}
		}

		protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
		{
			if (m_AxisEventData == null)
			{
				m_AxisEventData = new AxisEventData(eventSystem);
			}
			m_AxisEventData.Reset();
			m_AxisEventData.moveVector = new Vector2(x, y);
			m_AxisEventData.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
			return m_AxisEventData;
		}

		protected virtual BaseEventData GetBaseEventData()
		{
			if (m_BaseEventData == null)
			{
				m_BaseEventData = new BaseEventData(eventSystem);
			}
			m_BaseEventData.Reset();
			return m_BaseEventData;
		}

		public virtual bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}

		public virtual bool ShouldActivateModule()
		{
			return enabled && gameObject.activeInHierarchy;
		}

		public virtual void DeactivateModule() { }
		public virtual void ActivateModule() { }
		public virtual void UpdateModule() { }

		public virtual bool IsModuleSupported()
		{
			return true;
		}
	}
}
