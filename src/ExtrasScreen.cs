using UnityEngine;

/// <summary>
/// Extras hub; opens from the title and leads to the credits and achievements screens.
/// </summary>
public class ExtrasScreen : MenuScreen
{
	public override void Show(ScreenManager s)
	{
		base.Show(s);
		s.SetCurrentScreen(this, s);
		s.extrasScreen.gameObject.SetActive(true);
	}

	public override void Hide(ScreenManager s)
	{
		base.Hide(s);
		s.extrasScreen.gameObject.SetActive(false);
	}

	public override void Back(ScreenManager s)
	{
		base.Back(s);

		Hide(s);
		s.titleScreen.Show(s);
	}
}
