using UnityEngine;

/// <summary>
/// Debug printer for notable events, such as the player's dialogue choices.
/// </summary>
public static class ScreenPrinter
{
	public enum ScreenPrinterStyle
	{
		Choice
	}

	public static void Print(string text, ScreenPrinterStyle style, float duration)
	{
		Debug.Log("[" + style + "] " + text);
	}
}
