using UnityEngine;

/// <summary>
/// Screen manager of the game scene's pause menu. GameLogic.TogglePauseGame shows and hides the
/// pause screen through TogglePauseScreen.
/// </summary>
public class PauseScreenManager : ScreenManager
{
	public void TogglePauseScreen(bool doPause)
	{
		if (doPause)
		{
			pauseScreen.Show(this);
		}
		else
		{
			pauseScreen.Hide(this);
		}
	}
}
