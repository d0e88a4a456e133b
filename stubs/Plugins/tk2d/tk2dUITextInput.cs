// Stand-in for 2D Toolkit's tk2dUITextInput: while focused, typed characters (Input.inputString) edit Text.
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour
{
	public string Text = "";

	public bool IsFocus { get; private set; }

	public void SetFocus(bool focus)
	{
		IsFocus = focus;
	}

	void Update()
	{
		if (!IsFocus)
		{
			return;
		}
		foreach (char c in Input.inputString)
		{
			if (c == '\b')
			{
				if (Text.Length > 0)
				{
					Text = Text.Substring(0, Text.Length - 1);
				}
			}
			else if (c != '\n' && c != '\r')
			{
				Text += c;
			}
		}
	}
}
