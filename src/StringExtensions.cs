using System.Globalization;

/// <summary>
/// Float parsing that ignores the machine's culture, so "1.5" always reads as one and a half.
/// </summary>
public static class StringExtensions
{
	public static bool TryParseFloatInvariantCulture(this string s, out float value)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>
	/// Gives 0 for empty or unreadable text.
	/// </summary>
	public static float ParseFloatInvariantCulture(string s)
	{
		float value;
		TryParseFloatInvariantCulture(s, out value);
		return value;
	}
}
