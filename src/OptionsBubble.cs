/*
 * Presents dialog choices on a fixed row of buttons, lets the player scroll with up/down or click,
 * and reports the picked entry through OnChoice half a second later. SetChoices fills the buttons,
 * opens input and selects the first choice. ChangeSelectedIndexTo wraps the index and swaps
 * default and hover sprites. ChoiceSelected hides the other buttons, colours the chosen one and
 * schedules DoOnChoice. A non-null pickedEntry blocks further input until DoOnChoice clears it.
 */
using UnityEngine;
using System.Collections.Generic;


public class OptionsBubble : WorldUIOverlayItem {

	//Thes buttons need to be in order L->R
	public OptionDialogButton[] optionDialogBtns;
	public System.Action<DialogEntryObject> OnChoice;

	private DialogEntryObject pickedEntry;
	public Color defaultOptionColor;
	public Color hoverOptionColor;
	public Color selectedOptionColor;
	private int selectedIndex;

	private bool isTakingInput = false;

	/// <summary>
	/// Last valid selection index, set to choices.Count-1 by SetChoices.
	/// </summary>
	private int maxIndex = 2;

	private List<Alienware.FXLight> lights;

	public bool IsTakingInput
	{
		get{ return isTakingInput;}
	}
    #region Unity Callbacks
    void OnEnable()
    {
        foreach (tk2dUITextAndItem item in optionDialogBtns)
        {
			// Subscribed here and removed in OnDisable, so a disabled bubble ignores clicks and
			// handlers don't pile up on re-enable.
			item.uiItem.OnDownUIItem += OnChoiceClicked;
        }
    }
    void OnDisable()
    {
        foreach (tk2dUITextAndItem item in optionDialogBtns)
        {
			item.uiItem.OnDownUIItem -= OnChoiceClicked;
        }
    }
    #endregion

	public void SetChoices(List<DialogEntryObject> choices)
	{

		for(int i = 0; i < optionDialogBtns.Length;i++)
		{
			optionDialogBtns[i].defaultSprite.color = defaultOptionColor;
			optionDialogBtns[i].hoverSprite.color = hoverOptionColor;
			optionDialogBtns[i].defaultSprite.gameObject.SetActive(true);
			optionDialogBtns[i].hoverSprite.gameObject.SetActive(false);
			OptionDialogButton current = optionDialogBtns[i];
			// Buttons beyond the number of choices are hidden.
			if(i >= choices.Count)
			{
				current.gameObject.SetActive(false);
			}
			else
			{
				current.gameObject.SetActive(true);
                string menuText = choices[i].GetMenuTextFormatted();
                // An empty menu text falls back to the dialogue text.
                if (menuText == string.Empty)
                {
                    Debug.LogWarning("No Menu Text Set, using Dialog Text as backup. Info: " + choices[i].ToString());
                    menuText = choices[i].GetDialogueTextFormatted();
                }
				current.SetOptionText(menuText);
				current.DialogEntryObj = choices[i];
			}
		}
		maxIndex = choices.Count-1;
		pickedEntry = null;
		isTakingInput = true;

		SetAlienwareLighting();

		ChangeSelectedIndexTo(0);
	}

	void SetAlienwareLighting() 
	{
		if(AlienFX.isLoaded) 
		{
			if (lights == null) 
			{
				// The light list is fetched once and then reused.
				lights = AlienFX.GetLightsByPosition(AlienFXManagedWrapper.LFX_Position.LFX_ALL);
			}
			foreach(Alienware.FXLight light in lights) 
			{
				light.color = DialogBubble.RITA_DEFAULT_LIGHT_COLOR;
			}
		}
	}

