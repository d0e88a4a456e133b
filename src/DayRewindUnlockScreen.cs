/*
 * Deactivates the serialized title screen in Awake. While this screen is shown, pressing the
 * action input calls Back, which hides this screen and shows the title screen.
 */
using UnityEngine;

public class DayRewindUnlockScreen : MenuScreen 
{
	[SerializeField]
	private TitleScreen titleScreen;

	private ScreenManager screenManager;

	private void Awake()
	{
		titleScreen.gameObject.SetActive(false);
	}

	public override void Show(ScreenManager s)
	{
		base.Show(s);
		s.SetCurrentScreen(this, s);
		screenManager = s;

		s.dayRewindUnlockScreen.gameObject.SetActive(true);
	}

	public override void Hide(ScreenManager s)
	{
		base.Hide(s);
		s.dayRewindUnlockScreen.gameObject.SetActive(false);
		// Hide alone already makes the title screen current, before Back shows it.
		s.SetCurrentScreen(s.titleScreen, s);
	}
	
	public override void Back(ScreenManager s)
	{
		base.Back(s);

		Hide(s);
		s.titleScreen.Show(s);
	}

	private void Update()
	{
		if (!isScreenActive)
		{
			return;
		}

		if (InputManagerGlobal.Instance.IsActionPressed)
		{
			Back(screenManager);
		}
	}
}
