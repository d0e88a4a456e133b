// Stand-in for Unity's PointerInputModule (UnityEngine.EventSystems): per-pointer event data, hover, drag and selection clearing.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class PointerInputModule : BaseInputModule
	{
		public const int kMouseLeftId = -1;
		public const int kMouseRightId = -2;
		public const int kMouseMiddleId = -3;
		public const int kFakeTouchesId = -4;

		[NonSerialized]
		protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

		protected bool GetPointerData(int id, out PointerEventData data, bool create)
		{
			if (!m_PointerData.TryGetValue(id, out data) && create)
			{
				data = new PointerEventData(eventSystem);
				data.pointerId = id;
				m_PointerData.Add(id, data);
				return true;
			}
			return false;
		}

		protected PointerEventData GetLastPointerEventData(int id)
		{
			PointerEventData data;
			GetPointerData(id, out data, false);
			return data;
		}

		protected virtual void ProcessMove(PointerEventData pointerEvent)
		{
			HandlePointerExitAndEnter(pointerEvent, pointerEvent.pointerCurrentRaycast.gameObject);
		}

		protected virtual void ProcessDrag(PointerEventData pointerEvent)
		{
			if (!pointerEvent.IsPointerMoving() || pointerEvent.pointerDrag == null)
			{
				return;
			}
			if (!pointerEvent.dragging)
			{
				ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.beginDragHandler);
				pointerEvent.dragging = true;
			}
			ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.dragHandler);
		}

		public override bool IsPointerOverGameObject(int pointerId)
		{
			PointerEventData lastPointer = GetLastPointerEventData(pointerId);
			return lastPointer != null && lastPointer.pointerEnter != null;
		}

		protected void ClearSelection()
		{
			BaseEventData baseEventData = GetBaseEventData();
			foreach (PointerEventData pointer in m_PointerData.Values)
			{
				HandlePointerExitAndEnter(pointer, null);
			}
			m_PointerData.Clear();
			eventSystem.SetSelectedGameObject(null, baseEventData);
		}

		protected void DeselectIfSelectionChanged(GameObject currentOverGo, BaseEventData pointerEvent)
		{
			GameObject selectHandlerGO = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
			if (selectHandlerGO != eventSystem.currentSelectedGameObject)
			{
				eventSystem.SetSelectedGameObject(null, pointerEvent);
			}
		}

		protected void CopyFromTo(PointerEventData from, PointerEventData to)
		{
			to.position = from.position;
			to.delta = from.delta;
			to.scrollDelta = from.scrollDelta;
			to.pointerCurrentRaycast = from.pointerCurrentRaycast;
			to.pointerEnter = from.pointerEnter;
		}
	}
}
