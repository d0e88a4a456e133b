// Stand-in for Unity's Cursor (UnityEngine): lock state and visibility as plain state.
namespace UnityEngine
{
	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2
	}

	public sealed class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;

		internal static void Reset()
		{
			lockState = CursorLockMode.None;
			visible = true;
		}
	}
}
