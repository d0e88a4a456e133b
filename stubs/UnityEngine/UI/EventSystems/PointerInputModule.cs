// Stand-in for Unity's PointerInputModule (UnityEngine.EventSystems): per-pointer event data, hover and selection clearing.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class PointerInputModule : BaseInputModule
	{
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
			// The raycast target is always used, while Unity's module passes null when the cursor
			// is locked, so a locked cursor still hovers here.
			HandlePointerExitAndEnter(pointerEvent, pointerEvent.pointerCurrentRaycast.gameObject);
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
	}
}
