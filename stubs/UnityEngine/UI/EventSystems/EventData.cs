// Stand-in for Unity's event data classes (UnityEngine.EventSystems): BaseEventData, AxisEventData, PointerEventData, RaycastResult, MoveDirection.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public enum MoveDirection
	{
		Left,
		Up,
		Right,
		Down,
		None
	}

	public class BaseEventData
	{
		private readonly EventSystem m_EventSystem;
		protected bool m_Used;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}

		public virtual bool used
		{
			get { return m_Used; }
		}

		public virtual void Reset()
		{
			m_Used = false;
		}

		public virtual void Use()
		{
			m_Used = true;
		}

		public GameObject selectedObject
		{
			get { return m_EventSystem.currentSelectedGameObject; }
			set { m_EventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public class AxisEventData : BaseEventData
	{
		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }

		public AxisEventData(EventSystem eventSystem) : base(eventSystem)
		{
			moveVector = Vector2.zero;
			moveDir = MoveDirection.None;
		}
	}

	public struct RaycastResult
	{
		private GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
			set { m_GameObject = value; }
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public GameObject pointerEnter { get; set; }
		public GameObject lastPress { get; private set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public bool useDragThreshold { get; set; }
		public InputButton button { get; set; }

		private GameObject m_PointerPress;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			eligibleForClick = false;
			pointerId = -1;
			useDragThreshold = true;
		}

		public GameObject pointerPress
		{
			get { return m_PointerPress; }
			set
			{
				if (m_PointerPress == value)
				{
					return;
				}
				lastPress = m_PointerPress;
				m_PointerPress = value;
			}
		}

		public bool IsPointerMoving()
		{
			return delta.sqrMagnitude > 0.0f;
		}
	}
}
