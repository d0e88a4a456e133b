using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Shows an NPC's injuries for the current day (variable DayNum): texture swaps on its bone
/// animation and state changes on its animation FSM. When injuries overlap, the one first in the
/// data file (priority 1) wins.
/// </summary>
public class InjuryController : MonoBehaviour
{
	private const string DAY_NUM_VARIABLE_NAME = "DayNum";

	private string npcName;
	private List<InjuryData> injuries = new List<InjuryData>();
	private CharacterAnimationController characterAnimationController;

	public string NpcName
	{
		get { return npcName; }
	}

	/// <summary>
	/// Found on this object or, for an in-game survivor, on its model child.
	/// </summary>
	public CharacterAnimationController CharacterAnimationController
	{
		get
		{
			if (characterAnimationController == null)
			{
				characterAnimationController = GetComponentInChildren<CharacterAnimationController>();
			}
			return characterAnimationController;
		}
	}

	private void Awake()
	{
		// Controllers that get no injury data keep the object's name.
		npcName = gameObject.name;
	}

	/// <summary>
	/// A fresh load shows the injuries at once; otherwise the owner calls InternalForceInjuries once
	/// the day's variables are in place.
	/// </summary>
	public void Setup(string npcName, List<InjuryData> injuries, bool isFreshLoad)
	{
		this.npcName = npcName;
		this.injuries = injuries;
		if (isFreshLoad)
		{
			ApplyInjuries();
		}
	}

	public void InternalForceInjuries()
	{
		ApplyInjuries();
	}

	private void ApplyInjuries()
	{
		int dayNum = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(DAY_NUM_VARIABLE_NAME).GetValNumber();
		List<InjuryData> active = new List<InjuryData>();
		for (int i = 0; i < injuries.Count; i++)
		{
			ResetActions(injuries[i]);
			if (injuries[i].IsActiveOnDay(dayNum))
			{
				active.Add(injuries[i]);
			}
		}
		// Lowest priority first, so priority 1 is applied last and stays.
		active.Sort((a, b) => b.PriorityLevel.CompareTo(a.PriorityLevel));
		for (int i = 0; i < active.Count; i++)
		{
			for (int j = 0; j < active[i].Actions.Count; j++)
			{
				TextureSwapInjuryAction swap = active[i].Actions[j] as TextureSwapInjuryAction;
				if (swap != null)
				{
					SwapTexture(swap.DefaultTextureName, active[i].GetReplacementTextureName(swap, dayNum));
				}
				else
				{
					StateChangeInjuryAction stateChange = (StateChangeInjuryAction)active[i].Actions[j];
					SetState(stateChange.StateName, stateChange.Value);
				}
			}
		}
	}

	/// <summary>
	/// Puts back the default textures and the opposite of each state the injury sets.
	/// </summary>
	private void ResetActions(InjuryData injury)
	{
		for (int i = 0; i < injury.Actions.Count; i++)
		{
			TextureSwapInjuryAction swap = injury.Actions[i] as TextureSwapInjuryAction;
			if (swap != null)
			{
				SwapTexture(swap.DefaultTextureName, swap.DefaultTextureName);
			}
			else
			{
				StateChangeInjuryAction stateChange = (StateChangeInjuryAction)injury.Actions[i];
				SetState(stateChange.StateName, !stateChange.Value);
			}
		}
	}

	private void SwapTexture(string defaultTextureName, string replacementTextureName)
	{
		// The atlas carries the NPC's name, as in SurvivorController.SwapHandGraps.
		CharacterAnimationController.BoneAnimation.SwapTexture(npcName, defaultTextureName, npcName, replacementTextureName);
	}

	private void SetState(string stateName, bool value)
	{
		foreach (FsmBool fsmBool in CharacterAnimationController.fsm.FsmVariables.BoolVariables)
		{
			if (fsmBool.Name == stateName)
			{
				fsmBool.Value = value;
				return;
			}
		}
		Debug.LogWarning("Injury state not found on " + npcName + ":" + stateName);
	}
}
