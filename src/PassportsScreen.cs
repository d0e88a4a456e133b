using UnityEngine;

/// <summary>
/// Story choice, opened from the title: a passport picks the story that MenuScreenManager's
/// PlayGame and ContinueGame start. Day rewind is offered once the main story is completed.
/// </summary>
public class PassportsScreen : HubScreen
{
	public GameObject dayRewindButton;

	private MenuScreenManager menuScreenManager;

	public override void Show(ScreenManager s)
	{
		base.Show(s);
		menuScreenManager = s as MenuScreenManager;
		dayRewindButton.SetActive(SettingsManager.Settings.GetIsMainStoryCompleted());
	}

	/// <summary>
	/// Called by a passport button with the StoryManager.StoryTypes value of its story.
	/// </summary>
	public void ChooseStory(int storyType)
	{
		menuScreenManager.selectedStory = (StoryManager.StoryTypes)storyType;
	}
}
