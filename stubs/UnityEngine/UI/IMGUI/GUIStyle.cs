// Stand-in for Unity's GUIStyle, GUIContent and GUISkin (UnityEngine): named styles, and sizes measured with a plain per-character width.
namespace UnityEngine
{
	public class GUIStyle
	{
		public string name { get; set; } = string.Empty;
		public int fontSize { get; set; }

		public GUIStyle() { }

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
	}

	public class GUIContent
	{
		public string text { get; set; } = string.Empty;

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	public sealed class GUISkin
	{
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
	}
}
