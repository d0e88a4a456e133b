/*
 * Replaces the extras screen with credits and hides the suitcase. Hiding stops the credits and
 * restores extras and the suitcase.
 */
using UnityEngine;

public class CreditsScreen : MenuScreen 
{
	public override void Show(ScreenManager s)
	{
		base.Show(s);

		// With no screen manager, only this object is activated.
		if(s != null)
		{
			s.SetCurrentScreen(this, s);
			s.creditsScreen.gameObject.SetActive(true);
			s.extrasScreen.gameObject.SetActive(false);
			s.SetSuitcase(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	public override void Hide(ScreenManager s)
	{
		base.Hide(s);

		s.StopCredits();

		s.creditsScreen.gameObject.SetActive(false);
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
