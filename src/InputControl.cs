/// <summary>
/// The game's own input settings. Declared in the global namespace, so it is the InputControl that
/// files with "using InControl;" see.
/// </summary>
public static class InputControl
{
	public static bool isCustomMenuJoystickConfig;
}
