/*
 * Sends the player's tracked story variables to a stats server in two chained web requests over
 * one shared HTMLLoader. SaveStats picks the user ID and collects every tracking variable as 0 or
 * 1 into statsList. It then asks the server to check or create the user, and the reply handler
 * stores the returned ID. Next the stats are posted to the setStats endpoint, and that reply's
 * success flag is passed to OnComplete. Each completion handler removes itself from LoadComplete
 * before the next request adds its own handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * This class talks to the server for inserting/updating user stats for a scenario.
 */
public class ServerStats : MonoBehaviour {
	private const string DYSCOURSE_LIVE_URL = "http://stats.example/";
	private const string URL_FOLDER_PATH = "backend/";
	private const string USERS_FOLDER = "users/";
	private const string STATISTICS_FOLDER = "statistics/";
	private const string EXT = ".xml";
	private const string USER_ID_KEY = "userID";
	private const string SCENARIO_ID_KEY = "scenarioID";
	private const string PLATFORM_ID_KEY = "platformID";
	
	private const string USER_ID_PLAYER_PREFS_KEY = "ServerStatsUserID";
	
	public static string endScreenButtonLetter = string.Empty;

	/// <summary>
	/// Called exactly once per SaveStats run with the final result. It gets false if either request
	/// errors or its reply lacks the expected value.
	/// </summary>
	public System.Action <bool> OnComplete;
	
	public HTMLLoader htmlLoader;
	/// <summary>
	/// -1 is sent when there is no saved ID, and the server's reply then supplies the ID to keep.
	/// </summary>
	private int userID = -1;
	private int platformID = 1;
	private int scenarioID = 1;
	
	//Stats to save out
	private Dictionary<String, int> statsList;

	// This is for storing values loaded from the server, then processing and saving them in to endScreenDisplayStats
	private Dictionary<String, float> receivedStats;
	
	public static List<DisplayStats> endScreenDisplayStats;
	
	public void SaveStats() {
		// A PAX build always sends -1 and ignores any saved ID, so that build asks the server for
		// an ID on every save.
		if (PlayerPrefs.HasKey(USER_ID_PLAYER_PREFS_KEY)) {
			if (GameLogic.IS_PAX_BUILD) {
				userID = -1;
			} else {
                userID = PlayerPrefs.GetInt(USER_ID_PLAYER_PREFS_KEY);
    		}
		} else {
			userID = -1;
		}
		
		statsList = new Dictionary<String, int>();
		
		Dictionary<String,VariableObject> variableList = GlobalStorage.Instance.WorldData.VariableSystem.Variables;
		
		foreach (KeyValuePair<string, VariableObject> kvp in variableList) {
			// Keys come from a dictionary, so they are unique and the Add calls in AddVariableStat
			// cannot collide within one run.
			if (kvp.Value.IsTrackingVariable) {
				AddVariableStat(kvp.Value);
			}
		}
		
		CheckAndSetUserURL(htmlLoader, userID, platformID);
	}
	
	private void AddVariableStat(VariableObject varObj) {
		bool wasCustom = false;
		if (varObj != null && varObj.ObjectType == VariableObject.VariableType.Boolean) {
			statsList.Add(varObj.Name, varObj.GetValBoolean()?1:0);
		} else {
			if (varObj != null) {
				wasCustom = CustomVariableStat(varObj);
				if (!wasCustom) {
					// Text values count only if they read "true" or "false" in any letter case,
					// stored as 1 or 0. Other text is dropped, and it is logged unless the
					// variable is DayNum.
					if (varObj.GetValText().ToLower() == bool.TrueString.ToLower() || varObj.GetValText().ToLower() == bool.FalseString.ToLower()) {
						statsList.Add(varObj.Name, (varObj.GetValText().ToLower() == bool.TrueString.ToLower())?1:0);
					} else if (varObj.Name != "DayNum") {
						Debug.LogError("Unsupported variable:" + varObj.Name + " with value:" + varObj.GetValText());
					}
				}
			} else {
				Debug.LogError("Could not find variable");
			}
		}
	}
	
	private bool GetVariableBool(string variable) {
		bool returnVal = false;
		VariableObject varObj = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(variable);
		
		if (varObj != null) {
			if (varObj.ObjectType == VariableObject.VariableType.Boolean) {
				returnVal = varObj.GetValBoolean();
			} else if (varObj.GetValText().ToLower() == bool.TrueString.ToLower() || varObj.GetValText().ToLower() == bool.FalseString.ToLower())
				returnVal = (varObj.GetValText().ToLower() == bool.TrueString.ToLower());
			else {
				Debug.LogError("Unsupported variable type:" + varObj.GetValText());
			}
		} else {
			Debug.LogError("Could not find variable");
		}
		
		return returnVal;
	}
	
	private bool CustomVariableStat(VariableObject varObj) {
		bool returnVal = false;
		return returnVal;
	}
	
