// Stand-in for Unity's Graphic and MaskableGraphic (UnityEngine.UI): colour and the RectTransform/Canvas it sits in; draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		protected Color m_Color = Color.white;
		[SerializeField]
		private bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}

		public Canvas canvas
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Canvas found = t.GetComponent<Canvas>();
					if (found != null && found.enabled)
					{
						return found;
					}
				}
				return null;
			}
		}

		public virtual void SetAllDirty() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}
}
