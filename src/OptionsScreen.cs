using UnityEngine;

/// <summary>
/// Options hub; opens from the title and leads to the audio and controls screens.
/// </summary>
public class OptionsScreen : MenuScreen
{
	public override void Show(ScreenManager s)
	{
		base.Show(s);
		s.SetCurrentScreen(this, s);
		s.optionsScreen.gameObject.SetActive(true);
	}

	public override void Hide(ScreenManager s)
	{
		base.Hide(s);
		s.optionsScreen.gameObject.SetActive(false);
	}

	public override void Back(ScreenManager s)
	{
		base.Back(s);

		Hide(s);
		s.titleScreen.Show(s);
	}
}
