// Stand-in for Unity's TextMesh and Font (UnityEngine) with the text enums: text and layout kept as state.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object
	{
		public Material material;
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
		public int fontSize;
		public FontStyle fontStyle;
		public Font font;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public bool richText = true;
	}
}
