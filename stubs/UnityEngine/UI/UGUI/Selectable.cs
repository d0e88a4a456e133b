// Stand-in for Unity's Selectable and Navigation (UnityEngine.UI): interactable state, selection, and move navigation between selectables.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		[Flags]
		public enum Mode
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
			Automatic = 3,
			Explicit = 4
		}

		[SerializeField]
		private Mode m_Mode;
		[SerializeField]
		private Selectable m_SelectOnUp;
		[SerializeField]
		private Selectable m_SelectOnDown;
		[SerializeField]
		private Selectable m_SelectOnLeft;
		[SerializeField]
		private Selectable m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

		public static Navigation defaultNavigation
		{
			get
			{
				Navigation navigation = new Navigation();
				navigation.m_Mode = Mode.Automatic;
				return navigation;
			}
		}
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		private static readonly List<Selectable> s_List = new List<Selectable>();

		static Selectable()
		{
			// Empties the list of enabled selectables whenever PlayerLoop.Resetting fires, so none
			// from an earlier run are navigated to; Unity's Selectable has no such hook.
			PlayerLoop.Resetting += () => s_List.Clear();
		}

		[SerializeField]
		private Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField]
		private Graphic m_TargetGraphic;
		[SerializeField]
		private bool m_Interactable = true;

		// Kept as state only: the stand-in draws no transitions.
		[field: NonSerialized]
		protected bool isPointerInside { get; set; }
		[field: NonSerialized]
		protected bool isPointerDown { get; set; }
		[field: NonSerialized]
		protected bool hasSelection { get; set; }

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }

		protected override void Awake()
		{
			if (m_TargetGraphic == null)
			{
				m_TargetGraphic = GetComponent<Graphic>();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_List.Add(this);
		}

		protected override void OnDisable()
		{
			s_List.Remove(this);
			isPointerInside = false;
			isPointerDown = false;
			hasSelection = false;
			base.OnDisable();
		}

		// False also when a CanvasGroup above it is not interactable.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group == null)
				{
					continue;
				}
				if (!group.interactable)
				{
					return false;
				}
				if (group.ignoreParentGroups)
				{
					break;
				}
			}
			return true;
		}

		// The selectable whose position lies furthest along dir and nearest, as Unity scores them (dot / distance squared).
		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			// Measures from this object's pivot to each candidate's pivot; Unity measures from the
			// point on this rect's edge facing dir to the centre of each candidate's rect.
			Vector3 pos = transform.position;
			float maxScore = float.NegativeInfinity;
			Selectable bestPick = null;
			foreach (Selectable sel in s_List)
			{
				if (sel == this || sel == null || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
				{
					continue;
				}
				Vector3 myVector = sel.transform.position - pos;
				float dot = Vector3.Dot(dir, myVector);
				if (dot <= 0)
				{
					continue;
				}
				float score = dot / myVector.sqrMagnitude;
				if (score > maxScore)
				{
					maxScore = score;
					bestPick = sel;
				}
			}
			return bestPick;
		}

		private Selectable FindOn(Selectable explicitPick, Navigation.Mode axis, Vector3 dir)
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit)
			{
				return explicitPick;
			}
			if ((m_Navigation.mode & axis) != 0)
			{
				return FindSelectable(transform.rotation * dir);
			}
			return null;
		}

		public virtual Selectable FindSelectableOnLeft() { return FindOn(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }
		public virtual Selectable FindSelectableOnRight() { return FindOn(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }
		public virtual Selectable FindSelectableOnUp() { return FindOn(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }
		public virtual Selectable FindSelectableOnDown() { return FindOn(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }

		private void Navigate(AxisEventData eventData, Selectable sel)
		{
			if (sel != null && sel.IsActive())
			{
				eventData.selectedObject = sel.gameObject;
			}
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Right:
					Navigate(eventData, FindSelectableOnRight());
					break;
				case MoveDirection.Up:
					Navigate(eventData, FindSelectableOnUp());
					break;
				case MoveDirection.Left:
					Navigate(eventData, FindSelectableOnLeft());
					break;
				case MoveDirection.Down:
					Navigate(eventData, FindSelectableOnDown());
					break;
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			}
			isPointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				isPointerDown = false;
			}
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }
	}
}
