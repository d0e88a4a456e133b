using System;

/// <summary>
/// Easing curves over -1..1; each is odd, so a negative input mirrors the positive one.
/// Sine is the only curve.
/// </summary>
public static class Easing
{
	public static float EaseOut(float t, EasingType type)
	{
		return (float)Math.Sin(t * Math.PI / 2.0);
	}

	/// <summary>
	/// The inverse of EaseOut: EaseOutInverse(EaseOut(t)) == t.
	/// </summary>
	public static float EaseOutInverse(float t, EasingType type)
	{
		return (float)(Math.Asin(Math.Max(-1.0, Math.Min(1.0, t))) * 2.0 / Math.PI);
	}
}
