/*
 * Keeps a reference to each menu screen and tracks which one is current. SetCurrentScreen records
 * a screen and then resets it against the manager passed in. Default-button selection runs as a
 * coroutine: it waits one frame, finds a DefaultButton under the current screen, clears the
 * selection through the input module and selects that button. The suitcase, play, continue,
 * credits and shake hooks have empty bodies here, so subclasses supply their behaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ScreenManager : MonoBehaviour
{

	public MenuScreen currentScreen;
	public MenuScreen pauseScreen;
	public MenuScreen graphicsScreen;
	public MenuScreen optionsScreen;
	public MenuScreen titleScreen;
	public MenuScreen audioScreen;
	public MenuScreen extrasScreen;
	public MenuScreen controlsScreen;
	public MenuScreen dayRewindScreen;
	public MenuScreen creditsScreen;
	public MenuScreen achievementsScreen;
	public MenuScreen passportsScreen;
	public MenuScreen passportScreen;
	public MenuScreen introScreen;
	public MenuScreen introScreenSecond;
	public MenuScreen dayRewindWarningScreen;
	public MenuScreen dayRewindUnlockScreen;
	public MenuScreen newGameWarningScreen;	

    public MenuScreen resetDataConfirmationWarningScreen;

    public StandaloneInputModuleDyscourse inputMod;

    /// <summary>
    /// Assigns first and then calls Reset on the screen, so ms must not be null.
    /// </summary>
    public virtual void SetCurrentScreen(MenuScreen ms, ScreenManager s)

	{
		currentScreen = ms;
		currentScreen.Reset(s);
	}

	/// <summary>
	/// Unity's object truth test is also false for a destroyed screen, so a destroyed current
	/// screen returns null and logs, just like an unset one.
	/// </summary>
	public virtual MenuScreen GetCurrentScreen()
	{
		if (currentScreen)
			return currentScreen;

		Debug.Log("NO ACTIVE SCREEN");
		return null;
	}

	public virtual void SelectDefaultButton()
	{
		StartCoroutine(SelectDefaultButtonInternal());
	}

	/// <summary>
	/// Resumes on the next frame. GetComponentInChildren also checks the screen's own object and
	/// skips inactive children by default. If no DefaultButton is found, or it has no Button, the
	/// selection is left untouched.
	/// </summary>
	IEnumerator SelectDefaultButtonInternal()
	{
       
        yield return null;
        DefaultButton defaultButton = currentScreen.gameObject.GetComponentInChildren<DefaultButton>();
        if (defaultButton)
        {
            DeselectAllButtonsInCurrentScreenInternal();

            if (defaultButton.GetComponent<Button>() != null)
            {
                Button b = defaultButton.GetComponent<Button>();
                inputMod.SelectButton(b.gameObject);
            }
        }
    }


     public void ApplyDefaultButton( Button b )
    {
        inputMod.SelectButton(b.gameObject);
    }

    IEnumerator ApplyDefaultButtonInternal(Button b)
    {
        yield return null;
        DeselectAllButtonsInCurrentScreenInternal();
        inputMod.SelectButton(b.gameObject);
    }



    void DeselectAllButtonsInCurrentScreenInternal()
    {
        inputMod.DeselectButtons();
    }

    public virtual void SetSuitcase(bool open)
	{
	}

    public virtual void HideSuitcase()
    {
    }

    public virtual void PlayGame()
	{
	}

	public virtual void ContinueGame()
	{
	}

	public virtual void StopCredits()
	{
	}

	public virtual void LessShake (bool doLessShake)
	{
	}

}
