/*
 * Moves game state between the live variable system in GlobalStorage and SaveStateData records
 * handled by SaveLoad. Save first records a day-start checkpoint if the day number has risen since
 * the last save, stamps SaveTimestamp, then stores the set tracking variables together with all
 * day checkpoints. Restore loads a record and, if no variable system exists yet, builds one for
 * the story type saved in it before copying values in. RevertToPreviousDay rewrites a loaded
 * record so that a chosen day's checkpoint becomes its current variables.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveStateController {

	public static void Save(bool allowEditorAutoReload = true)
	{
		// The checkpoint is taken first, so a new day's snapshot is already in
		// DayStartVariableStates when SavedDays is assigned below.
		AddStartingDayStateIfRequired();

		// The Variables dictionary indexer throws if no SaveTimestamp variable exists.
		GlobalStorage.Instance.WorldData.VariableSystem.Variables["SaveTimestamp"].SetValText(GetCurrentTimestamp());

		SaveStateData data = new SaveStateData();
		data.StoreVariables(GlobalStorage.Instance.WorldData.VariableSystem.Variables);
		// Assigns the same list object WorldData holds, not a copy.
		data.SavedDays = GlobalStorage.Instance.WorldData.DayStartVariableStates;

		SaveLoad.Save(data);
	}


	public static void Restore(StoryManager.StoryTypes storyType)
	{
		SaveStateData data = SaveLoad.Load(storyType);

		// The variable system is built only when none exists; otherwise the loaded values
		// overwrite those of the existing system.
		if(GlobalStorage.Instance.WorldData.VariableSystem == null)
		{
			StoryManager.StoryTypes savedStoryType = StoryManager.GetStoryTypeFromSaveStateData(data);
			GlobalStorage.Instance.WorldData.SetVariableSystem(new VariableSystem(savedStoryType, true));

			// When they differ, the caller's story type is kept over the saved one.
			if(savedStoryType != storyType)
			{
				Debug.LogError("Conflict! Saved Story Type does is not set to actual story type, overriding");
				GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("ActiveStoryIndex").InternalSetValNumber((int)storyType);
			}

			GlobalStorage.Instance.WorldData.VariableSystem.SetupConditionalListeners();
		}
		RestoreFromSaveStateData(data);
	}

	public static void RestoreFromSaveStateData(SaveStateData data)
	{
		// VariableSystem must already be set; variables not in the record keep their current
		// values.
		data.RestoreVariables(GlobalStorage.Instance.WorldData.VariableSystem.Variables);
		GlobalStorage.Instance.WorldData.DayStartVariableStates = data.SavedDays;
	}
	public static void SaveTesting(StoryManager.StoryTypes storyType)
	{
		Debug.Log("Making Testing Save");
		SaveLoad.CopySaveToTestSave(storyType);
	}


	public static void RestoreTesting()
	{
		// Works like Restore, but the story type read from the save is never checked against
		// anything.
		SaveStateData data = SaveLoad.LoadTestingSave();

		if(GlobalStorage.Instance.WorldData.VariableSystem == null)
		{
			StoryManager.StoryTypes savedStoryType = StoryManager.GetStoryTypeFromSaveStateData(data);
			GlobalStorage.Instance.WorldData.SetVariableSystem(new VariableSystem(savedStoryType, true));
			GlobalStorage.Instance.WorldData.VariableSystem.SetupConditionalListeners();
		}
		
		data.RestoreVariables(GlobalStorage.Instance.WorldData.VariableSystem.Variables);
		GlobalStorage.Instance.WorldData.DayStartVariableStates = data.SavedDays;
	}

	
	private static void AddStartingDayStateIfRequired()
	{
		// A DayNum that was never set counts as day 1. Example: LastSavedDay 0 on day 3 records 3
		// with no snapshot; a later save on day 4 snapshots every set tracking variable as day 4's
		// start; further saves on day 4 add nothing.
		int numericDayValue = 1;

		VariableObject dayNumVariable = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("DayNum");
		if(dayNumVariable.WasSet)
		{
			numericDayValue = dayNumVariable.GetValNumber();
			Debug.Log("CurrDayNum:" + numericDayValue);
		}

		if(GlobalStorage.Instance.WorldData.LastSavedDay <= 0)
		{
			GlobalStorage.Instance.WorldData.LastSavedDay = numericDayValue;
		}
		else if(numericDayValue > GlobalStorage.Instance.WorldData.LastSavedDay)
		{
			Debug.Log("New Day Checkpoint");
			GlobalStorage.Instance.WorldData.LastSavedDay = numericDayValue;

			SaveVariableState saveVarState;
			Dictionary<string, VariableObject> allVariables = GlobalStorage.Instance.WorldData.VariableSystem.Variables;
			List<SaveVariableState> savedVariables = new List<SaveVariableState>();

			foreach(VariableObject variableObject in allVariables.Values)
			{
				if(variableObject.WasSet && variableObject.IsTrackingVariable)
				{
					saveVarState = new SaveVariableState();
					saveVarState.Store(variableObject);
					savedVariables.Add(saveVarState);
				}
			}

			SaveDayStartVariableState saveDayStartVarState = new SaveDayStartVariableState();
			saveDayStartVarState.dayNum = numericDayValue;
			saveDayStartVarState.SavedVariables = savedVariables;
			GlobalStorage.Instance.WorldData.DayStartVariableStates.Add(saveDayStartVarState);
			Debug.Log("Add new Day:" + GlobalStorage.Instance.WorldData.DayStartVariableStates);
		}
	}


	public static void RevertToPreviousDay(int dayNum, SaveStateData data)
	{
		SaveDayStartVariableState saveDayState = null;
		for(int i=0; i < data.SavedDays.Count; ++i)
		{
			if(data.SavedDays[i].dayNum == dayNum)
			{
				saveDayState = data.SavedDays[i];
				break;
			}
		}

		// Day 1 may have no checkpoint; reverting to it clears SavedVariables. The record is
		// changed in place and saved, and the live WorldData is not touched.
		if(saveDayState != null || dayNum == 1)
		{
			if(saveDayState != null)
			{
				data.SavedVariables = saveDayState.SavedVariables;
			}
			else
			{
				data.SavedVariables.Clear();
			}

			// Drops checkpoints for later days; the i-- re-checks the entry that RemoveAt moves
			// into the current slot.
			for(int i=0; i < data.SavedDays.Count; ++i)
			{
				if(data.SavedDays[i].dayNum > dayNum)
				{
					data.SavedDays.RemoveAt(i);
					i--;
				}
			}

			SaveLoad.Save(data);
		}
		else
		{
			Debug.LogError("Unable to revert to previous day because it was not found");
		}
	}

	public static void BackupCompletedSaveGame(StoryManager.StoryTypes storyType)
	{
		//save the data to the server if necessary
    	bool sendToServer = GameLogic.SEND_COMPLETED_STATES_TO_SERVER;
    	if(Application.isEditor)
    	{
    		sendToServer = false;
    	}
		sendToServer = false;
    	SaveLoad.BackupCompletedSaveGame(sendToServer, storyType);
	}
	
	
	private static string GetCurrentTimestamp()
	{
		string val;
		
	    // Uses local time in the current culture's short date and time formats, so the text
	    // differs from one system culture to another.
	    System.DateTime time = System.DateTime.Now;
	    val = time.ToShortDateString() + " - " + time.ToShortTimeString();
		
		return val;
	}		
}
