using UnityEngine;

/// <summary>
/// Story choice, opened from the title: a passport picks the story that MenuScreenManager's
/// PlayGame and ContinueGame start. Day rewind is offered once the main story is completed.
/// </summary>
public class PassportsScreen : MenuScreen
{
	public GameObject dayRewindButton;

	private MenuScreenManager menuScreenManager;

	public override void Show(ScreenManager s)
	{
		base.Show(s);
		s.SetCurrentScreen(this, s);
		menuScreenManager = s as MenuScreenManager;
		gameObject.SetActive(true);
		dayRewindButton.SetActive(SettingsManager.Settings.GetIsMainStoryCompleted());
	}

	public override void Hide(ScreenManager s)
	{
		base.Hide(s);
		gameObject.SetActive(false);
	}

	public override void Back(ScreenManager s)
	{
		base.Back(s);

		// currentScreen is still this screen here, so the title plays the suitcase close sound.
		Hide(s);
		s.titleScreen.Show(s);
	}

	/// <summary>
	/// Called by a passport button with the StoryManager.StoryTypes value of its story.
	/// </summary>
	public void ChooseStory(int storyType)
	{
		menuScreenManager.selectedStory = (StoryManager.StoryTypes)storyType;
	}
}
