using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static hub: loads definitions once, maps variable names to the achievements that use them, and
/// moves states toward submitted.
/// </summary>
public static class AchievementManager 
{
    /// <summary>
    /// Object that stores information about what common conditions make an achievement lit up.
    /// Also stores all the different achievement's status.
    /// </summary>
    private static AchievementData data = null;

    /// <summary>
    /// Is our achievement system setup?
    /// </summary>
    private static bool isActive = false;

    // Temporary storage to lookup quickly which Achievements need to check for possible getting
    // based on what variables were recently changed.
    private static Dictionary<string, List<AchievementObject>> varNameInConditionalsDictionary = new Dictionary<string,List<AchievementObject>>();

    public static bool IsActive
    {
        get
        {
            return isActive;
        }
    }

    /// <summary>
    /// Make sure we are loaded. Should be called by the first script that wishes to use our systems
    /// </summary>
    public static void LoadIfNotLoaded()
    {
        if (data == null)
        {
            Load();
        }
    }

    /// <summary>
    /// load our data and get ready for usage
    /// </summary>
    private static void Load()
    {
        // Setup must run before the loop, which relies on ids being mapped.
        data = LoadAchievementData.Load();
        data.Setup();

        // Set each achievement's internal sate to what is in our Settings
        for (int i = 0; i < data.Items.Count; i++)
        {
            AchievementObject item = data.Items[i];

            // Sync with the states we had saved in the settings
            item.SetState(SettingsManager.Settings.GetAchievementStateByID(item.id));

            // Parse out the names of the variables that are in each achievement's conditional statement
            item.ParseOutVariableNamesFromConditionals();
        }

        // Needs the variable names parsed in the loop above.
        BuildQuickLookupForConditionalVariables();

        isActive = true;
    }

