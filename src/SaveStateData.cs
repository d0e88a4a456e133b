/*
 * XML save record: SavedVariables holds the set tracking variables as name and value-string pairs,
 * and SavedDays holds the day-start checkpoints. StoreVariables fills SavedVariables from the live
 * dictionary, and RestoreVariables writes values back by name. RestoreVariablesFromDayInternal
 * clears every live variable before it applies one day's checkpoint.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
[XmlRoot("SaveData")]
public class SaveStateData {

	public List<SaveVariableState> SavedVariables = new List<SaveVariableState>();

	public List<SaveDayStartVariableState> SavedDays = new List<SaveDayStartVariableState>();

    /// <summary>
    /// A linear search in which the first match wins; a missing name logs a warning and returns an
    /// empty string, so callers cannot tell it apart from a stored empty value.
    /// </summary>
    public string ManuallyGetVariableFromSaveStateByName(string name)
    {
        for (int i = 0; i < SavedVariables.Count; ++i)
        {
            if (SavedVariables[i].name == name)
            {
                return SavedVariables[i].valueStr;
            }
        }
        UnityEngine.Debug.LogWarning("Variable not found:" + name);
        return string.Empty;
    }

	public void StoreVariables(Dictionary<string, VariableObject> variables)
	{
		// Cleared first so that repeated stores replace the list rather than append to it;
		// variables that are unset or not tracked are left out.
		SavedVariables.Clear();

		SaveVariableState saveVarState;
		foreach(VariableObject variableObject in variables.Values)
		{
			if(variableObject.WasSet && variableObject.IsTrackingVariable)
			{
				saveVarState = new SaveVariableState();
				saveVarState.Store(variableObject);
				SavedVariables.Add(saveVarState);
			}
		}
	}

	public void RestoreVariables(Dictionary<string, VariableObject> variables)
	{
		VariableObject tempVarRef;
		foreach(SaveVariableState saveVarState in SavedVariables)
		{
			if(variables.TryGetValue(saveVarState.name, out tempVarRef))
			{
				// Each string is parsed using the variable's existing type.
				tempVarRef.InternalSetValUsingExistingObjectType(saveVarState.valueStr);
			}
			else
			{
				UnityEngine.Debug.LogError("Unknown variable in saved state:" + saveVarState.name);
			}
		}
	}


	public void RestoreVariablesFromDayInternal(Dictionary<string, VariableObject> variables, int dayNum)
	{		
		VariableObject tempVarRef;
		SaveDayStartVariableState savedDayState = null;
		foreach(SaveDayStartVariableState thisSavedDayState in SavedDays)
		{
			if(thisSavedDayState.dayNum == dayNum)
			{
				savedDayState = thisSavedDayState;
				break;
			}		
		}

		//need to reset all variables
		foreach(VariableObject varObject in variables.Values){varObject.InternalClearVariable();}

		// Every variable has already been cleared, even when no checkpoint matches; day 1 without
		// a checkpoint starts from that cleared state, and any other missing day also stays
		// cleared but with a warning.
		if(savedDayState != null)
		{
			foreach(SaveVariableState saveVarState in savedDayState.SavedVariables)
			{
				if(variables.TryGetValue(saveVarState.name, out tempVarRef))
				{
					tempVarRef.InternalSetValUsingExistingObjectType(saveVarState.valueStr);
				}
				else
				{
					UnityEngine.Debug.LogError("Unknown variable in saved state:" + saveVarState.name);
				}
			}
		}
		else if(dayNum != 1)
		{
			UnityEngine.Debug.LogWarning("Unable to restore state from:" + dayNum);
		}
	}
}
