// Stand-in for Unity's IMGUI Event and EventType (UnityEngine): Event.current is the key that went down this frame, taken from Input.
using System;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		Ignore = 11,
		Used = 12
	}

	public sealed class Event
	{
		private static KeyCode[] s_AllKeys;

		public static Event current { get; set; }

		public EventType type { get; set; } = EventType.Repaint;
		public KeyCode keyCode { get; set; }
		public char character { get; set; }

		// A KeyDown event for the first key down this frame, or for the first character typed; else a Repaint.
		internal static Event FromInput()
		{
			Event e = new Event();
			if (s_AllKeys == null)
			{
				s_AllKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));
			}
			foreach (KeyCode key in s_AllKeys)
			{
				if (key != KeyCode.None && Input.GetKeyDown(key))
				{
					e.keyCode = key;
					break;
				}
			}
			string typed = Input.inputString;
			if (!string.IsNullOrEmpty(typed))
			{
				e.character = typed[0];
				KeyCode fromChar;
				string keyName = char.IsDigit(e.character) ? "Alpha" + e.character : char.ToUpperInvariant(e.character).ToString();
				if (e.keyCode == KeyCode.None && char.IsLetterOrDigit(e.character) && Enum.TryParse(keyName, out fromChar))
				{
					e.keyCode = fromChar;
				}
			}
			if (e.keyCode != KeyCode.None || e.character != '\0')
			{
				e.type = EventType.KeyDown;
			}
			return e;
		}
	}
}
