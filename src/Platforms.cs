/// <summary>
/// The platform the game was built for.
/// </summary>
public static class Platforms
{
#if UNITY_ANDROID
	public static readonly Platform platform = Platform.Android;
#elif UNITY_IOS
	public static readonly Platform platform = Platform.iOS;
#else
	public static readonly Platform platform = Platform.Standalone;
#endif

	public static bool IsiOS
	{
		get { return platform == Platform.iOS; }
	}
}
