/*
 * Drives the conversation system for one survivor, named by targetName. ExecuteAction first
 * resolves the survivor and skips the action entirely if the survivor is dead. It then optionally
 * assigns a conversation to the survivor, either the next one for the survivor's actor and act or
 * a specific one by id or title. Finally it dispatches on actionType to start, resume, advance,
 * clear, suspend or jump within a conversation. GetEvaluatedTarget resolves the ConversationObject
 * that SetupEvents subscribes to, and its events are forwarded through HandleEventOccurring.
 */
using UnityEngine;

namespace Situations
{
	public class ConversationSituationActionObject : SituationActionObjectWithEvents
	{
		public const string SHORT_NAME = "conversation";

		private const string EVENT_ON_COMPLETE = "onComplete";
		private const string EVENT_ON_RESULT_STATUS_CHANGE = "onResultStatusChange";
		private const string EVENT_ON_START = "onStart";
		private const string EVENT_ON_DIALOG = "onDialog";
		private const string EVENT_ON_DIALOG_CLOSED = "onDialogClosed";

		/// <summary>
		/// None falls through to showing the interact arrow over the survivor; Start and None also
		/// run the root node script when a conversation was assigned during the same call.
		/// </summary>
		public enum ActionTypes { None, Start, Next, Resume, Clear, Suspend, JumpToNode };

		ActionTypes actionType;
		string conversationGroupName = string.Empty;

		string conversationID = string.Empty;
		/// <summary>
		/// Two assignment modes: auto-determine is checked first, so it wins if both setters were
		/// called. With neither mode set, no conversation is assigned and convoObj stays null
		/// during ExecuteAction.
		/// </summary>
		bool autoDetermineConversationID = false;
		bool assignSpecificConversation = false;
		public bool UsesCustomConversationGroupName = false;

		bool wasActSet = false;
		/// <summary>
		/// Passed to GetNextConversationContainingSingleActorID; it stays 1 unless SetAct is
		/// called.
		/// </summary>
		int act = 1;

		bool wasJumpToNodeSet = false;
		string jumpToNode = string.Empty;

		/// <summary>
		/// When both flags are true, PickupsConversationController is used instead of the main
		/// ConversationController.
		/// </summary>
		bool isSecondaryController = false;
		bool wasSecondaryControllerSet = false;
		
		public ConversationSituationActionObject( string id, ActionTypes actionType, string name ) : base( id )
		{
			this.actionType = actionType;
			// targetName is the survivor's unique world element id and may contain variables.
			this.targetName = name;
		}

		public string ConversationGroupName
		{
			get
			{
				return conversationGroupName;
			}
		}

		public string ConversationID
		{
			get
			{
				return conversationID;
			}
		}

		public void SetAutoDetermineConversationID( string conversationGroupName )
		{
			this.conversationGroupName = conversationGroupName;
			autoDetermineConversationID = true;
		}
		public void SetJumpToNode( string n )
		{
			wasJumpToNodeSet = true;
			jumpToNode = n;
		}

		public void SetSpecificConversation( string conversationGroupName,string conversationID )
		{
			assignSpecificConversation = true;
			this.conversationGroupName = conversationGroupName;
			this.conversationID = conversationID;
		}

		public void SetAct( int act )
		{
			wasActSet = true;
			this.act = act;
		}

		public void SetIsSecondaryController( bool sec )
		{
			isSecondaryController= sec;
			wasSecondaryControllerSet = true;
		}

		/// <summary>
		/// In auto mode an error is logged, but the next conversation for the survivor is still
		/// looked up and returned. Otherwise the conversation id string is parsed: "12" is looked
		/// up by id 12, while "Intro" is looked up by title in the parsed group.
		/// </summary>
		public override object GetEvaluatedTarget(string arg1Value )
		{
			if( autoDetermineConversationID )
			{
				Debug.LogError("You should never attach events to an autodeterminedConversationID" );

				string nameToUse = ParseVariables( targetName, arg1Value );

				ConversationController convoController = GlobalStorage.Instance.ConversationController;

				if( wasSecondaryControllerSet && isSecondaryController )
				{
					convoController = GlobalStorage.Instance.PickupsConversationController;
				}

				SurvivorInteractable surInteractable = GlobalStorage.Instance.WorldData.GetSurvivorInteractableByUniqueWorldElementID( nameToUse );

				if( surInteractable != null )
				{
					return convoController.GetConversationByGroupNameAndID( conversationGroupName, convoController.GetNextConversationContainingSingleActorID( surInteractable.SurvivorController.ID, conversationGroupName, act ) );
				}

				Debug.LogError( "Survivor Interactable Could not be found for " + nameToUse );
				return null;
			}
			else
			{
				string conversationIDString = ParseVariables( conversationID, arg1Value );

				int convoID = 0;

				bool wasIDInStr = int.TryParse( conversationIDString, out convoID );

				if(wasIDInStr)
				{
					return GlobalStorage.Instance.ConversationController.GetConversationByGroupNameAndID( ParseVariables( conversationGroupName, arg1Value ), convoID );
				}
				else
				{
					return GlobalStorage.Instance.ConversationController.GetConversationByGroupNameAndTitle( ParseVariables( conversationGroupName, arg1Value ), conversationIDString );
				}
			}
		}

