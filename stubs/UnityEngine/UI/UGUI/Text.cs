// Stand-in for Unity's Text (UnityEngine.UI): the string and font settings; preferred size measured with a plain per-character width.
namespace UnityEngine
{
	public enum HorizontalWrapMode
	{
		Wrap = 0,
		Overflow = 1
	}
}

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;
		[SerializeField]
		private int m_FontSize = 14;
		[SerializeField]
		private TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField]
		private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField]
		private float m_LineSpacing = 1f;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

		// A character is taken as half the font size wide, a line as 1.15 times it high (Arial's).
		private float CharWidth
		{
			get { return m_FontSize * 0.5f; }
		}

		public virtual float preferredHeight
		{
			get
			{
				float width = rectTransform != null ? rectTransform.sizeDelta.x : 0f;
				int lines = 0;
				foreach (string paragraph in m_Text.Split('\n'))
				{
					lines += m_HorizontalOverflow == HorizontalWrapMode.Wrap && width > 0 ? WrappedLines(paragraph, Mathf.Max(1, (int)(width / CharWidth))) : 1;
				}
				return lines * Mathf.Round(m_FontSize * 1.15f * m_LineSpacing);
			}
		}

		private static int WrappedLines(string paragraph, int charsPerLine)
		{
			int lines = 1;
			int used = 0;
			foreach (string word in paragraph.Split(' '))
			{
				int needed = used == 0 ? word.Length : used + 1 + word.Length;
				if (needed > charsPerLine && used > 0)
				{
					lines++;
					needed = word.Length;
				}
				used = needed;
			}
			return lines;
		}
	}
}