    /// <summary>
    /// Build a dictionary that enables us to quickly lookup which achievements need to be checked if a variable has changed.
    /// </summary>
    private static void BuildQuickLookupForConditionalVariables()
    {
        varNameInConditionalsDictionary.Clear();

        for (int i = 0; i < data.Items.Count; i++)
        {
            AchievementObject item = data.Items[i];
            for (int j = 0; j < item.GetConditionalVariableNames().Count; j++)
            {
                string nameOfVarInConditional = item.GetConditionalVariableNames()[j];
                if (!varNameInConditionalsDictionary.ContainsKey(nameOfVarInConditional))
                {
                    varNameInConditionalsDictionary.Add(nameOfVarInConditional, new List<AchievementObject>());
                }

                if (!varNameInConditionalsDictionary[nameOfVarInConditional].Contains(item))
                {
                    varNameInConditionalsDictionary[nameOfVarInConditional].Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Is Called from VariableSystem when a Variable has changed
    /// </summary>
    /// <param name="variableObj"></param>
    public static void VariableChange(VariableObject variableObj)
    {
        // Only achievements whose conditional names this variable are checked.
        if (varNameInConditionalsDictionary.ContainsKey(variableObj.Name))
        { // We've got achievements that are linked to this variable's value
            List<AchievementObject> achievements = varNameInConditionalsDictionary[variableObj.Name];

            for (int i = 0; i < achievements.Count; i++)
            { // Check for each achievement if they were achieved
                AchievementObject obj = achievements[i];
                if (IsNewlyAchievementObject(obj))
                { // They have been easily achieved!
                    ChangeAchievementState(obj, AchievementObject.StateTypes.AchievedPendingSubmission);
                }
            }

			// Saves once after the whole batch rather than per achievement.
			SettingsManager.SaveIfDirty();
        }
    }

    /// <summary>
    /// kind of brute force way to find new achievements. We'll loop through and see which ones just
    /// are now active and not achieved before
    /// </summary>
    public static void FindAnyNewAchievements()
    {
        for (int i = 0; i < data.Items.Count; i++)
        {
            AchievementObject item = data.Items[i];
            if (IsNewlyAchievementObject(item))
            { // They have been easily achieved!
                ChangeAchievementState(item, AchievementObject.StateTypes.AchievedPendingSubmission);
            }
        }

        SettingsManager.SaveIfDirty();
    }

    /// <summary>
    /// See if the obj has newly become available (all conditions met to be achieved)
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    private static bool IsNewlyAchievementObject(AchievementObject obj)
    {
        bool result = false;

        // Make sure it hasn't been achieved yet.
        // Make sure all variables referenced have been set
        // Evaluate the conditional
        if (obj.StateType == AchievementObject.StateTypes.NotAchieved
            && HaveAllAchievementConditionalVariablesHaveBeenSet(obj)
            && ScriptEvaluator.EvaluateConditions(obj.conditional))
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Have the variables the achievement depends on been set (or just defaulted).
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    private static bool HaveAllAchievementConditionalVariablesHaveBeenSet(AchievementObject obj)
    {
        bool result = true;

        for (int i = 0; i < obj.GetConditionalVariableNames().Count; i++)
        {
            string varNameInConditional = obj.GetConditionalVariableNames()[i];
            if (varNameInConditional != string.Empty)
            {
                // Expensive lookup here, but should be manageable
                VariableObject varObj = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndexCustom(varNameInConditional, false);
                // A variable that cannot be found does not block; only a found but never set one
                // does.
                if (varObj != null && varObj.WasSet == false)
                {
                    result = false;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Report any achievements that haven't been submitted yet.
    /// This happens after load, because if we don't have a connection to a service
    /// (like Steam), these might have failed and we should make sure to resubmit them
    /// after a new play session.
    /// </summary>
    public static void ReportPreviouslyFoundAchievements()
    {
        if (IsActive)
        { // We've got data to work with
            for (int i = 0; i < data.Items.Count; i++)
            {
                AchievementObject item = data.Items[i];
                Debug.Log("ReportPreviouslyFoundAchievements(): " + item.id);
                if (item.StateType == AchievementObject.StateTypes.AchievedPendingSubmission)
                { // It's been achieved but hasn't been submitted online yet.
                    SubmitAchievementToService(item);
                }
            }
        }
        else
        {
            Debug.LogWarning("Achievement system was not yet setup");
        }
    }

    /// <summary>
    /// Leaves the state pending; the success callback records submission later.
    /// </summary>
    private static void SubmitAchievementToService(AchievementObject obj)
    {
        Debug.Log("SubmitAchievementToService(): " + obj.id);

        SteamManager.StatsAndAchievements.UnlockAchievement(obj.id);
    }

    /// <summary>
    /// Callback when we've successfully submitted an achievement.
    /// </summary>
    /// <param name="obj"></param>
    private static void AchievementSuccessfullySubmitted(AchievementObject obj)
    {
        // Updates only the settings, not the in-memory object, which stays pending until reloaded.
        SettingsManager.Settings.SetAchievementStateByID(obj.id, AchievementObject.StateTypes.AchievedAndSubmitted);
        SettingsManager.SaveIfDirty();
    }

    /// <summary>
    /// Callback when we've successfully submitted an achievement.
    /// This is the one with just a string
    /// </summary>
    /// <param name="achievementID"></param>
    public static void AchievementSuccessfullySubmitted(string achievementID)
    {
        SettingsManager.Settings.SetAchievementStateByID(achievementID, AchievementObject.StateTypes.AchievedAndSubmitted);
        SettingsManager.SaveIfDirty();
    }

    private static void ChangeAchievementState(AchievementObject obj, AchievementObject.StateTypes newState)
    {        
        Debug.Log("Change Achievement State:" + obj.id + "," + newState);

        // Update our internal status
        obj.SetState(newState);

        // Update our external status in our settings file
        SettingsManager.Settings.SetAchievementStateByID(obj.id, newState);
    }
    
    /// <summary>
    /// Needs Load to have run, since data is dereferenced directly; unknown ids give false.
    /// </summary>
    public static bool HasAchievementBeenGotten(string id)
    {
        AchievementObject achievement = data.GetAchievementByID(id);
        if (achievement != null)
        {
            return achievement.IsAchieved();
        }
        return false;
    }

    /// <summary>
    /// Clear the achievement data to release memory and 
    /// get ready for garbage collector.
    /// </summary>
    public static void Clear()
    {
        // Clearing the data also makes LoadIfNotLoaded reload next time; the variable lookup is
        // kept until then.
        data = null;
        isActive = false;
    }
}
