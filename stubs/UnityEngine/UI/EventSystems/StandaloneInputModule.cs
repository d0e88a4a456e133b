// Stand-in for Unity's StandaloneInputModule (UnityEngine.EventSystems): keyboard/axis navigation, submit and cancel; no pointer (nothing can be hit).
using System;

namespace UnityEngine.EventSystems
{
	[AddComponentMenu("Event/Standalone Input Module")]
	public class StandaloneInputModule : PointerInputModule
	{
		[SerializeField]
		private string m_HorizontalAxis = "Horizontal";
		[SerializeField]
		private string m_VerticalAxis = "Vertical";
		[SerializeField]
		private string m_SubmitButton = "Submit";
		[SerializeField]
		private string m_CancelButton = "Cancel";
		[SerializeField]
		private float m_InputActionsPerSecond = 10;
		[SerializeField]
		private bool m_AllowActivationOnMobileDevice;

		[NonSerialized]
		private float m_NextAction;
		[NonSerialized]
		private Vector2 m_LastMoveVector;
		[NonSerialized]
		private Vector2 m_LastMousePosition;
		[NonSerialized]
		private Vector2 m_MousePosition;

		public override void UpdateModule()
		{
			m_LastMousePosition = m_MousePosition;
			m_MousePosition = Input.mousePosition;
		}

		public override bool IsModuleSupported()
		{
			return m_AllowActivationOnMobileDevice || !Application.isMobilePlatform;
		}

		public override bool ShouldActivateModule()
		{
			if (!base.ShouldActivateModule())
			{
				return false;
			}
			bool shouldActivate = Input.GetButtonDown(m_SubmitButton);
			shouldActivate |= Input.GetButtonDown(m_CancelButton);
			shouldActivate |= !Mathf.Approximately(Input.GetAxis(m_HorizontalAxis), 0.0f);
			shouldActivate |= !Mathf.Approximately(Input.GetAxis(m_VerticalAxis), 0.0f);
			shouldActivate |= (m_MousePosition - m_LastMousePosition).sqrMagnitude > 0.0f;
			shouldActivate |= Input.GetMouseButtonDown(0);
			return shouldActivate;
		}

		public override void ActivateModule()
		{
			base.ActivateModule();
			m_MousePosition = Input.mousePosition;
			m_LastMousePosition = Input.mousePosition;
			GameObject toSelect = eventSystem.currentSelectedGameObject;
			if (toSelect == null)
			{
				toSelect = eventSystem.firstSelectedGameObject;
			}
			eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
		}

		public override void DeactivateModule()
		{
			base.DeactivateModule();
			ClearSelection();
		}

		/// <summary>
		/// Unlike Unity's module, no touch or mouse events are processed after navigation, and
		/// nothing is skipped while the application lacks focus.
		/// </summary>
		public override void Process()
		{
			bool usedEvent = SendUpdateEventToSelectedObject();
			if (eventSystem.sendNavigationEvents)
			{
				if (!usedEvent)
				{
					usedEvent |= SendMoveEventToSelectedObject();
				}
				if (!usedEvent)
				{
					SendSubmitEventToSelectedObject();
				}
			}
		}

		private bool SendSubmitEventToSelectedObject()
		{
			if (eventSystem.currentSelectedGameObject == null)
			{
				return false;
			}
			BaseEventData data = GetBaseEventData();
			if (Input.GetButtonDown(m_SubmitButton))
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
			}
			if (Input.GetButtonDown(m_CancelButton))
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
			}
			return data.used;
		}

		/// <summary>
		/// Unity's version reads raw axes, waits a longer delay before the first repeat in one
		/// direction, and restarts its timer only when a move is sent; here the smoothed axes are
		/// read, every repeat waits 1 / m_InputActionsPerSecond, and the timer restarts on each
		/// call that gets past the check.
		/// </summary>
		private bool SendMoveEventToSelectedObject()
		{
			float time = Time.unscaledTime;
			Vector2 movement = new Vector2(Input.GetAxis(m_HorizontalAxis), Input.GetAxis(m_VerticalAxis));
			// A direction that has just gone down moves at once, as Unity's GetButtonDown on the axis does.
			bool pressedNow = (movement.x != 0 && m_LastMoveVector.x == 0) || (movement.y != 0 && m_LastMoveVector.y == 0);
			m_LastMoveVector = movement;
			if (!pressedNow && time <= m_NextAction)
			{
				return false;
			}
			AxisEventData axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
			if (!Mathf.Approximately(axisEventData.moveVector.x, 0f) || !Mathf.Approximately(axisEventData.moveVector.y, 0f))
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
			}
			m_NextAction = time + 1f / m_InputActionsPerSecond;
			return axisEventData.used;
		}

		private bool SendUpdateEventToSelectedObject()
		{
			if (eventSystem.currentSelectedGameObject == null)
			{
				return false;
			}
			BaseEventData data = GetBaseEventData();
			ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
			return data.used;
		}
	}
}
