/*
 * Fills the stat panels once from a list left in ServerStats, clearing that shared field so the
 * data is consumed a single time. Panels without a matching entry are hidden. When
 * GameLogic.IS_PAX_BUILD is set, it also picks the button letter and pin sprites. Update loads
 * MainMenu on Left Shift plus Escape, first tearing down the tk2d UI manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatsScreenMenu : MonoBehaviour 
{

    public StatInfoPanel[] panels;

	public tk2dSprite buttonLetterSprite;
	public tk2dSprite buttonVisualSprite;

	bool goBackToStart;

	void Start()
    {
        BuildStats();
    }

    void BuildStats()
    {
		List<DisplayStats> list = ServerStats.endScreenDisplayStats;
		ServerStats.endScreenDisplayStats = null; //clear
		
        int i;
        DisplayStats temp;

        for (i = 0; i < panels.Length; i++)
        {
            if (list != null && i < list.Count)
            {
                temp = list[i];
                // i % 4 < 2 alternates icon sides in pairs: panels 0 and 1 have the icon on the
                // left, 2 and 3 on the right, 4 and 5 on the left again.
                panels[i].Setup(temp.description, temp.graphicPath, temp.percentRounded, (i%4 < 2));
            }
            else
            {
                panels[i].gameObject.SetActive(false);
            }
        }


		//PAX
		if(GameLogic.IS_PAX_BUILD)
		{
			string letterPAX = ServerStats.endScreenButtonLetter;
			ServerStats.endScreenButtonLetter = string.Empty; //clear
			
			// An empty letter logs an error and falls back to "A".
			if(letterPAX == string.Empty)
			{
				Debug.LogError("Button Letter not set there is an error");
				letterPAX = "A";
			}
			
			buttonLetterSprite.spriteId = buttonLetterSprite.GetSpriteIdByName("stat_screen_letter"+letterPAX);
			buttonVisualSprite.spriteId = buttonLetterSprite.GetSpriteIdByName("button_pin_"+letterPAX);
		}
    }
	
	void Update()
	{
		//Start over
		//Hack for the booth to get back.
		if(goBackToStart == false && Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.Escape))
		{
			// The flag stops the load from being requested again on later frames while the keys
			// stay held.
			goBackToStart = true;

			//Clean up UI manager
			tk2dUIManager uiManager = FindObjectOfType(typeof(tk2dUIManager)) as tk2dUIManager;
			if(uiManager != null)
			{
				uiManager.ClearAllCameras();
				Destroy(uiManager.gameObject);
			}
			Application.LoadLevel("MainMenu");
		}
	}

}
