/*
 * Title menu that swings a suitcase lid on a hinge. Showing the menu tweens the hinge closed, and
 * hiding it tweens the hinge open. All input stays locked until each half-second tween finishes.
 */
using UnityEngine;

public class TitleScreen : MenuScreen
{
	public Transform suitcaseHinge;
	ScreenManager sLocal;
	/// <summary>
	/// Never assigned here, so it keeps its default of 0 and closing returns the hinge to an X
	/// angle of 0.
	/// </summary>
	float closedSuitcaseRot;
	float openSuitcaseRot = -61.0f;

	public override void Show(ScreenManager s)
	{
		base.Show(s);

        // Reads the previous screen before SetCurrentScreen overwrites it, so the closing sound
        // plays only when arriving from a PassportsScreen.
        if (s.currentScreen as PassportsScreen)
        {
            AudioManager.Instance.Play2D(MenuSounds.Instance.suitcaseSwingClosed);
        }

        s.SetCurrentScreen(this, s);

		s.titleScreen.gameObject.SetActive(true);
		s.optionsScreen.gameObject.SetActive(false);

        s.SetSuitcase(true);

        Go.to(suitcaseHinge, 0.5f, new GoTweenConfig()
        .localRotation(new Vector3(closedSuitcaseRot, 0, 0)).setEaseType(GoEaseType.QuartIn)
        .onComplete(CloseSuitcaseComplete)
        );

        // CloseSuitcaseComplete releases this lock.
        InputManagerGlobal.Instance.lockAllInput = true ;
	}

	public override void Hide(ScreenManager s)
	{
		base.Hide(s);

        Go.to(suitcaseHinge, 0.5f, new GoTweenConfig()
			.localRotation(new Vector3(openSuitcaseRot, 0, 0)).setEaseType(GoEaseType.QuartIn)
			.onComplete(OpenSuitcaseComplete)
			);

		// Kept because the tween callback receives only the tween and still needs the manager.
		sLocal = s;
        InputManagerGlobal.Instance.lockAllInput = true;
    }

    void CloseSuitcaseComplete(AbstractGoTween tween)
    {
        InputManagerGlobal.Instance.lockAllInput = false;
    }

    /// <summary>
    /// The title screen is deactivated and the suitcase is set open only once the lid has finished
    /// swinging.
    /// </summary>
    void OpenSuitcaseComplete(AbstractGoTween tween)
    {
        InputManagerGlobal.Instance.lockAllInput = false;

        sLocal.titleScreen.gameObject.SetActive(false);
        sLocal.SetSuitcase(false);
    }


    public override void Back(ScreenManager s)
	{
		base.Back(s);
    }

	public void QuitGame()
	{
		Debug.Log("Quitting game...");
		Application.Quit();
	}
}
