// Stand-in for Unity's ScrollRect (UnityEngine.UI): the normalized position as state; setting the position raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField]
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				if (m_NormalizedPosition == value)
				{
					return;
				}
				m_NormalizedPosition = value;
				m_OnValueChanged.Invoke(value);
			}
		}
	}
}
