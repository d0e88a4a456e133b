// Stand-in for Unity's GUIStyle, GUIStyleState, GUIContent and GUISkin (UnityEngine): style state, and sizes measured with a plain per-character width.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public string name { get; set; } = string.Empty;
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			hover = new GUIStyleState { textColor = other.hover.textColor, background = other.hover.background };
			active = new GUIStyleState { textColor = other.active.textColor, background = other.active.background };
		}

		public static GUIStyle none
		{
			get { return new GUIStyle(); }
		}

		// A character is half the font size wide (12 when the size is 0, the default font's), a line 1.15 times it high.
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 12;
			string[] lines = (content == null || content.text == null ? string.Empty : content.text).Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Mathf.Max(longest, line.Length);
			}
			return new Vector2(longest * size * 0.5f, lines.Length * Mathf.Round(size * 1.15f));
		}

		public float CalcHeight(GUIContent content, float width)
		{
			Vector2 size = CalcSize(content);
			return wordWrap && width > 0 ? Mathf.Max(1, Mathf.CeilToInt(size.x / width)) * size.y : size.y;
		}
	}

	public class GUIContent
	{
		public string text { get; set; } = string.Empty;
		public Texture image { get; set; }
		public string tooltip { get; set; } = string.Empty;

		public static GUIContent none
		{
			get { return new GUIContent(); }
		}

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public sealed class GUISkin
	{
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
		public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea", wordWrap = true };
		public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
		public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
	}
}
