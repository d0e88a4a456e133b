/*
 * Swaps the options screen for the controls screen when shown, and back when hidden. Back hides
 * this screen and reopens options.
 */
using UnityEngine;

public class ControlsScreen : MenuScreen 
{
	public override void Show(ScreenManager s)
	{
		base.Show(s);
		s.SetCurrentScreen(this, s);
		s.controlsScreen.gameObject.SetActive(true);
		s.optionsScreen.gameObject.SetActive(false);
	}
	
	public override void Hide(ScreenManager s)
	{		
		base.Hide(s);
		s.controlsScreen.gameObject.SetActive(false);
		s.optionsScreen.gameObject.SetActive(true);
	}
	
	public override void Back(ScreenManager s)
	{
		base.Back(s);
		
		Hide(s);
		s.optionsScreen.Show(s);
	}
}
