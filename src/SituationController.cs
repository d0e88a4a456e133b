using System;
using UnityEngine;

/// <summary>
/// Runs situations: starts a base situation (ending the previous one), starts child situations
/// and follows module links. Everything runs synchronously within the calling frame.
/// </summary>
public class SituationController
{
	/// <summary>
	/// The running base situation. Action macros, local variables and scripts read it.
	/// </summary>
	public static SituationPrimaryObject currBaseSituation;

	public Action OnExecuteBaseSituation;
	public Action<SituationPrimaryObject> OnWaitingOnInputs;

	SituationSystem situationSystem;
	WorldData worldData;
	// Counts base situation starts, so a module stops once one of its actions has started another.
	int situationStartCount = 0;
	SituationPrimaryObject situationWaitingOnInputs = null;
	string waitingStartingModuleID = string.Empty;

	public SituationController(SituationSystem situationSystem, WorldData worldData)
	{
		this.situationSystem = situationSystem;
		this.worldData = worldData;
	}

	/// <summary>
	/// isFirstSituation is written into the IsFirstSituation variable, so the situation's scripts
	/// can tell a fresh start (with its intro) from a link from another situation.
	/// </summary>
	public void StartSituation(string situationID, bool isFirstSituation)
	{
		SituationPrimaryObject situation = situationSystem.GetSituationByID(situationID);
		if (situation == null)
		{
			return;
		}

		bool isCheckpointLoad = situationStartCount == 0 && (GameLogic.loadFromSaveData || GameLogic.loadFromTestingSaveData);

		if (currBaseSituation != null)
		{
			currBaseSituation.ClearAllEventsAndDelays();
			currBaseSituation.ClearAllLocalVariables();
		}

		situationStartCount++;
		situationWaitingOnInputs = null;
		currBaseSituation = situation;
		situation.LastActionObj = null;

		SetVariable("ActiveSituationName", situationID);
		SetVariable(GameLogic.IS_FIRST_SITUATION_VARIABLE_NAME, isFirstSituation.ToString());

		SituationSpecificsManager specificsManager = GameObject.FindObjectOfType<SituationSpecificsManager>();
		if (specificsManager != null)
		{
			specificsManager.SetActiveSituation(situationID);
		}

		if (situation.MusicID != string.Empty)
		{
			AudioManager.Instance.PlayMusic(situation.MusicID, true);
		}

		ApplyDefaults(situation);

		string startingModuleID = situation.StartingModuleID;
		// Continuing a checkpoint save restarts its situation at the checkpoint module.
		if (isCheckpointLoad && situation.CheckpointLoadModuleID != string.Empty)
		{
			startingModuleID = situation.CheckpointLoadModuleID;
		}

		if (IsWaitingOnInputs(situation) && OnWaitingOnInputs != null)
		{
			situationWaitingOnInputs = situation;
			waitingStartingModuleID = startingModuleID;
			OnWaitingOnInputs(situation);
			return;
		}

		ExecuteStartingModule(situation, startingModuleID);
	}

	/// <summary>
	/// Called once the inputs of the waiting situation have been filled; asks again if any is
	/// still unset.
	/// </summary>
	public void InputsReceived()
	{
		SituationPrimaryObject situation = situationWaitingOnInputs;
		if (situation == null || situation != currBaseSituation)
		{
			return;
		}

		if (IsWaitingOnInputs(situation) && OnWaitingOnInputs != null)
		{
			OnWaitingOnInputs(situation);
			return;
		}

		situationWaitingOnInputs = null;
		ExecuteStartingModule(situation, waitingStartingModuleID);
	}

	public void StartChildSituation(string situationID, SituationPrimaryObject parentSituation)
	{
		SituationPrimaryObject childSituation = situationSystem.GetSituationByID(situationID);
		if (childSituation == null)
		{
			return;
		}

		childSituation.ParentPrimarySituationObj = parentSituation;
		parentSituation.AddNewChildSituation(childSituation);
		childSituation.LastActionObj = null;

		SituationSpecificsManager specificsManager = GameObject.FindObjectOfType<SituationSpecificsManager>();
		if (specificsManager != null)
		{
			specificsManager.SetActiveChildSituation(situationID);
		}

		ApplyDefaults(childSituation);

		Situations.SituationModuleObject module = childSituation.GetModule(childSituation.StartingModuleID);
		if (module != null)
		{
			ExecuteModule(module, string.Empty);
		}
	}

	/// <summary>
	/// Runs a module of the caller's own situation, which may be a child situation.
	/// </summary>
	public void ExecuteLink(string moduleID, string arg1Value, Situations.SituationActionObject caller)
	{
		Situations.SituationModuleObject module = caller.PrimarySituationObj.GetModule(moduleID);
		if (module != null)
		{
			ExecuteModule(module, arg1Value);
		}
	}

	public void ForceEndSituation()
	{
		situationWaitingOnInputs = null;
		if (currBaseSituation != null)
		{
			currBaseSituation.ClearAllEventsAndDelays();
			currBaseSituation.ClearAllLocalVariables();
		}
	}

	void ExecuteStartingModule(SituationPrimaryObject situation, string startingModuleID)
	{
		int startCount = situationStartCount;

		Situations.SituationModuleObject module = situation.GetModule(startingModuleID);
		if (module != null)
		{
			ExecuteModule(module, string.Empty);
		}

		if (startCount == situationStartCount && OnExecuteBaseSituation != null)
		{
			OnExecuteBaseSituation();
		}
	}

	void ExecuteModule(Situations.SituationModuleObject module, string arg1Value)
	{
		int startCount = situationStartCount;
		foreach (Situations.SituationActionObject action in module.Actions)
		{
			action.ExecuteAction(arg1Value);

			if (startCount != situationStartCount)
			{
				break;
			}

			// Event actions listen to the action before them, so they never become the last action.
			if (!(action is Situations.GeneralEventSituationActionObject))
			{
				module.PrimarySituationObj.LastActionObj = action;
			}
		}
	}

	void ApplyDefaults(SituationPrimaryObject situation)
	{
		foreach (Situations.SituationDefaultObject defaultObj in situation.Defaults)
		{
			if (defaultObj.VariableObj == null)
			{
				Debug.LogError("Unknown default variable in situation " + situation.ID);
			}
			else if (!defaultObj.VariableObj.WasSet)
			{
				defaultObj.VariableObj.SetValUsingExistingObjectType(defaultObj.SetValue);
			}
		}
	}

	bool IsWaitingOnInputs(SituationPrimaryObject situation)
	{
		foreach (Situations.SituationInputObject input in situation.Inputs)
		{
			if (!input.VariableObj.WasSet)
			{
				return true;
			}
		}
		return false;
	}

	void SetVariable(string name, string value)
	{
		VariableObject varObj = worldData.VariableSystem.GetVariableByIndexCustom(name, false);
		if (varObj != null)
		{
			varObj.SetValUsingExistingObjectType(value);
		}
	}
}
