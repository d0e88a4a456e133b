/// <summary>
/// Platform kinds that Platforms.platform picks from at build time.
/// </summary>
public enum Platform
{
	Standalone,
	iOS,
	Android
}
