/*
 * Plays a dialog graph one entry at a time. A start call makes a ConversationObject active. Next
 * then works from the active entry. GetChoices filters the entry's outgoing links by conditions
 * and priority, and expands group and passthrough entries into their own choices. With one choice
 * left, Next moves straight on. With several, they go to OnDialogChoiceMessage. With none, the
 * conversation completes. The active conversation, the active entry, the suspended flag, the two
 * timer flags and autoChoice are shared by every step, and each Next cancels any pending timer
 * before it does anything else.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class ConversationController
{
	/// <summary>
	/// Looks up conversations by group name and ID or title, and is given LastConversationObj when
	/// a conversation completes.
	/// </summary>
	ConversationSystem system;
	/// <summary>
	/// Next() with no argument reads its choices from this entry, so it must be set first;
	/// completion sets it back to null.
	/// </summary>
	DialogEntryObject activeDialogEntryObj;
	
	public DialogEntryObject ActiveDialogEntryObj 
	{
		get{return activeDialogEntryObj;}
	}


	/// <summary>
	/// Every one of these events is checked for null before it is raised; a missing handler skips
	/// only that notification.
	/// </summary>
	public Action<DialogEntryObject> OnDialogMessage;
	public Action<List<DialogEntryObject>> OnDialogChoiceMessage;
	public Action<DialogEntryObject> OnChoiceAuto;
	public Action OnCloseDialogBubble;
	public Action OnConversationStart;
	public Action OnConversationComplete;
	
	ConversationObject activeConvoObj;
	
	public ConversationObject ActiveConvoObj
	{
		get{return activeConvoObj;}
	}
	
	/// <summary>
	/// These flags record whether a TimeManager callback is queued, so the Cancel methods only call
	/// CancelInvokeRealtime when there is something to cancel.
	/// </summary>
	bool isAutoCloseTimerInProgress;
	bool isDelayBeforeOpeningInProgress;
	
	/// <summary>
	/// Set when a timer is queued for a choice list and handed to OnChoiceAuto when it fires; it is
	/// null when the timer belongs to a plain line, and AutoCloseAndNext then just advances.
	/// </summary>
	DialogEntryObject autoChoice;

	/// <summary>
	/// While this is true, neither DialogClicked nor AutoCloseAndNext advances; ResumeConversation
	/// clears it.
	/// </summary>
	bool isConversationSuspended;

	public bool IsConversationSuspended
	{
		get
		{return isConversationSuspended;}
	}

	public ConversationController(ConversationSystem system)
	{
		this.system = system;
	}

	public int GetNextConversationContainingSingleActorID(int actorID, string conversationGroupName)
	{
		// Uses act 1 by default.
		return GetNextConversationContainingSingleActorID(actorID, conversationGroupName, 1);
	}

	/// <summary>
	/// Walks the group in list order and returns the ID of the first conversation that is enabled,
	/// belongs to this act, lists actorID as an actor or conversant, and has a usable first entry;
	/// returns -1 if none matches.
	/// </summary>
	public int GetNextConversationContainingSingleActorID(int actorID, string conversationGroupName, int act)
	{
		int rtv = -1;

		foreach(ConversationObject convObj in system.GetConversationGroupByName(conversationGroupName).ConversationObjCollection)
		{
			if(convObj.IsEnabled && convObj.Act == act && convObj.Actors.Contains(actorID) && CheckIsConversationValid(convObj))
			{
				rtv = convObj.ID;
				break;
			}
		}

		return rtv;
	}

	public ConversationObject GetActiveConversation()
	{
		return activeConvoObj;
	}

	public ConversationObject GetConversationByGroupAndID(ConversationGroup convoGroup, int id)
	{
		return convoGroup.GetConversationByID(id);
	}
	
	public ConversationObject GetConversationByGroupNameAndID(string groupName, int id)
	{
		return system.GetConversationByGroupNameAndID(groupName, id);
	}
	
	public ConversationObject GetConversationByGroupNameAndTitle(string groupName, string title)
	{
		return system.GetConversationByGroupNameAndConversationTitle(groupName, title);
	}


	/// <summary>
	/// An unknown title returns false without a warning; a found one starts at its first entry, so
	/// the start events fire.
	/// </summary>
	public bool StartConversation(string conversationGroupName, string conversationTitle)
	{
		ConversationObject convoObj = system.GetConversationByGroupNameAndConversationTitle(conversationGroupName, conversationTitle);
		
		if(convoObj != null)
		{
			return StartConversation(system.GetConversationByGroupNameAndConversationTitle(conversationGroupName, conversationTitle),-1);
		}
		
		return false;	
	}

	public bool StartConversation(string conversationGroupName, int conversationID)
	{
		return StartConversation(conversationGroupName, conversationID,-1);
	}

	public bool StartConversation(string conversationGroupName, int conversationID, int specificDialogID)
	{	
		// The lookup result is passed on unchecked; a null result ends in the core overload's
		// warning branch.
		return StartConversation(system.GetConversationByGroupNameAndID(conversationGroupName, conversationID), specificDialogID,true);
	}

	/// <summary>
	/// A negative specificDialogID is a fresh start: OnConversationStart fires before the active
	/// conversation is replaced, and the conversation's OnStart fires after. A non-negative ID
	/// enters at that Dialog key with neither event. With doNext false the conversation only
	/// becomes active and nothing is shown. Dialog is keyed by entry ID, so key 0 or
	/// specificDialogID must exist, or the dictionary throws KeyNotFoundException.
	/// </summary>
	public bool StartConversation(ConversationObject convoObj, int specificDialogID, bool doNext = true)
	{		
		if(convoObj != null)
		{
			if(specificDialogID < 0 && OnConversationStart != null) OnConversationStart();

			activeConvoObj = convoObj;

			if(specificDialogID < 0 && activeConvoObj.OnStart != null) activeConvoObj.OnStart(activeConvoObj);

			// ReadyForButton is cleared whenever the controller moves the conversation on: here,
			// on resume, when choices are offered, and on a jump.
			if (UIManager.instance != null)
				UIManager.instance.ReadyForButton = false;

			if(doNext)
			{
				if(specificDialogID < 0)
				{
					Next(convoObj.Dialog[0]);
				}
				else
				{
					Next(convoObj.Dialog[specificDialogID]);
				}
			}

			// The sheen state is off while a conversation runs; suspending or completing turns it
			// back on.
			GlobalStorage.Instance.WorldData.SetSheenState(false);

			return true;
		}
		else
		{
			Debug.LogWarning("No possible conversation");
		}
		
		return false;
	}

	/// <summary>
	/// Valid means entry 0 passes its conditions and has at least one choice left after GetChoices.
	/// If two choices survive, GetNextDialogEntry returns entry 0 itself, which is still non-null
	/// and so valid. GetChoices also stores condition results on the entries it evaluates.
	/// </summary>
	public bool CheckIsConversationValid(ConversationObject convoObj)
	{
		DialogEntryObject dialogObj = GetNextDialogEntry(convoObj.Dialog[0]);
		
		if(dialogObj == null)
		{
			return false;
		}
		else
		{
			return true;			
		}
	}

	/// <summary>
	/// Runs when an auto-close timer fires. It raises OnDialogClosed and lets both bubbles apply
	/// their auto choice. With no pending choice, it advances, or only closes the bubble while
	/// suspended. Otherwise it hands autoChoice to OnChoiceAuto and does not advance here.
	/// </summary>
	public void AutoCloseAndNext()
	{
		if(activeConvoObj.OnDialogClosed != null) activeConvoObj.OnDialogClosed(activeConvoObj,activeDialogEntryObj);

		UIManager.instance.WorldUIOverlayManager.optionsBubble.DoAutoChoice();
		UIManager.instance.WorldUIOverlayManager.actionBubble.DoAutoChoice();
		
		// Also drops the timers of the other timed choices, so none of them fires later.
		CancelAutoClose();
		
		if(autoChoice == null)
		{
			if(!IsConversationSuspended)
				CheckForDelayAndNext();
			else
			if(OnCloseDialogBubble != null)
				OnCloseDialogBubble();
		}
		else
		{
			if(OnChoiceAuto != null) OnChoiceAuto(autoChoice);
		}
	}
	
	/// <summary>
	/// When suspended, the current entry stays shown until ResumeConversation.
	/// </summary>
	public void DialogClicked()
	{		
		if(activeConvoObj.OnDialogClosed != null)
			activeConvoObj.OnDialogClosed(activeConvoObj,activeDialogEntryObj);
		
		if(!isConversationSuspended)
		{
			CheckForDelayAndNext();
		}
	}

	/// <summary>
	/// Example: if the active entry has exactly one next entry with DelayBeforeOpening 2, the
	/// bubble closes and Next runs through DelayBeforeOpeningComplete 2 later. If there are two
	/// next entries, any delay is ignored and the choices are offered at once.
	/// </summary>
	void CheckForDelayAndNext() 
	{		
		CancelAutoClose();

		bool isDelay = false;

		List<DialogEntryObject> choices = GetChoices(activeDialogEntryObj);

		if(choices.Count == 1 && choices[0].DelayBeforeOpening > 0)
		{
			if(OnCloseDialogBubble != null) 
			{
				OnCloseDialogBubble();
			}

			isDelayBeforeOpeningInProgress = true;

			TimeManager.InvokeRealtime(DelayBeforeOpeningComplete, choices[0].DelayBeforeOpening);

			isDelay = true;
		}
		
		if(!isDelay)
		{
			Next();
		}
	}

	void DelayBeforeOpeningComplete()
	{
		// The flag is cleared first so that CancelDelayBeforeOpening inside Next does not try to
		// cancel the callback that is already running.
		isDelayBeforeOpeningInProgress = false;

		Next();
	}

	public void SuspendConversation()
	{
		isConversationSuspended = true;
		GlobalStorage.Instance.WorldData.SetSheenState(true);
	}

	public void ResumeConversation()
	{
		ResumeConversation(true);
	}

	public void ResumeConversation(bool autoNext)
	{
		// Does nothing unless suspended; with autoNext false it only unlocks, and the active entry
		// waits for a click or another advance.
		if(isConversationSuspended)
		{
			isConversationSuspended = false;
			GlobalStorage.Instance.WorldData.SetSheenState(false);

			UIManager.instance.ReadyForButton = false;

			if(autoNext)
			{
				Next();
			}
		}
	}
	
	/// <summary>
	/// Leaves autoChoice as it is; the next timer that is queued overwrites it.
	/// </summary>
	public void CancelAutoClose()
	{
		if(isAutoCloseTimerInProgress)
		{
			TimeManager.CancelInvokeRealtime(AutoCloseAndNext);
			isAutoCloseTimerInProgress = false;
		}
	}

	void CancelDelayBeforeOpening()
	{		
		if(isDelayBeforeOpeningInProgress)
		{
			TimeManager.CancelInvokeRealtime(DelayBeforeOpeningComplete);
			isDelayBeforeOpeningInProgress = false;
		}
	}
	
	
	public void Next()
	{
		Next(null);
	}

	/// <summary>
	/// A non-null argument shows that entry. A null argument works from the active entry's choices:
	/// more than one is offered, exactly one is shown through a recursive call, and none completes
	/// the conversation. Both timers are cancelled first so that a stale callback cannot advance
	/// past the new state.
	/// </summary>
	void Next(DialogEntryObject choiceDialogEntryObj)
	{
		CancelAutoClose();
		CancelDelayBeforeOpening();
		
		if(choiceDialogEntryObj == null)
		{
			List<DialogEntryObject> choices = GetChoices(activeDialogEntryObj);

			if(choices.Count > 1)
			{
				// With no choice handler attached, nothing is offered and no timer starts, so the
				// conversation stays on the current entry.
				if(OnDialogChoiceMessage != null)
				{	
					UIManager.instance.ReadyForButton = false;

					foreach(DialogEntryObject obj in choices)
					{
						obj.MarkSimStatusAsWasOffered();
					}
					
					OnDialogChoiceMessage(choices);

					// A null entry tells OnDialog that a choice list, not a line, is now showing.
					if(activeConvoObj.OnDialog != null) activeConvoObj.OnDialog(activeConvoObj, null);

					// Each choice with AutoCloseTimer above 0 queues a timer and overwrites
					// autoChoice, so with several timed choices autoChoice ends up as the last one
					// in list order.
					for(int i = 0; i < choices.Count; i++)
					{		
						if(choices[i].AutoCloseTimer > 0)
						{
							isAutoCloseTimerInProgress = true;
							
							autoChoice = choices[i];
							TimeManager.InvokeRealtime(AutoCloseAndNext, choices[i].AutoCloseTimer);
						}	
					}
				}
			}
			else if(choices.Count == 1)
			{		
				Next(choices[0]);
			}
			else
			{
				// Conversation groups whose names start with "Interactable" are exempt from this
				// warning.
				if(!activeDialogEntryObj.IsEndingNode && !activeDialogEntryObj.ConversationGroupName.StartsWith("Interactable"))
				{
					Debug.LogWarning("Node at ending was not marked IsEndingNode, this is either missed checkbox or a bug. NodeInfo- Convo:" + activeDialogEntryObj.ConversationGroupName + "(" + activeDialogEntryObj.ConversationID + "): Node:" + activeDialogEntryObj.ID);
				}	
				
				// This is set before the completion events run, so their handlers already see it.
				system.LastConversationObj = activeConvoObj;
				
				if(OnConversationComplete != null)
					OnConversationComplete();

				ConversationObject completedConvoObj = activeConvoObj;
				if(activeConvoObj.OnComplete != null) activeConvoObj.OnComplete(activeConvoObj);
				
				// A link run by OnComplete may have started the next conversation; it stays active.
				if(activeConvoObj != completedConvoObj) return;
				activeConvoObj = null;
				activeDialogEntryObj = null;
				
				GlobalStorage.Instance.WorldData.SetSheenState(true);
			}
		}
		else
		{					
			// OnDialog runs, the speakers turn, the entry is marked displayed and becomes active,
			// and the suspend check runs, all before OnDialogMessage. Its handlers therefore see
			// the new ActiveDialogEntryObj and the suspended flag already set.
			if(activeConvoObj.OnDialog != null) activeConvoObj.OnDialog(activeConvoObj, choiceDialogEntryObj);

			FaceConversant(choiceDialogEntryObj);

			choiceDialogEntryObj.MarkSimStatusAsWasDisplayed();

			activeDialogEntryObj = choiceDialogEntryObj;
			
			if(choiceDialogEntryObj.IsSuspendGame)
			{
				SuspendConversation();
			}

			if(OnDialogMessage != null)
				OnDialogMessage(choiceDialogEntryObj);

			// Root entries are not waited on and run no user script; the conversation moves on at
			// once, or after its delay.
			if(choiceDialogEntryObj.IsRoot)
			{
				CheckForDelayAndNext();
			}
			else
			if(choiceDialogEntryObj.DialogueText == String.Empty)
			{
				ScriptEvaluator.RunUserScript(choiceDialogEntryObj);

				if(activeConvoObj.OnDialogClosed != null) activeConvoObj.OnDialogClosed(activeConvoObj,activeDialogEntryObj);

				if(choiceDialogEntryObj.IsSuspendGame)
				{
					SuspendConversation();
				}
				else
				{
					Next();
				}
			}
			else
			{						
				// An entry with text runs its script and then waits for a click, or for its timer;
				// autoChoice is null, so the timer advances normally.
				ScriptEvaluator.RunUserScript(choiceDialogEntryObj);

				if(choiceDialogEntryObj.IsSuspendGame)
				{
					SuspendConversation();
				}
				
				if(choiceDialogEntryObj.AutoCloseTimer > 0)
				{
					isAutoCloseTimerInProgress = true;

					autoChoice = null;
					TimeManager.InvokeRealtime(AutoCloseAndNext, choiceDialogEntryObj.AutoCloseTimer);
				}
			}
		}				
	}
	
	public void NextChoice(DialogEntryObject dialogEntryObj)
	{
		Next(dialogEntryObj);
	}

	DialogEntryObject GetNextDialogEntry(DialogEntryObject currDialogEntryObj)
	{
		// Returns null when the entry's own conditions fail.
		if(ScriptEvaluator.EvaluateConditions(currDialogEntryObj))
		{
			return GetNextDialogEntry(currDialogEntryObj, null);
		}
		else
		{
			return null;
		}		
	}
	
	/// <summary>
	/// Returns selectedChoice if one is given. Otherwise it returns the single next entry, or the
	/// current entry itself when there are several, or null when there are none.
	/// </summary>
	DialogEntryObject GetNextDialogEntry(DialogEntryObject currDialogEntryObj, DialogEntryObject selectedChoice)
	{
		DialogEntryObject rtv = null;

		if(selectedChoice != null)
		{
			rtv = selectedChoice;
		}
		else
		{
			List<DialogEntryObject> nextNodes = GetChoices(currDialogEntryObj);

			if(nextNodes.Count == 1)
			{
				rtv = nextNodes[0];
			}
			else if(nextNodes.Count > 1)
			{
				rtv = currDialogEntryObj;
			}
		}

		return rtv;
	}

	/// <summary>
	/// Builds the candidate list from the outgoing links, in link order. Pass one drops entries
	/// whose conditions fail, unless they are Passthrough. Pass two keeps only the largest
	/// ConditionPriority when priorities are mixed. Pass three replaces each group entry and each
	/// failed Passthrough entry with its own choices, recursively. Pass four filters by priority
	/// again over the expanded list. Example: A and B both pass, and A has the larger priority, so
	/// the result is [A].
	/// </summary>
	List<DialogEntryObject> GetChoices(DialogEntryObject dialogEntryObj)
	{
		List<DialogEntryObject> rtv = new List<DialogEntryObject>();

		foreach(LinkConversationObject linkConvo in dialogEntryObj.OutgoingLinks)
		{
			rtv.Add(GetDialogEntryObjectFromLink(linkConvo));
		}

		//We first do a pass and determine if the basic required condition is met, if a condition passes for a specific Choice we then have to realize that the Choice
		//maybe linked to other nodes that would *Also* pass that condition and would result in the same Choice Text.
		for(int i = 0; i < rtv.Count; i++)
		{
			DialogEntryObject dE = rtv[i];

			// The result is stored on the entry, so the flag always holds its most recent
			// evaluation.
			dE.ActiveConditionalEvalutation = ScriptEvaluator.EvaluateConditions(dE);

			if(!dE.ActiveConditionalEvalutation && dE.FalseConditionAction != DialogEntryObject.ConditionActionType.Passthrough)
			{
				// Stepping i back keeps the index on the element that shifted into the removed
				// slot.
				rtv.RemoveAt(i);
				i--;
			}
		}

		//Check to see if there were any differing priorities:
		//This list is used to set priorities of which choices should be the one's that are used based on the overall condition of statements check out the user
		//manual for a better explanation.
		DialogEntryObject.ConditionPriorityType priorityLvl = DialogEntryObject.ConditionPriorityType.Unknown;
		bool hasDifferingPriorities = false;

		// priorityLvl ends at the largest value found; a list where every priority is the same is
		// left untouched.
		for(int i = 0; i < rtv.Count; i++)
		{
			if(priorityLvl == DialogEntryObject.ConditionPriorityType.Unknown)
			{
				priorityLvl = rtv[i].ConditionPriority;
			}
			else 
			{
				if(rtv[i].ConditionPriority != priorityLvl)
				{
					hasDifferingPriorities = true;

					if(rtv[i].ConditionPriority > priorityLvl)
					{
						priorityLvl = rtv[i].ConditionPriority;
					}
				}
			}
		}

		if(hasDifferingPriorities)
		{
			//Remove anything that doesn't share the priority:
			for(int i = 0; i < rtv.Count; i++)
			{
				if(rtv[i].ConditionPriority != priorityLvl)
				{
					rtv.RemoveAt(i);
					i--;
				}
			}
		}

		//#2.  Now we check for linked choices that pass the condition:  This works on a recursive basis, child choices will be check and only the valid ancestors will
		//    be returned to the lowest child.
		for(int i = 0; i < rtv.Count; i++)
		{
			DialogEntryObject dE = rtv[i];

			dE.ActiveConditionalEvalutation = ScriptEvaluator.EvaluateConditions(dE);
			
			// Group entries are always expanded. A Passthrough entry is expanded only when its
			// conditions fail; a passing one stays as a choice.
			if(dE.IsGroup || (!dE.ActiveConditionalEvalutation && dE.FalseConditionAction == DialogEntryObject.ConditionActionType.Passthrough))
			{
				List<DialogEntryObject> junGroupRtvList = GetChoices(dE);

				// The children are inserted where the removed entry was, and i skips past them, so
				// this level does not re-examine them. Example: [G, C], where G gives [X, Y],
				// becomes [X, Y, C], and the loop resumes at C. An entry with no children is
				// simply dropped.
				rtv.RemoveAt(i);
				i--;

				if (junGroupRtvList.Count > 0)
				{
					rtv.InsertRange(i + 1, junGroupRtvList);
					i += junGroupRtvList.Count;
				}
			}
		}

		// Expansion can bring in entries of other priorities, so the filter runs again.
		priorityLvl = DialogEntryObject.ConditionPriorityType.Unknown;
		hasDifferingPriorities = false;

		for(int i = 0; i < rtv.Count; i++)
		{
			if(priorityLvl == DialogEntryObject.ConditionPriorityType.Unknown)
			{
				priorityLvl = rtv[i].ConditionPriority;
			}
			else if(rtv[i].ConditionPriority != priorityLvl)
			{
				hasDifferingPriorities = true;

				if (rtv[i].ConditionPriority > priorityLvl)
				{
					priorityLvl = rtv[i].ConditionPriority;
				}
			}
		}

		if(hasDifferingPriorities)
		{
			//Remove anything that doesn't share the priority:
			for(int i = 0; i < rtv.Count; i++)
			{
				if(rtv[i].ConditionPriority != priorityLvl)
				{
					rtv.RemoveAt(i);
					i--;
				}
			}
		}

		return rtv;
	}

	DialogEntryObject GetDialogEntryObjectFromLink(LinkConversationObject linkConversationObj)
	{
		// A link can lead into another conversation of the named group; DestinationDialogID is a
		// Dialog key.
		DialogEntryObject rtv = system.GetConversationByGroupNameAndID(linkConversationObj.ConversationGroupName, linkConversationObj.DestinationConvoID).Dialog[linkConversationObj.DestinationDialogID];

		return rtv;
	}
	
	/// <summary>
	/// An unknown node is logged as an error, and the conversation stays where it is.
	/// </summary>
	public void JumpToNode(string node)
	{
		DialogEntryObject dialog = GetDialogEntryByName(node);
		
		if(dialog != null) 
		{
			UIManager.instance.ReadyForButton = false;
			Next(dialog);
		}
		else
		{
			Debug.LogError("Couldn't jump to node '" + node + "' as it wasn't found in activeConvo.");
		}
	}
	
	/// <summary>
	/// Returns null when no conversation is active. A name starting with "#" is read as a Dialog
	/// key, so "#12" gives Dialog[12]; a non-numeric rest makes Int32.Parse throw. Any other name
	/// matches by Title: the first match found in dictionary order wins, and each further match
	/// logs an error. The name must not be empty, because Substring(0,1) throws on an empty string.
	/// </summary>
	DialogEntryObject GetDialogEntryByName(string name)
	{
		if(activeConvoObj != null)
		{
			if(name.Substring(0,1) == "#")
			{
				Debug.LogWarning("Try not to use # when jumping to node, it is very error prone!");
				return activeConvoObj.Dialog[Int32.Parse(name.Substring(1,name.Length-1))];
			}
			else
			{
				DialogEntryObject ret = null;
				
				foreach(KeyValuePair<int, DialogEntryObject> kV in activeConvoObj.Dialog)
				{
					if(kV.Value.Title == name)
					{
						if(ret == null) 
						{
							ret = kV.Value;
						}
						else
						{
							Debug.LogError("There are multiple nodes in the conversation with a title of '" + name + "', you might be jumping to an unintended node!");
						}
					}
				}
				
				return ret;
			}
		}
		else
		{
			return null;
		}
	}

	void FaceConversant(DialogEntryObject entry)
	{
		// Turning happens only when survivors are loaded, the actor and conversant differ, and the
		// entry is not a root.
		if (GlobalStorage.Instance.WorldData.Survivors != null && entry.Actor != entry.Conversant && !entry.IsRoot)
		{
			SurvivorController speaking = GlobalStorage.Instance.WorldData.GetSurvivorControllerByActorID(entry.Actor);
			SurvivorController listening = GlobalStorage.Instance.WorldData.GetSurvivorControllerByActorID(entry.Conversant);

			if (speaking != null && listening != null)
			{
				// This variable is looked up by the conversant's actor name followed by "IsDead";
				// if it has been set and is true, nobody turns.
				VariableObject isDeadVar = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(GlobalStorage.Instance.WorldData.GetSurvivorControllerByActorID(entry.Conversant).ActorObj.Name + "IsDead");

				//Don't look at a dead person
				if (isDeadVar != null && isDeadVar.WasSet && isDeadVar.GetValBoolean())
					return;

				//Turn towards the person you are talking to 

				bool isSpeakingChairHiding = false, isListeningChairHiding = false;

				// A seated character who is not the player does not turn to speak or to listen; a
				// sleeping listener does not turn back either.
				if (speaking.CharacterAnimController.IsSittingState && speaking != GlobalStorage.Instance.WorldData.PlayerSurvivor)
				{
					isSpeakingChairHiding = true;
				}

				if (listening.CharacterAnimController.IsSittingState && listening != GlobalStorage.Instance.WorldData.PlayerSurvivor)
				{
					isListeningChairHiding = true;
				}

				if(!isSpeakingChairHiding)
					LookAt(speaking, listening);

				if (!isListeningChairHiding)
				{
					if (!listening.CharacterAnimController.IsSleepingState) //Sleeping character never attend.
						LookAt(listening, speaking);
				}
			}
			else
			{
				Debug.LogError("Unknown speaker/listner:" + entry.Actor + "," + entry.Conversant);
			}
		}
	}

	/// <summary>
	/// Turning is skipped when the two positions differ by more than 3 along world z and the angle
	/// between them, taken as vectors from the world origin, is under 15 degrees. In every other
	/// case the looker faces the other's full position.
	/// </summary>
	void LookAt(MovementController lookingMC, MovementController lookAtMC)
	{
		Vector3 speakingPos = lookingMC.transform.position;
		Vector3 listeningPos = lookAtMC.transform.position;

		Vector2 speakingPos2D = new Vector2(speakingPos.x, speakingPos.z);
		Vector2 listeningPos2D = new Vector2(listeningPos.x, listeningPos.z);

		float angleBetweenCharacters = Vector2.Angle(speakingPos2D, listeningPos2D);

		float ydistBetweenCharacters = Mathf.Abs(speakingPos2D.y - listeningPos2D.y);

		//Test for looking behind/down etc
		if (ydistBetweenCharacters > 3 && angleBetweenCharacters < 15f)
		{
		}
		else
		{
			lookingMC.LookAtPosition(listeningPos);
		}
	}
}
