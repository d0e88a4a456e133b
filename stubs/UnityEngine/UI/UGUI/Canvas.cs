// Stand-in for Unity's Canvas and CanvasGroup (UnityEngine): plain state; CanvasGroup.interactable gates Selectables below it.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Component
	{
		public bool interactable { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
