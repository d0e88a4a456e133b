/*
 * Swaps the extras screen for the achievements screen and back, and hides the suitcase while
 * achievements are open. Back hides this screen and reopens extras.
 */
using UnityEngine;

public class AchievementsScreen : MenuScreen 
{
	public override void Show(ScreenManager s)
	{
		base.Show(s);

		s.SetCurrentScreen(this, s);
		s.achievementsScreen.gameObject.SetActive(true);
		s.extrasScreen.gameObject.SetActive(false);
		s.SetSuitcase(false);
	}

	public override void Hide(ScreenManager s)
	{
		base.Hide(s);

		s.achievementsScreen.gameObject.SetActive(false);
		s.extrasScreen.gameObject.SetActive(true);
		s.SetSuitcase(true);
	}

	public override void Back(ScreenManager s)
	{
		base.Back(s);

		Hide(s);
		s.extrasScreen.Show(s);
	}
}