	void OnChoiceClicked (tk2dUIItem uiItem)
	{
		// As with the keys in Update: only while choices are open and nothing is picked yet.
		if(isTakingInput && pickedEntry == null)
		{
			ChoiceSelected(GetChoiceFromUIItem(uiItem));
		}
	}
    public virtual void ChoiceSelected(DialogEntryObject choice)
    {
        
        // Auto-close is cancelled on the pickups controller when it has an active conversation,
        // otherwise on the main conversation controller.
        if(null != GlobalStorage.Instance.PickupsConversationController.GetActiveConversation() )
		{	
			GlobalStorage.Instance.PickupsConversationController.CancelAutoClose();	
		}else
		{
			GlobalStorage.Instance.ConversationController.CancelAutoClose();	
		}
		pickedEntry = choice;
		foreach(OptionDialogButton item in optionDialogBtns)
		{
			// Compares entries by reference and hides every button not holding the chosen one.
			if(item.DialogEntryObj != choice)
			{
				item.gameObject.SetActive(false);
			}
			else
			{
				item.defaultSprite.color = selectedOptionColor;
				item.hoverSprite.color = selectedOptionColor;
				
                ScreenPrinter.Print(item.DialogEntryObj.MenuText, ScreenPrinter.ScreenPrinterStyle.Choice, -1);
            }
		}

		// OnChoice fires 0.5 s later through TimeManager.InvokeRealtime, leaving the highlighted
		// choice on screen meanwhile.
		TimeManager.InvokeRealtime(DoOnChoice,.5f);
	}
	void DoOnChoice()
	{
		isTakingInput = false;
		if(OnChoice != null)
		{
			OnChoice(pickedEntry);
		}
		pickedEntry = null;
	}
    public void DoAutoChoice()
    {
        // Closes input and drops the picked entry without calling OnChoice.
        isTakingInput = false;
        pickedEntry = null;
    }
	DialogEntryObject GetChoiceFromUIItem(tk2dUIItem uiItem)
	{
		foreach(OptionDialogButton opbtn in optionDialogBtns)
		{
			if(opbtn.uiItem == uiItem)
			{
				return opbtn.DialogEntryObj;
			}
		}
		return null;
	}
	void Update()
	{
		if(isTakingInput && pickedEntry== null)
		{
			if(!GameLogic.IsGamePaused)
			{
				if(InputManagerGlobal.Instance.SingleClickUp)
				{
					ChangeSelectedIndexTo(selectedIndex-1);
				}
				if(InputManagerGlobal.Instance.SingleClickDown)
				{
					ChangeSelectedIndexTo(selectedIndex+1);
				}
				// Setting ReadyForButton to false starts UIManager's 0.6 s cooldown, so the same
				// press isn't accepted again right away.
				if(InputManagerGlobal.Instance.IsActionPressed && UIManager.instance.ReadyForButton)
				{
					UIManager.instance.ReadyForButton = false; // Should probably be removed.. just propagating old logic.
					ChoiceSelected(optionDialogBtns[selectedIndex].DialogEntryObj);
					AudioManager.Instance.Play2D(GameSounds.Instance.playerChoice);
				}
			}
		}
		// Runs every frame, even when input is closed, as the hook for subclasses.
		ExtraUpdate();

	}
    protected virtual void ExtraUpdate()
    {

    }
	private void ChangeSelectedIndexTo(int v)
	{
		int newIndex = v;
		// Wraps around: with three choices maxIndex is 2, so Up from 0 goes to 2 and Down from 2
		// goes to 0.
		if(newIndex < 0)
		{
			newIndex = maxIndex;
		}
		if(newIndex > maxIndex)
		{
			newIndex = 0;
		}
		selectedIndex = newIndex;
		for(int i = 0; i < optionDialogBtns.Length; i++)
		{
			optionDialogBtns[i].defaultSprite.gameObject.SetActive(i != newIndex);
			optionDialogBtns[i].hoverSprite.gameObject.SetActive(i == newIndex);
		}
		// The scroll sound also plays on the initial selection made by SetChoices.
		AudioManager.Instance.Play2D(GameSounds.Instance.playerChoiceScroll);
	}

}
