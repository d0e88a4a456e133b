/*
 * Holds one situation's modules, a flat index of their actions by action ID, child situations,
 * local variables, inputs and defaults. AddModule registers a module and indexes its actions, so
 * GetActionByID can find an action without knowing its module. Running events, delays and timers
 * are counted recursively through child situations. Each count that comes out at zero raises
 * OnAllEventsAndDelaysComplete. ClearAllEventsAndDelays detaches and clears the children, clears
 * each module, then recounts, which can raise that callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SituationPrimaryObject
{
	/// <summary>
	/// Raised by CheckNumberOfEventsAndDelaysAreRunning every time its total is zero, so it can
	/// fire more than once, including from CheckIfEventsAndDelaysAreRunning and
	/// ClearAllEventsAndDelays.
	/// </summary>
	public Action OnAllEventsAndDelaysComplete;
	SituationPrimaryObject parentPrimarySituationObj;
	Dictionary<string, Situations.SituationModuleObject> moduleList = new Dictionary<string, Situations.SituationModuleObject>();
	/// <summary>
	/// Spans every added module, so action IDs must be unique across the whole situation, not just
	/// within one module.
	/// </summary>
	Dictionary<string, Situations.SituationActionObject> allActionsList = new Dictionary<string, Situations.SituationActionObject>();
	List<SituationPrimaryObject> childSituations = new List<SituationPrimaryObject>();
	Dictionary<string, VariableObject> localVariables = new Dictionary<string, VariableObject>();
	List<Situations.SituationInputObject> inputs = new List<Situations.SituationInputObject>();
	List<Situations.SituationDefaultObject> defaults = new List<Situations.SituationDefaultObject>();

    public SituationPrimaryObject(string id, string conversationGroupName, string sceneName, string musicID, string startingModuleID, string checkpointLoadModuleID){
		ID = id;
		ConversationGroupName = conversationGroupName;
		SceneName = sceneName;
		MusicID = musicID;
		StartingModuleID = startingModuleID;
		CheckpointLoadModuleID = checkpointLoadModuleID;
        LastActionObj = null;
	}
	
	
	public string ID { get; private set; }
	public string ConversationGroupName { get; private set; }
	public string SceneName { get; private set; }
	public string MusicID { get; private set; }
	public string StartingModuleID { get; private set; }
	public string CheckpointLoadModuleID { get; private set; }
	public Dictionary<string, Situations.SituationActionObject> AllActionsList { get { return allActionsList; } }
	public SituationPrimaryObject ParentPrimarySituationObj { get { return parentPrimarySituationObj; } set { parentPrimarySituationObj = value; } }
	public List<SituationPrimaryObject> ChildSituations { get { return childSituations; } }
	public Dictionary<string, VariableObject> LocalVariables { get {return localVariables;} }
	public Situations.SituationActionObject LastActionObj { get; set; }
	public List<Situations.SituationInputObject> Inputs { get { return inputs; } }
	public List<Situations.SituationDefaultObject> Defaults { get { return defaults; } set { defaults = value; } }

	
	/// <summary>
	/// A duplicate module ID is logged and ignored, so the first module added under an ID stays and
	/// its actions remain indexed.
	/// </summary>
	public void AddModule(Situations.SituationModuleObject moduleObj){
		if(!moduleList.ContainsKey(moduleObj.ID)){
			moduleList.Add(moduleObj.ID, moduleObj);
			AddActionsToIndex(moduleObj);
		}
		else{
			Debug.LogError("Module with id:"+moduleObj.ID+" already exists");
		}
	}
	
	public void AddNewInput(Situations.SituationInputObject inputObj){
		inputs.Add(inputObj);
	}

    /// <summary>
    /// On a duplicate action ID the first action indexed is kept. The later one stays in its
    /// module's Actions list, so it is still counted as running but cannot be reached through
    /// GetActionByID.
    /// </summary>
    void AddActionsToIndex(Situations.SituationModuleObject moduleObj)
    {
		Situations.SituationActionObject actionObj = null;
		for(int i = 0; i < moduleObj.Actions.Count; i++){
			actionObj = moduleObj.Actions[i];
			if(!allActionsList.ContainsKey(actionObj.ID)){
				allActionsList.Add(actionObj.ID, actionObj);
			}
			else{
				Debug.LogError("Situation '"+moduleObj.PrimarySituationObj.ID+"' has more than one ID called '"+actionObj.ID+"'. The situation has not loaded properly, but you may still be able to edit it.");
			}
		}
	}

	/// <summary>
	/// Logs and returns null when the ID is not indexed, so callers must handle null.
	/// </summary>
	public Situations.SituationActionObject GetActionByID(string id){
		Situations.SituationActionObject obj = null;
		if(!allActionsList.TryGetValue(id, out obj)){
			Debug.LogError("Action could not be found by id:"+id);
		}
		
		return obj;
	}

    ///UTILITY FUNCTIONS
	public Situations.SituationModuleObject GetModule(string id){
		Situations.SituationModuleObject mod = null;
		if(moduleList.TryGetValue(id, out mod)){
			return mod;
		}
		else
		{
			Debug.LogError("Unknown Module ID:" + id + " in Situation: " + ID);
			return null;
		}
	}
	
	//child situations
	public void AddNewChildSituation(SituationPrimaryObject child){
		// The class does not override equality, so duplicates are detected by reference. The
		// child's ParentPrimarySituationObj is not set here.
		if(!childSituations.Contains(child)){
			childSituations.Add(child);
		}
	}
	
	
	public void ClearAllEventsAndDelays(){
		// Children are cleared recursively and unlinked from this parent first. The list is
		// emptied only after the loop, because removing items during foreach would throw.
		foreach(SituationPrimaryObject childSituation in childSituations){
			childSituation.ClearAllEventsAndDelays();
			childSituation.ParentPrimarySituationObj = null;
		}
		childSituations.Clear();
		
		foreach(Situations.SituationModuleObject module in moduleList.Values){
			module.ClearAllEventsAndDelays();
		}
		
		// The returned value is discarded. The call is made so that OnAllEventsAndDelaysComplete
		// fires if nothing is still running.
		CheckIfEventsAndDelaysAreRunning();
	}
	
	
	public void ClearAllLocalVariables(){
		// Each variable is reported to SituationEditorDebug.VariableRemoved before the dictionary
		// is emptied.
		if(LocalVariables.Count > 0){
			foreach(KeyValuePair<string, VariableObject> variable in LocalVariables){
				SituationEditorDebug.VariableRemoved(variable.Value, true);
			}
		}
		localVariables.Clear();
	}

    //events and delays control
    public bool CheckIfEventsAndDelaysAreRunning(){
		return CheckNumberOfEventsAndDelaysAreRunning() > 0;
	}
	
	/// <summary>
	/// For example, children reporting 1 and 0, plus one module with an active events action and a
	/// Goto whose timer runs, gives 1 + 0 + 2 = 3. Only these three action types are ever counted,
	/// and the first matching type check decides which flag is read.
	/// </summary>
	public int CheckNumberOfEventsAndDelaysAreRunning(){
		int count = 0;
		foreach(SituationPrimaryObject childSituation in childSituations){
			count += childSituation.CheckNumberOfEventsAndDelaysAreRunning();
		}
		
		foreach(Situations.SituationModuleObject module in moduleList.Values){
			foreach(Situations.SituationActionObject action in module.Actions){
				if(action is Situations.SituationActionObjectWithEvents){
					if((action as Situations.SituationActionObjectWithEvents).AreEventsOrDelaysStillActive){
						count++;
					}
				}
				else if(action is Situations.GotoSituationActionObject){
					if((action as Situations.GotoSituationActionObject).IsTimerRunning){
						count++;
					}
				}
				else if(action is Situations.RuleSituationActionObject){
					if((action as Situations.RuleSituationActionObject).IsTimerRunning){
						count = count + 1;
					}
				}
			}
		}
		
		// Each child's own recursive call fires that child's callback separately when the child's
		// total is zero.
		if(count == 0 && OnAllEventsAndDelaysComplete != null){
			OnAllEventsAndDelaysComplete();
		}
		
		return count;
	}
	
	public void EchoEventsAndDelays(){
		string runningEvents = "";
		int count = 0;
		// Children are only counted here, not listed, and counting them can fire their completion
		// callbacks.
		foreach(SituationPrimaryObject childSituation in childSituations){
			count += childSituation.CheckNumberOfEventsAndDelaysAreRunning();
		}
		
		foreach(Situations.SituationModuleObject module in moduleList.Values){
			foreach(Situations.SituationActionObject action in module.Actions){
				if(action is Situations.SituationActionObjectWithEvents){
					if((action as Situations.SituationActionObjectWithEvents).AreEventsOrDelaysStillActive){
						runningEvents += (action as Situations.SituationActionObjectWithEvents).ID + " (" + action.ModuleObj.ID + ".action[" + action.ModuleObj.Actions.IndexOf(action) + "]), ";
						count++;
					}
				}
				else if(action is Situations.GotoSituationActionObject){
					if((action as Situations.GotoSituationActionObject).IsTimerRunning){
						runningEvents += (action as Situations.GotoSituationActionObject).ID + " (" + action.ModuleObj.ID + ".action[" + action.ModuleObj.Actions.IndexOf(action) + "]), ";
						count++;
					}
				}
				else if(action is Situations.RuleSituationActionObject){
					if((action as Situations.RuleSituationActionObject).IsTimerRunning){
						runningEvents += (action as Situations.RuleSituationActionObject).ID + " (" + action.ModuleObj.ID + ".action[" + action.ModuleObj.Actions.IndexOf(action) + "]), ";
						count = count + 1;
					}
				}
			}
		}
		
		// The result looks like "2 events/delays are running in S   a (m.action[0]), b
		// (m.action[3]), ", where the bracketed index is the action's position in its module's
		// Actions list.
		runningEvents = count + " events/delays are running in " + ID + "   " + runningEvents;
		Debug.Log(runningEvents);
	}
}
