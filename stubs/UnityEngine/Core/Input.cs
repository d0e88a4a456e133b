// Stand-in for Unity's Input (UnityEngine): keys, buttons, axes, mouse and typed text, fed by PlayerLoop.PressKey/HoldKey/TypeText.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> previous = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
		internal static readonly List<KeyCode> pendingPresses = new List<KeyCode>();
		internal static readonly List<KeyValuePair<KeyCode, bool>> pendingHolds = new List<KeyValuePair<KeyCode, bool>>();
		internal static readonly Queue<char> typed = new Queue<char>();
		internal static Vector3 m_MousePosition;
		static string m_InputString = "";

		public static Vector3 mousePosition { get { return m_MousePosition; } }
		/// <summary>
		/// Holds at most one character per frame; Unity's inputString holds every character typed
		/// that frame.
		/// </summary>
		public static string inputString { get { return m_InputString; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }

		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		/// <summary>
		/// Any other name gives false here; Unity throws an ArgumentException for a button that is
		/// not set up.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return Any(buttonName, GetKeyDown); }

		// Unity's default axes: arrows and WASD, no smoothing; the mouse axes stay 0.
		public static float GetAxis(string axisName)
		{
			return GetAxisRaw(axisName);
		}

		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
				// An unknown axis name gives 0 here; Unity throws an ArgumentException.
				default: return 0f;
			}
		}

		static float Pair(KeyCode a, KeyCode b)
		{
			return GetKey(a) || GetKey(b) ? 1f : 0f;
		}

		static bool Any(string buttonName, System.Func<KeyCode, bool> test)
		{
			switch (buttonName)
			{
				case "Submit": return test(KeyCode.Return) || test(KeyCode.KeypadEnter) || test(KeyCode.Space);
				case "Cancel": return test(KeyCode.Escape);
				default: return false;
			}
		}

		// At the start of a frame: last frame's presses go up, then queued holds and presses apply, one typed char arrives.
		internal static void BeginFrame()
		{
			previous.Clear();
			previous.UnionWith(held);
			held.ExceptWith(releaseNext);
			releaseNext.Clear();
			foreach (KeyValuePair<KeyCode, bool> h in pendingHolds)
			{
				if (h.Value)
				{
					held.Add(h.Key);
				}
				else
				{
					held.Remove(h.Key);
				}
			}
			pendingHolds.Clear();
			foreach (KeyCode k in pendingPresses)
			{
				held.Add(k);
				releaseNext.Add(k);
			}
			pendingPresses.Clear();
			m_InputString = typed.Count > 0 ? typed.Dequeue().ToString() : "";
		}

		internal static void Reset()
		{
			held.Clear();
			previous.Clear();
			releaseNext.Clear();
			pendingPresses.Clear();
			pendingHolds.Clear();
			typed.Clear();
			m_MousePosition = Vector3.zero;
			m_InputString = "";
		}
	}
}
