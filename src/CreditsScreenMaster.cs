/*
 * Shows the credits screen and starts its music on Start. Each frame it watches for escape from
 * either game or menu input. On escape it cleans up the scroller, stops the music, sets the main
 * menu's skip flag and loads the MainMenu scene.
 */
using UnityEngine;

public class CreditsScreenMaster : MonoBehaviour
{
	public CreditsScreen screen;
	public CreditsController creditsController;
	[SerializeField]
	string musicID;

	void Start()
	{
		screen.Show(null);
		
		AudioManager.Instance.PlayMusic(musicID, false);
	}
	
	void Cleanup()
	{
		creditsController.Cleanup();
		
		AudioManager.Instance.StopMusic();
	}
	
	void Update()
	{
		if(InputManagerGlobal.Instance.IsEscapePressedGame || InputManagerGlobal.Instance.IsEscapePressedMenu)
		{
			ReturnToMenu();
		}
	}
	
	void ReturnToMenu()
	{
		Cleanup();
		
		MainMenuPrimary.skipToDayRewindNotification = true;
		
		Application.LoadLevel("MainMenu");
	}
}
