using UnityEngine;

/// <summary>
/// The in-game pause menu, leading to the audio and controls screens. Back (Esc, or the resume
/// button) unpauses the game, which hides this screen through PauseScreenManager.TogglePauseScreen.
/// </summary>
public class PauseScreen : HubScreen
{
	public override void Back(ScreenManager s)
	{
		FindObjectOfType<GameLogic>().TogglePauseGame(false, true);
	}

	/// <summary>
	/// Unpauses first, so the time scale and the static pause flag are not carried into the menu.
	/// </summary>
	public void QuitToMainMenu()
	{
		GameLogic logic = FindObjectOfType<GameLogic>();
		logic.TogglePauseGame(false, true);
		logic.BackToMainMenu();
	}
}
