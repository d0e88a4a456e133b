using UnityEngine;

/// <summary>
/// Screen manager of the main menu: shows the suitcase, starts the game with the story chosen on
/// the passports screen, stops the credits and calms the menu camera's sway.
/// </summary>
public class MenuScreenManager : ScreenManager
{
	public GameObject suitcase;
	public CreditsController creditsController;
	public CameraHandyCamMotion menuCameraMotion;
	public float lessShakeSwaySpeed = 0.1f;

	public StoryManager.StoryTypes selectedStory = StoryManager.StoryTypes.RitaStory;

	public override void SetSuitcase(bool open)
	{
		suitcase.SetActive(open);
	}

	public override void HideSuitcase()
	{
		SetSuitcase(false);
	}

	public override void PlayGame()
	{
		StartGame(GameLogic.GameLoadTypes.NewGameFromMenu);
	}

	public override void ContinueGame()
	{
		StartGame(GameLogic.GameLoadTypes.ContinueGameFromMenu);
	}

	private void StartGame(GameLogic.GameLoadTypes loadType)
	{
		GameLogic.SetupFromMainMenu(loadType, selectedStory);
		Application.LoadLevel("Game");
	}

	public override void StopCredits()
	{
		creditsController.Cleanup();
	}

	public override void LessShake(bool doLessShake)
	{
		if (doLessShake)
		{
			menuCameraMotion.SetSwaySpeed(lessShakeSwaySpeed);
		}
		else
		{
			menuCameraMotion.ResetSwaySpeed();
		}
	}
}
