// Stand-in for Unity's GUILayout and GUILayoutOption (UnityEngine): the GUI controls placed one after another in rows and columns with plausible sizes.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal enum Type
		{
			fixedWidth,
			fixedHeight,
			minWidth,
			maxWidth,
			minHeight,
			maxHeight,
			stretchWidth,
			stretchHeight
		}

		internal readonly Type type;
		internal readonly float value;

		internal GUILayoutOption(Type type, float value)
		{
			this.type = type;
			this.value = value;
		}
	}

	public static class GUILayout
	{
		private const float Spacing = 4f;
		private const float LineHeight = 20f;

		private sealed class Group
		{
			public bool horizontal;
			public bool root;
			public Vector2 origin;
			public Vector2 cursor;
			public float width;
			public float height;
		}

		private static readonly Stack<Group> s_Groups = new Stack<Group>();

		internal static void ResetLayout()
		{
			s_Groups.Clear();
			PushRoot();
		}

		internal static void PushRoot()
		{
			s_Groups.Push(new Group { root = true });
		}

		internal static void PopRoot()
		{
			while (s_Groups.Count > 1)
			{
				if (s_Groups.Pop().root)
				{
					return;
				}
			}
		}

		private static Group Current
		{
			get
			{
				if (s_Groups.Count == 0)
				{
					PushRoot();
				}
				return s_Groups.Peek();
			}
		}

		/// <summary>
		/// Each control gets its rect at once from the cursor in one pass, whereas Unity measures
		/// all controls in a Layout event before placing them.
		/// </summary>
		private static Rect Next(float width, float height)
		{
			Group g = Current;
			Rect rect = new Rect(g.cursor.x, g.cursor.y, width, height);
			if (g.horizontal)
			{
				g.cursor.x += width + Spacing;
				g.width = g.cursor.x - g.origin.x;
				g.height = Mathf.Max(g.height, height);
			}
			else
			{
				g.cursor.y += height + Spacing;
				g.height = g.cursor.y - g.origin.y;
				g.width = Mathf.Max(g.width, width);
			}
			return rect;
		}

		private static Rect Place(string text, float height, GUILayoutOption[] options)
		{
			Vector2 size = GUI.skin.label.CalcSize(new GUIContent(text));
			float width = size.x + 8f;
			height = Mathf.Max(height, size.y);
			foreach (GUILayoutOption option in options ?? new GUILayoutOption[0])
			{
				// stretchWidth and stretchHeight fall through here, so ExpandWidth has no effect,
				// while Unity uses them to stretch a control over the free space.
				switch (option.type)
				{
					case GUILayoutOption.Type.fixedWidth: width = option.value; break;
					case GUILayoutOption.Type.fixedHeight: height = option.value; break;
					case GUILayoutOption.Type.minWidth: width = Mathf.Max(width, option.value); break;
					case GUILayoutOption.Type.maxWidth: width = Mathf.Min(width, option.value); break;
					case GUILayoutOption.Type.minHeight: height = Mathf.Max(height, option.value); break;
					case GUILayoutOption.Type.maxHeight: height = Mathf.Min(height, option.value); break;
				}
			}
			return Next(width, height);
		}

		private static void BeginGroup(bool horizontal)
		{
			Group parent = Current;
			s_Groups.Push(new Group { horizontal = horizontal, origin = parent.cursor, cursor = parent.cursor });
		}

		private static void EndGroup()
		{
			// An unmatched end is ignored silently, whereas Unity logs an error.
			if (s_Groups.Count > 1 && !s_Groups.Peek().root)
			{
				Group g = s_Groups.Pop();
				Next(g.width, g.height);
			}
		}

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(Place(text, LineHeight, options), text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(Place(text, LineHeight, options), text, "Button"); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.DoTextField(Place(text, LineHeight, options), text, -1, "TextField"); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.DoTextField(Place(text, LineHeight, options), text, -1, "TextArea"); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.DoToggle(Place(text, LineHeight, options), value, text); }

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			int rows = (texts.Length + Mathf.Max(1, xCount) - 1) / Mathf.Max(1, xCount);
			return GUI.DoSelectionGrid(Place(string.Join(" ", texts), rows * LineHeight, options), selected, texts);
		}

		public static void Space(float pixels)
		{
			Group g = Current;
			if (g.horizontal)
			{
				g.cursor.x += pixels;
			}
			else
			{
				g.cursor.y += pixels;
			}
		}

		/// <summary>
		/// The options are ignored, whereas Unity applies them to the group's own size.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginGroup(true); }
		public static void EndHorizontal() { EndGroup(); }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Type.maxWidth, maxWidth); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchWidth, expand ? 1 : 0); }
	}
}
