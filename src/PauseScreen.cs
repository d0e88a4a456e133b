using UnityEngine;

/// <summary>
/// The in-game pause menu. Back (Esc, or the resume button) unpauses the game, which hides this
/// screen through PauseScreenManager.TogglePauseScreen.
/// </summary>
public class PauseScreen : MenuScreen
{
	public override void Show(ScreenManager s)
	{
		base.Show(s);
		s.SetCurrentScreen(this, s);
		gameObject.SetActive(true);
	}

	public override void Hide(ScreenManager s)
	{
		base.Hide(s);
		gameObject.SetActive(false);
	}

	public override void Back(ScreenManager s)
	{
		base.Back(s);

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
