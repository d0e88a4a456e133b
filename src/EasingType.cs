/// <summary>
/// The curves Easing knows.
/// </summary>
public enum EasingType
{
	Sine
}