		public override void ExecuteAction( string arg1Value )
        {
			string nameToUse = ParseVariables( targetName, arg1Value );

			ConversationObject convoObj = null;
			
			SurvivorInteractable surInteractable = null;
			ConversationController convoController = GlobalStorage.Instance.ConversationController;

			if( wasSecondaryControllerSet && isSecondaryController )
			{
				convoController = GlobalStorage.Instance.PickupsConversationController;
			}
			
			surInteractable = GlobalStorage.Instance.WorldData.GetSurvivorInteractableByUniqueWorldElementID( nameToUse );

			// Ignore action if death flag is set on survivor
			bool isSurvivorDead = false;

			// check health component
			if( surInteractable != null )
			{
				Attackable attack = surInteractable.gameObject.GetComponent<Attackable>();
				if( attack != null )
				{
					if( attack.IsDead )
					{
						isSurvivorDead = true;
					}
				}
			}

			// check survivor death flag
			string capName = nameToUse == string.Empty ? nameToUse : nameToUse.Substring( 0, 1 ).ToUpper() + nameToUse.Substring( 1, nameToUse.Length - 1 );
			if( capName == "Steve" || capName == "George" || capName == "Teddy" || capName == "Jolene" || capName == "Garrett" )
			{
				VariableObject deathVarObj = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex( capName + "IsDead" );
				if( deathVarObj != null )
				{
					// WasSet is checked so an unassigned variable is not read as a death flag.
					if( deathVarObj.WasSet && deathVarObj.GetValBoolean() )
					{
						isSurvivorDead = true;
					}
				}
			}

			if( isSurvivorDead )
			{
				// The log identifies the action by its module id and its index in the module's
				// action list.
				Debug.LogWarning( "Can't use a ConversationSituationActionObject on a dead survivor target :: " + ModuleObj.ID + " action[" + ModuleObj.Actions.IndexOf( this ) + "]");
				return;
			}

			if( autoDetermineConversationID )
			{
				if( surInteractable != null )
				{
					// The survivor stores the chosen group and id, and the conversation is then
					// read back from the survivor's own fields. HasHadConversation is reset,
					// presumably so the new conversation counts as unseen.
					surInteractable.SetConveration( conversationGroupName, convoController.GetNextConversationContainingSingleActorID( surInteractable.SurvivorController.ID, conversationGroupName, act ), (wasSecondaryControllerSet && isSecondaryController) );
					convoObj = convoController.GetConversationByGroupNameAndID( surInteractable.ConversationGroupName, surInteractable.ConversationID );
					surInteractable.HasHadConversation = false;
				}
				else
				{
					Debug.LogError( "Survivor Interactable Could not be found for " + nameToUse );
				}
			}
			else if( assignSpecificConversation )
			{
				string convoIDString = ParseVariables( conversationID, arg1Value );
				
				// If a title lookup fails, -1 is assigned, and the read-back below then looks up
				// id -1.
				int convoIDInt = -1;
				
				bool wasIDInStr = int.TryParse( convoIDString, out convoIDInt );

				if( surInteractable != null )
				{
					// A non-numeric id string is treated as a title and converted to the
					// conversation's numeric id.
					if( !wasIDInStr )
					{
						ConversationObject directConvoObj = convoController.GetConversationByGroupNameAndTitle( conversationGroupName, convoIDString );
						if( directConvoObj != null )
						{
							convoIDInt = directConvoObj.ID;
						}
						else
						{
							convoIDInt = -1;
							Debug.LogWarning("Unable to find conversation by the title:" + conversationID + " in group:" + conversationGroupName );
						}
					}
					
					surInteractable.SetConveration( conversationGroupName, convoIDInt, (wasSecondaryControllerSet && isSecondaryController) );
					convoObj = convoController.GetConversationByGroupNameAndID( surInteractable.ConversationGroupName, surInteractable.ConversationID );
					surInteractable.HasHadConversation = false;
				}
				else
				{
					Debug.LogError( "Survivor Interactable Could not be found for " + nameToUse );
				}
			}

			// The root node script runs only when a conversation was assigned in this same call
			// and the action is Start or None.
			if( convoObj != null )
			{
				if( actionType == ActionTypes.Start || actionType == ActionTypes.None )
				{
					ExecuteRootNodeScriptInitialization( convoObj );
				}
			}
			
			if( actionType == ActionTypes.Next )
			{
				convoController.Next();
			}
			else if( actionType == ActionTypes.Resume || ActionTypes.Start == actionType )
			{
				if( actionType == ActionTypes.Start )
				{
					if( surInteractable != null )
					{
						// The second and third arguments differ from the JumpToNode path below,
						// which passes false.
						convoController.StartConversation( convoObj, -1, true );
					}
					else
					{
						Debug.LogError("Can not Start Conversation without specifying survivor to have conversation with");
					}
				}
				else
				{
					convoController.ResumeConversation();
				}
			}
			else if( actionType == ActionTypes.Clear )
			{
				if( surInteractable != null )
				{
					surInteractable.ClearConversation();
				}
			}
			else if( actionType == ActionTypes.Suspend )
			{
				convoController.SuspendConversation();
			}
			else if( actionType == ActionTypes.JumpToNode )
			{
				// If no conversation is active, the assigned one is started first so that a node
				// can be jumped to.
				if( convoController.ActiveConvoObj == null )
				{
					convoController.StartConversation( convoObj, -1, false );
				}
				
				convoController.ResumeConversation(false);
				// The node name is parsed at execution time, so it may contain variables.
				convoController.JumpToNode( ParseVariables( jumpToNode, arg1Value ) );
			}
			else
            {
				surInteractable = GlobalStorage.Instance.WorldData.GetSurvivorInteractableByUniqueWorldElementID( nameToUse );
                UIManager.instance.SetInteractArrowState(surInteractable, true, false); // Crudely show the convo icon. Set tab to be hidden.
            }
        }

