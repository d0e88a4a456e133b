using UnityEngine;

/// <summary>
/// Overlay on the day rewind screen asking to confirm the rewind. Confirming cuts the save back to
/// the chosen day and continues the game from it; Back returns to the day rewind screen.
/// </summary>
public class DayRewindWarningScreen : MenuScreen
{
	private int dayNum;
	private SaveStateData data;
	private ScreenManager screenManager;

	public void SetDayNumAndSaveData(int dayNum, SaveStateData data)
	{
		this.dayNum = dayNum;
		this.data = data;
	}

	public override void Show(ScreenManager s)
	{
		base.Show(s);
		screenManager = s;
		s.SetCurrentScreen(this, s);
		s.dayRewindWarningScreen.gameObject.SetActive(true);
	}

	public override void Hide(ScreenManager s)
	{
		base.Hide(s);
		s.dayRewindWarningScreen.gameObject.SetActive(false);
		// The day rewind screen's Show only reselects its button while it is open, so it is made
		// current here.
		s.SetCurrentScreen(s.dayRewindScreen, s);
	}

	public override void Back(ScreenManager s)
	{
		base.Back(s);

		Hide(s);
		s.dayRewindScreen.Show(s);
	}

	/// <summary>
	/// Day rewind is RitaStory only, as DayRewindScreen loads that story's save; day 1 is a new game.
	/// Hiding the day rewind screen destroys the GlobalStorage its preview filled, so the game
	/// builds its own.
	/// </summary>
	public void ConfirmDayRewind()
	{
		SaveStateController.RevertToPreviousDay(dayNum, data);
		screenManager.dayRewindScreen.Hide(screenManager);
		GameLogic.GameLoadTypes loadType = (dayNum == 1) ? GameLogic.GameLoadTypes.NewGameFromMenu : GameLogic.GameLoadTypes.ContinueGameFromMenu;
		GameLogic.SetupFromMainMenu(loadType, StoryManager.StoryTypes.RitaStory);
		Application.LoadLevel("Game");
	}
}
