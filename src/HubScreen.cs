using UnityEngine;

/// <summary>
/// A screen opened from the title that leads on to others: the options (audio, controls) and the
/// extras (credits, achievements). Back returns to the title.
/// </summary>
public class HubScreen : MenuScreen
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

		Hide(s);
		s.titleScreen.Show(s);
	}
}