		/// <summary>
		/// Maps the event name onto the matching ConversationObject delegate. Unknown names, or a
		/// target that is not a ConversationObject, are only logged.
		/// </summary>
		protected override void SetupEvents( string eventType, bool addListener, object evaluatedTarget )
		{
			ConversationObject convoObj = evaluatedTarget as ConversationObject;
			if( convoObj != null )
			{
				if( eventType == EVENT_ON_COMPLETE )
				{
					if( addListener )
					{
						convoObj.OnComplete += ConversationComplete;
					}
					else
					{
						convoObj.OnComplete -= ConversationComplete;
					}
				}
				else if( eventType == EVENT_ON_RESULT_STATUS_CHANGE )
				{
					if( addListener )
					{
						convoObj.OnResultStatusChange += ConversationResultStatusChange;
					}
					else
					{
						convoObj.OnResultStatusChange -= ConversationResultStatusChange;
					}					
				}
				else if( eventType == EVENT_ON_START )
				{
					if( addListener )
					{
						convoObj.OnStart += ConversationStart;
					}
					else
					{
						convoObj.OnStart -= ConversationStart;
					}
				}
				else if( eventType == EVENT_ON_DIALOG )
				{
					if( addListener )
					{
						convoObj.OnDialog += Dialog;
					}
					else
					{
						convoObj.OnDialog -= Dialog;
					}					
				}
				else if( eventType == EVENT_ON_DIALOG_CLOSED )
				{
					if( addListener )
					{
						convoObj.OnDialogClosed += DialogClosed;
					}
					else
					{
						convoObj.OnDialogClosed -= DialogClosed;
					}					
				}
				else
				{
					Debug.LogError("Event Not Implemented:" + eventType );
				}
			}
			else
			{
				Debug.LogError("Conversation Object not set correctly");
			}
		}

		private void ConversationComplete( ConversationObject convoObj )
		{
			HandleEventOccurring( EVENT_ON_COMPLETE, string.Empty );
		}
		private void ConversationResultStatusChange( ConversationObject convoObj )
		{
			HandleEventOccurring( EVENT_ON_RESULT_STATUS_CHANGE, string.Empty );
		}
		private void ConversationStart( ConversationObject convoObj )
		{
			HandleEventOccurring( EVENT_ON_START, string.Empty );
		}

		/// <summary>
		/// Fires twice per dialog entry, once with its title and once with "#" and its id (id 7
		/// gives "#7"), so listeners can match either form.
		/// </summary>
		private void Dialog( ConversationObject convoObj, DialogEntryObject dialogObj )
		{
			if( dialogObj != null )
			{
				HandleEventOccurring( EVENT_ON_DIALOG, dialogObj.Title );
				HandleEventOccurring( EVENT_ON_DIALOG, "#" + dialogObj.ID );
			}
		}

		/// <summary>
		/// Uses the same title and "#id" pairing as Dialog.
		/// </summary>
		private void DialogClosed( ConversationObject convoObj, DialogEntryObject dialogObj )
		{
			if( dialogObj != null )
			{
				HandleEventOccurring( EVENT_ON_DIALOG_CLOSED, dialogObj.Title );
				HandleEventOccurring( EVENT_ON_DIALOG_CLOSED, "#" + dialogObj.ID );
			}
		}

		/// <summary>
		/// Only the first dialog entry is checked; its user script runs only if that entry is the
		/// root.
		/// </summary>
		private void ExecuteRootNodeScriptInitialization( ConversationObject convoObj )
		{
			if( convoObj != null && convoObj.Dialog[ 0 ].IsRoot )
			{
				ScriptEvaluator.RunUserScript( convoObj.Dialog[ 0 ] );
			}
		}
		
		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
	}
}
