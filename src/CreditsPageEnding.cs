/*
 * On Awake, makes the serialized menu screen current in the screen manager, then shows it.
 */
using UnityEngine;

public class CreditsPageEnding : MonoBehaviour
{
	[SerializeField]
	ScreenManager sm;
	[SerializeField]
	MenuScreen menuScreen;
	
	void Awake()
	{
		sm.SetCurrentScreen(menuScreen, sm);
		menuScreen.Show(sm);
	}
}
