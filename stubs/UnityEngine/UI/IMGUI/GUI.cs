// Stand-in for Unity's immediate-mode GUI (UnityEngine): each control is recorded through GUIHost and answers the presses and texts the host fed it.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		private static readonly Stack<Vector2> s_Offsets = new Stack<Vector2>();
		private static Vector2 s_Offset;
		private static string s_NextControlName;
		private static GUISkin s_Skin;

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static GUISkin skin
		{
			get { return s_Skin ?? (s_Skin = new GUISkin()); }
			set { s_Skin = value; }
		}

		// Called by the player loop once a frame, before OnGUI runs on the enabled behaviours.
		internal static void BeginFrame()
		{
			GUIHost.BeginFrame();
			GUILayout.ResetLayout();
			Event.current = Event.FromInput();
			s_Offsets.Clear();
			s_Offset = Vector2.zero;
			s_NextControlName = null;
			color = Color.white;
			backgroundColor = Color.white;
			contentColor = Color.white;
			enabled = true;
			changed = false;
			matrix = Matrix4x4.identity;
		}

		internal static void Record(string kind, string text, string value, Rect local)
		{
			string name = s_NextControlName;
			s_NextControlName = null;
			GUIHost.Record(kind, text, name, value, new Rect(local.x + s_Offset.x, local.y + s_Offset.y, local.width, local.height));
		}

		internal static bool DoButton(Rect position, string text, string kind)
		{
			bool pressed = GUIHost.TakePress(text) && enabled;
			Record(kind, text, null, position);
			changed |= pressed;
			return pressed;
		}

		internal static string DoTextField(Rect position, string text, int maxLength, string kind)
		{
			string typed;
			if (GUIHost.TakeText(s_NextControlName, out typed) && enabled)
			{
				text = maxLength >= 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
				changed = true;
			}
			Record(kind, null, text, position);
			return text;
		}

		internal static bool DoToggle(Rect position, bool value, string text)
		{
			bool on;
			if (enabled && GUIHost.TakeToggle(text, out on))
			{
				changed |= on != value;
				value = on;
			}
			else if (enabled && GUIHost.TakePress(text))
			{
				value = !value;
				changed = true;
			}
			Record("Toggle", text, value ? "on" : "off", position);
			return value;
		}

		internal static int DoSelectionGrid(Rect position, int selected, string[] texts)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				if (enabled && GUIHost.TakePress(texts[i]))
				{
					changed |= selected != i;
					selected = i;
					break;
				}
			}
			Record("SelectionGrid", string.Join("|", texts), selected >= 0 && selected < texts.Length ? texts[selected] : "", position);
			return selected;
		}

		internal static void PushOffset(Vector2 origin)
		{
			s_Offsets.Push(s_Offset);
			s_Offset += origin;
			GUILayout.PushRoot();
		}

		internal static void PopOffset()
		{
			if (s_Offsets.Count > 0)
			{
				s_Offset = s_Offsets.Pop();
			}
			GUILayout.PopRoot();
		}

		public static void Label(Rect position, string text) { Record("Label", text, null, position); }
		public static void Box(Rect position, string text) { Record("Box", text, null, position); }
		public static bool Button(Rect position, string text) { return DoButton(position, text, "Button"); }

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("Texture", image != null ? image.name : "", null, position);
		}

		/// <summary>
		/// The value comes back unchanged and nothing is recorded, whereas Unity's scrollbar is
		/// drawn and returns the value the user dragged to.
		/// </summary>
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue)
		{
			return value;
		}

		// The window's contents are drawn at once, inside its rect.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", text, null, clientRect);
			PushOffset(new Vector2(clientRect.x, clientRect.y));
			// Unity defers the window function until the OnGUI calls have finished, while here it
			// runs inside this call.
			func(id);
			PopOffset();
			return clientRect;
		}

		public static void BeginGroup(Rect position)
		{
			PushOffset(new Vector2(position.x, position.y));
		}

		public static void EndGroup()
		{
			PopOffset();
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			// The scroll position comes back unchanged and nothing is clipped, unlike Unity, where
			// user scrolling changes the returned position.
			PushOffset(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
			return scrollPosition;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			return BeginScrollView(position, scrollPosition, viewRect);
		}

		public static void EndScrollView()
		{
			PopOffset();
		}

		public static void SetNextControlName(string name)
		{
			s_NextControlName = name;
		}
	}
}