	private void CheckAndSetUserLoadComplete() {
		const string KEY_USER_ID = "userID";
		bool success = false;
		
		if (!htmlLoader.IsError) {
			string output = htmlLoader.Response;
			TinyXmlReader Reader = new TinyXmlReader(output);
			Debug.Log("Output:" + output);
			int tempID = -1;
			while(Reader.Read())
			{
				// If the reply has several userID tags, the last one that parses wins, and success
				// stays true once any tag has parsed.
				if(Reader.tagName == KEY_USER_ID && Reader.isOpeningTag)
				{
					if (int.TryParse(Reader.GetContents(), out tempID)) {
						// A changed ID is written to PlayerPrefs and saved at once, so the next
						// SaveStats run sends it instead of -1.
						if (userID != tempID) {
							Debug.Log("Create new user:" + userID);
							userID = tempID;
						    PlayerPrefs.SetInt(USER_ID_PLAYER_PREFS_KEY, userID);
						    PlayerPrefs.Save();
						}
						success = true;	
						userID = tempID;
					} else {
						Debug.LogError("Unable to parse user ID");
					}
					Debug.Log(Reader.GetContents());
				}
			}
		} else {
			Debug.Log("Unable to create user");
		}
		// The handler must be removed before SendStatsToServer adds its own handler. Otherwise the
		// next LoadComplete would also run this handler again. Removing a new delegate works
		// because delegates to the same method on the same object compare equal.
		htmlLoader.LoadComplete -= new HTMLLoader.EventHandler(CheckAndSetUserLoadComplete);
				
		if (success) {
			Debug.Log("Success!");
			//Call enter score and story modifier statistics
			SendStatsToServer(htmlLoader, userID, scenarioID, statsList);
		} else { 
			MarkAsComplete(false);
			Debug.LogError("Not successful");
		}
	}
	
	private void SendStatsToServer(HTMLLoader htmlLoader, int userID, int scenarioID, Dictionary<string, int> stats) {
		// The handler is added before Load starts, so the completion event is not missed.
		htmlLoader.LoadComplete += new HTMLLoader.EventHandler(SendStatsToServerComplete);
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string,int> kvp in stats)
		{
			// Each stat becomes a form field named after its variable, for example a true flag
			// posts as 1.
			form.AddField(kvp.Key, kvp.Value);
		}
		htmlLoader.Load(BuildSaveStatsURL(userID,scenarioID),form);
	}
	
	private void SendStatsToServerComplete() {
		htmlLoader.LoadComplete -= new HTMLLoader.EventHandler(SendStatsToServerComplete);
		bool success = false;
		if (!htmlLoader.IsError) {
			string output = htmlLoader.Response;
			TinyXmlReader Reader = new TinyXmlReader(output);
			Debug.Log("Output Send Stats:"+output);
			while(Reader.Read())
			{
				if(Reader.tagName == "success" && Reader.isOpeningTag)
				{
					// Success only needs one success tag whose contents read "true" in any case,
					// and a later tag cannot turn it back to false.
					if (Reader.GetContents().ToLower() == bool.TrueString.ToLower()) {
						success = true;	
					}
					Debug.Log(Reader.GetContents());
				}
			}
		} else {
			Debug.LogError("Error in receiving update from send stats");
		}
		//Call Success to go back to menu
		if (success) {
			MarkAsComplete(true);
		} else {
			MarkAsComplete(false);
			Debug.LogError("Failure on Send Stats");
		}
	}
	
	private void CheckAndSetUserURL(HTMLLoader htmlLoader, int userID, int platformID) {
		htmlLoader.LoadComplete += new HTMLLoader.EventHandler(CheckAndSetUserLoadComplete);
		htmlLoader.Load(BuildCheckAndSetUserURL(userID,platformID));
	}
	
	private string BuildCheckAndSetUserURL(int userID, int platformID) {
        // For user -1 on platform 1 this gives the base URL plus
        // users/checkAndSetUser/userID:-1/platformID:1/.xml.
        string url = BuildBaseURL() + USERS_FOLDER + "checkAndSetUser/" + appendKeyValvePair(USER_ID_KEY, userID) + appendKeyValvePair(PLATFORM_ID_KEY, platformID);
        return url + EXT;
	}
	
	private string BuildSaveStatsURL(int userID, int scenarioID) {
        string url = BuildBaseURL() + STATISTICS_FOLDER + "setStats/" + appendKeyValvePair(USER_ID_KEY, userID) + appendKeyValvePair(SCENARIO_ID_KEY, scenarioID);
        return url + EXT;
	}
	
	private string BuildCalculateStatsURL(int scenarioID) {
        string url = BuildBaseURL() + STATISTICS_FOLDER + "calculateStats/" + appendKeyValvePair(SCENARIO_ID_KEY, scenarioID);
        return url + EXT;
	}
	
	/**
	 * Can be used outside of ServerStats
	 */ 
	public static string BuildBaseURL () {
		return BuildBaseURL(URL_FOLDER_PATH);
	}

	public static string BuildBaseURL (string urlFolderPath) {
		if (GameLogic.IS_PAX_BUILD) {
			// PAX builds take the host from the LocalIPAddress variable's text instead of the live
			// address.
			string localURL = "http://" + GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("LocalIPAddress").GetValText() + "/" + urlFolderPath;	
			Debug.Log("Local url:" + localURL);
			return localURL;
		} else {
			string url = DYSCOURSE_LIVE_URL + urlFolderPath;
            return url;
		}
	}
	
	private static string appendKeyValvePair(string key, int value) {
		// Produces "key:value/", for example ("scenarioID", 1) gives "scenarioID:1/". The segments
		// are simply joined together to form the path.
		return key + ":" + value + "/";
	}
	
	private static string appendKeyValvePair(string key, string value) {
		return key + ":" + value + "/";
	}
	
	private void MarkAsComplete(bool wasSuccess) {
		if (OnComplete != null) {
			OnComplete(wasSuccess);
		}
	}
}
