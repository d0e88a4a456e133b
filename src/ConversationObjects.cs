/*
 * Models a conversation graph and the script variables its text and conditions read.
 * DialogEntryObject properties are set only by its constructor, apart from SimStatus and the
 * publicly settable ActiveConditionalEvalutation. Its OutgoingLinks hold LinkConversationObject
 * edges, and both types can report the first field that differs from another instance as a message
 * string. VariableObject keeps one typed value with a set flag and notifies OnChange subscribers
 * when a public setter changes it. It can also derive a Boolean value from VariableConditional
 * scripts that watch other variables, and dialog placeholders are filled from the world variable
 * system and then the current situation's local variables.
 */
using UnityEngine;
using System.Collections.Generic;


public class DialogEntryObject:ConversationBaseObject{
	public enum ConditionActionType
	{
		Block,
		Passthrough
	}
	public enum ConditionPriorityType
	{
		/// <summary>
		/// Unknown is -1 so that the named priorities run upward from Low at 0 to High at 4.
		/// </summary>
		Unknown=-1,
		Low=0,
		BelowNormal,
		Normal,
		AboveNormal,
		High
	}

	/// <summary>
	/// Only the marking methods below change this, moving from Untouched to WasOffered to
	/// WasDisplayed, or straight from any state to WasDisplayed.
	/// </summary>
	public enum SimStatusType
	{
		Untouched,
		WasOffered,
		WasDisplayed
	}

	public enum BubbleOrientation
	{
		Unset,
		Above,
		Below,
		Right,
		Left
	}

	public int ConversationID{get; private set;}
	public string ConversationGroupName{get; private set;}
	public bool IsRoot{get; private set;}
	public bool IsGroup{get; private set;}
	public ConditionActionType FalseConditionAction{get; private set;}
	public ConditionPriorityType ConditionPriority{get; private set;}
	public int Actor{get; private set;}
	public int Conversant{get; private set;}
	public string MenuText{get; private set;}
	public string DialogueText{get; private set;}
	public float AutoCloseTimer{get; private set;}
	public float DelayBeforeOpening{get; private set;}
	public bool IsSuspendGame{get; private set;}
	public bool IsActionDialog{get; private set;}
	public string Mood{get; private set;}
	public bool IsEndingNode{get; private set;}
	public string Title{get; private set;}
	/// <summary>
	/// Holds the caller's list reference; InternalIsEqual compares these links pairwise by
	/// position.
	/// </summary>
	public List<LinkConversationObject> OutgoingLinks{get; private set;}
	public SimStatusType SimStatus{get; private set;}
	public string ConditionsString{get; private set;}
	public string UserScript{get; private set;}
	public bool ActiveConditionalEvalutation{get;set;}
	public BubbleOrientation ForcedBubbleOrientation{get; private set;}
	public bool IsActorNameVisible{get; private set;}


	public DialogEntryObject(int id, string groupName, int conversationID, bool isRoot, bool isGroup, DialogEntryObject.ConditionActionType falseConditionAction, 
				DialogEntryObject.ConditionPriorityType conditionPriority, int actor, int conversant, string menuText, string dialogueText, float autoCloseTimer,
				float delayBeforeOpening, bool isSuspendGame, bool isActionDialog, string mood, bool isEndingNode, string title, List<LinkConversationObject> outgoingLinks, 
				string conditionsString, string userScript, BubbleOrientation forcedBubbleOrientation, bool isActorNameVisible):base(id)
	{
		ConversationGroupName=groupName;
		ConversationID=conversationID;
		IsRoot=isRoot;
		IsGroup=isGroup;
		FalseConditionAction=falseConditionAction;
		ConditionPriority=conditionPriority;
		Actor=actor;
		Conversant=conversant;
		MenuText=menuText;
		DialogueText=dialogueText;
		AutoCloseTimer=autoCloseTimer;
		DelayBeforeOpening=delayBeforeOpening;
		IsSuspendGame=isSuspendGame;
		IsActionDialog=isActionDialog;
		Mood=mood;
		IsEndingNode=isEndingNode;
		Title=title;
		OutgoingLinks=outgoingLinks;
		ConditionsString=conditionsString;
		UserScript=userScript;
		// Every entry starts Untouched whatever its other inputs; only the marking methods move it
		// forward.
		SimStatus=SimStatusType.Untouched;
		ForcedBubbleOrientation=forcedBubbleOrientation;
		IsActorNameVisible=isActorNameVisible;
	}
	public void MarkSimStatusAsWasOffered()
	{
		// Guarding on Untouched keeps an entry already marked WasDisplayed from dropping back to
		// WasOffered.
		if(SimStatus==SimStatusType.Untouched)
			SimStatus=SimStatusType.WasOffered;
	}
	public void MarkSimStatusAsWasDisplayed()
	{
		SimStatus=SimStatusType.WasDisplayed;
	}
	public string GetDialogueTextFormatted()
	{
		return CustomTextOutputFormatting(DialogueText);
	}

	public string GetMenuTextFormatted()
	{
		return CustomTextOutputFormatting(MenuText);
	}

	/// <summary>
	/// Replaces each {name} with the named variable's value, looking in the world variables first
	/// and then in the current situation's local variables. {+name} also capitalizes the first
	/// character of the inserted value. For example, "hi {+who}" with who set to "sam" gives
	/// "hi Sam". An unknown name ends the loop, so that placeholder and any after it are left as
	/// written.
	/// </summary>
	public static string CustomTextOutputFormatting(string text)
	{
		// Text without an opening brace is returned as is and neither variable store is read, so
		// plain lines need no current situation.
		if(text.IndexOf('{')>=0)
		{
			bool keepLooking=true;
			bool isCapitalized=false;
			int startIndex=0;
			int endIndex=0;
			string varIndex=string.Empty;
			VariableObject varObj=null;
			while(keepLooking)
			{
				keepLooking=false;
				isCapitalized=false;
				// Each pass searches from the start of the current text, so an inserted value that
				// itself contains a braced name is expanded on a later pass.
				startIndex=text.IndexOf('{');
				if(startIndex>=0)
				{
					// The closing brace is searched from the opening one; if there is none,
					// endIndex is -1 and the else branch ends the loop with the text as it stands.
					endIndex=text.IndexOf('}', startIndex);
				}
				else
				{
					keepLooking=false;
				}

				if(startIndex>=0&&endIndex>=0)
				{
					// For "a {x} b", startIndex 2 and endIndex 4 give the name "x", of length
					// 4-2-1 = 1.
					varIndex=text.Substring(startIndex+1, endIndex-startIndex-1);
					if(varIndex.Length>0 && varIndex[0]=='+')
					{
						varIndex=varIndex.Substring(1);
						isCapitalized=true;
					}
					// ContainsKey is checked first so a missing world name does not reach
					// GetVariableByIndex's not-found log; a world variable wins over a local one
					// with the same name because locals are only checked while varObj is still
					// null.
					if(GlobalStorage.Instance.WorldData.VariableSystem.Variables.ContainsKey(varIndex))
					{
						varObj=GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(varIndex);
					}
					if(varObj==null && SituationController.currBaseSituation.LocalVariables.ContainsKey(varIndex))
					{
						varObj=SituationController.currBaseSituation.LocalVariables[varIndex];
					}
					if(varObj!=null)
					{
						// Splices the value's ToString in place of the braces; with x holding 5,
						// "a {x} b" becomes "a " + "5" + " b".
						text=text.Substring(0, startIndex)+varObj.ToString()+text.Substring(endIndex+1, text.Length-endIndex-1);
						if(isCapitalized && text.Length>startIndex)
						{
							// Upper-cases the character now at startIndex, which is the first
							// character of the inserted value when that value is not empty; the
							// length check keeps the index in range.
							text=text.Substring(0, startIndex)+char.ToUpper(text[startIndex])+text.Substring(startIndex+1);
						}
						startIndex=0;
						endIndex=0;
						keepLooking=true;
						// Clearing varObj lets the next placeholder's lookup start fresh;
						// otherwise a name found in neither store would be replaced with this
						// value.
						varObj=null;
					}
				}
				else
				{
					keepLooking=false;
				}
			}
		}
		return text;
	}
	
	public override string ToString()
	{
		// Lists only identity, routing and text fields; timers, flags, links and scripts are left
		// out.
		return base.ToString()+", ConversationGroupName:"+ConversationGroupName+", ConversationID:"+ConversationID+", IsRoot:"+IsRoot+", IsGroup:"+IsGroup+", FalseConditionAction:"+FalseConditionAction+", ConditionPriority:"+ConditionPriority+", Actor:"+Actor+", Conversant:"+Conversant+", MenuText:"+MenuText+", DialogueText:"+DialogueText;
	}
	
	/// <summary>
	/// Returns an empty string when every compared field matches, otherwise a message for the first
	/// mismatch in the order checked, prefixed with the conversation and entry IDs. SimStatus and
	/// ActiveConditionalEvalutation are not compared.
	/// </summary>
	public string InternalIsEqual(DialogEntryObject compare)
	{
		string ret=string.Empty;
		if(ConversationID!=compare.ConversationID)
		{
			ret="Converation ID do not match:"+ConversationID+"vs"+compare.ConversationID;
		}
		else if(ConversationGroupName!=compare.ConversationGroupName)
		{
			ret="ConversationGroupName do not match:"+ConversationGroupName+"vs"+compare.ConversationGroupName;
		}
		else if(IsRoot!=compare.IsRoot)
		{
			ret="IsRoot does not match";
		}
		else if(IsGroup!=compare.IsGroup)
		{
			ret="IsGroup does not match";
		}
		else if(FalseConditionAction!=compare.FalseConditionAction)
		{
			ret="FalseConditonalAction does not match:"+FalseConditionAction+"vs"+compare.FalseConditionAction;
		}
		else if(ConditionPriority!=compare.ConditionPriority)
		{
			ret="CondtionPriority does not match:"+ConditionPriority+"vs"+compare.ConditionPriority;
		}
		else if(Actor!=compare.Actor)
		{
			ret="Actor does not match:"+Actor+"vs"+compare.Actor;
		}
		else if(Conversant!=compare.Conversant)
		{
			ret="Conversant does not match:"+Conversant+"vs"+compare.Conversant;
		}
		else if(MenuText!=compare.MenuText)
		{
			ret="MenuText does not match:"+MenuText+"vs"+compare.MenuText;
		}
		else if(DialogueText!=compare.DialogueText)
		{
			ret="DialogueText does not match:"+DialogueText+"vs"+compare.DialogueText;
		}
		else if(!Mathf.Approximately(AutoCloseTimer, compare.AutoCloseTimer))
		{
			ret="AutoCloseTimer does not match:"+AutoCloseTimer.ToString()+"vs"+compare.AutoCloseTimer.ToString();
		}
		else if(DelayBeforeOpening!=compare.DelayBeforeOpening)
		{
			ret="DelayBeforeOpening does not match:"+DelayBeforeOpening+"vs"+compare.DelayBeforeOpening;
		}
		else if(IsSuspendGame!=compare.IsSuspendGame)
		{
			ret="IsSuspendGame does not match:"+IsSuspendGame+"vs"+compare.IsSuspendGame;
		}
		else if(IsActionDialog!=compare.IsActionDialog)
		{
			ret="IsActionDialog does not match:"+IsActionDialog+"vs"+compare.IsActionDialog;
		}
		else if(Mood!=compare.Mood)
		{
			ret="Mood does not match:"+Mood+"vs"+compare.Mood;
		}
		else if(IsEndingNode!=compare.IsEndingNode)
		{
			ret="IsEndingNode does not match:"+IsEndingNode+"vs"+compare.IsEndingNode;
		}
		else if((Title.Replace("&quot;","\"").Replace("&gt;",">").Replace("&lt;","<"))!=compare.Title)
		{
			ret="Title does not match:"+Title+"vs"+compare.Title;
		}
		else if(ConditionsString!=compare.ConditionsString)
		{
			ret="ConditionString does not match:"+ConditionsString+"vs"+compare.ConditionsString;
		}
		else if(UserScript!=compare.UserScript)
		{
			ret="UserString does not match:"+UserScript+"vs"+compare.UserScript;
		}
		else if(ForcedBubbleOrientation!=compare.ForcedBubbleOrientation)
		{
			ret="ForcedBubbleOrientation does not match:"+ForcedBubbleOrientation+"vs"+compare.ForcedBubbleOrientation;
		}
		else if(IsActorNameVisible!=compare.IsActorNameVisible)
		{
			ret="IsActorNameVisible does not match:"+IsActorNameVisible+"vs"+compare.IsActorNameVisible;
		}
		else if(OutgoingLinks.Count!=compare.OutgoingLinks.Count)
		{
			ret="OutgoingLinks count does not match";
		}
		else
		{
			for(int i=0; i<OutgoingLinks.Count;i++)
			{
				// Stops at the first link whose comparison returns text, and that message then
				// gets this entry's prefix below.
				ret=OutgoingLinks[i].InternalIsEqual(compare.OutgoingLinks[i]);
				if(ret!=string.Empty)
					break;
			}
		}
		if(ret!=string.Empty)
			ret="Conversation("+ConversationID+") DialogEntry("+ID+"):"+ret;

		return ret;
	}
}

/// <summary>
/// Directed edge from one dialog entry to another, naming both ends by conversation ID and dialog
/// ID.
/// </summary>
public class LinkConversationObject {
	public int Index{get; private set;}
	public string ConversationGroupName{get; private set;}
	public int OriginConvoID{get; private set;}
	public int DestinationConvoID{get; private set;}
	public int OriginDialogID{get; private set;}
	public int DestinationDialogID{get; private set;}
	public bool IsConnector{get; private set;}

	public LinkConversationObject(int index, string conversationGroupName, int originConvoID, int destinationConvoID, int originDialogID, int destinationDialogID, bool isConnector){
		Index=index;
		ConversationGroupName=conversationGroupName;
		OriginConvoID=originConvoID;
		DestinationConvoID=destinationConvoID;
		OriginDialogID=originDialogID;
		DestinationDialogID=destinationDialogID;
		IsConnector=isConnector;
	}
	/// <summary>
	/// Same contract as DialogEntryObject.InternalIsEqual, empty when equal and otherwise the first
	/// differing field, but without an ID prefix.
	/// </summary>
	public string InternalIsEqual(LinkConversationObject compare)
	{
		string ret=string.Empty;
		if(Index!=compare.Index)
		{
			ret="Index does not match:"+Index+"vs"+compare.Index;
		}
		else if(ConversationGroupName!=compare.ConversationGroupName)
		{
			ret="Conversation Group Name does not match:"+ConversationGroupName+"vs"+compare.ConversationGroupName;
		}
		else if(OriginConvoID!=compare.OriginConvoID)
		{
			ret="OriginConvoID does not match:"+OriginConvoID+"vs"+compare.OriginConvoID;
		}
		else if(DestinationConvoID!=compare.DestinationConvoID)
		{
			ret="DestiantionConvoID does not match:"+DestinationConvoID+"vs"+compare.DestinationConvoID;
		}
		else if(OriginDialogID!=compare.OriginDialogID)
		{
			ret="OriginDialogID does not match:"+OriginDialogID+"vs"+compare.OriginDialogID;
		}
		else if(DestinationDialogID!=compare.DestinationDialogID)
		{
			ret="DestiantionDialogID does not match:"+DestinationDialogID+"vs"+compare.DestinationDialogID;
		}
		else if(IsConnector!=compare.IsConnector)
		{
			ret="IsConnector does not match:"+IsConnector+"vs"+compare.IsConnector;
		}
		return ret;
	}
}


public class ItemObject:ConversationBaseObject{
	public string Name{get; private set;}
	public ItemObject(int id, string name):base(id){
		Name=name;
	}
}
/// <summary>
/// Typed variable whose value lives in an untyped object field, with ObjectType deciding which cast
/// the getters and setters use. The public Set methods add change detection, single-set warnings
/// and change notification, while the Internal ones only store.
/// </summary>
public class VariableObject{
	
	public enum VariableType{
		Number, Text, Boolean
	}
	public string Name{get; private set;}
	public VariableType ObjectType{get; private set;}
	public bool IsTrackingVariable{get; private set;}
	public List<VariableConditional> Conditionals{get; private set;}
	public List<VariableConditional> UnsetUntilConditionals{get; private set;}
	public bool IsSingleSet{get; private set;}

	/// <summary>
	/// -1 means no group; VariableSystem assigns a group only for a non-negative groupID attribute.
	/// </summary>
	public int GroupID { get; private set; }

	/// <summary>
	/// False until a setter stores a value, and back to false only through InternalClearVariable;
	/// while it is false the getters log and return type defaults.
	/// </summary>
	private bool wasSet;
	public bool WasSet{ get { return wasSet; } }
	/// <summary>
	/// Holds a boxed int, string or bool matching ObjectType, or null before the first set and
	/// after a clear.
	/// </summary>
	private object val;

	public VariableObject(VariableType objType, string name, bool isSingleSet, bool isTrackingVariable )
	{
		ObjectType=objType;
		Name=name;
		IsSingleSet=isSingleSet;
		IsTrackingVariable=isTrackingVariable;
		val=null;
		wasSet=false;
		Conditionals=new List<VariableConditional>();
		UnsetUntilConditionals=new List<VariableConditional>();
		GroupID = -1;
	}

	/// <summary>
	/// Raised by the public setters; other variables subscribe in SetupConditionalListeners so that
	/// their conditionals run again when this value changes.
	/// </summary>
	public System.Action<VariableObject> OnChange;
	
	/// <summary>
	/// Changing type converts the current value through its string form and the public setter, so
	/// it fires OnChange and marks the variable set even if it was unset; for example Number 5
	/// becomes Text "5", and Text "abc" becomes Number 0 because the parse fails.
	/// </summary>
	public void InternalSetType(VariableType t)
	{
		if(ObjectType!=t)
		{
			// The error is only logged in play mode, and the type change still goes ahead.
			if(IsSingleSet&&Application.isPlaying)
				Debug.LogError("Can not change type of a single set variable:"+Name);

			ObjectType=t;
			if(val!=null)
				SetValUsingExistingObjectType(val.ToString());
			else
				SetValUsingExistingObjectType(string.Empty);
		}
	}

	public void SetGroupID(int groupID)
	{
		this.GroupID = groupID;
	}

	/// <summary>
	/// Logs and returns 0 when unset or not a Number; the cast relies on the setters storing Number
	/// values as int.
	/// </summary>
	public int GetValNumber()
	{
		if(!wasSet)
		{
			Debug.LogError("CAN NOT ACCESS, HAS NOT BEEN SET:"+Name);
			return GetDefaultValNumber();
		}
		if(ObjectType==VariableType.Number)
			return (int)val;
		else
			Debug.LogError("Variable Is Not A Number");
		return GetDefaultValNumber();
	}

	
	public bool GetValBoolean()
	{
		if(!wasSet)
		{
			Debug.LogError("CAN NOT ACCESS, HAS NOT BEEN SET:"+Name);
			return GetDefaultValBool();
		}
		if(ObjectType==VariableType.Boolean)
			return (bool)val;
		else
			Debug.LogError("Variable Is Not A Boolean");
		return GetDefaultValBool();
	}
	
	public string GetValText()
	{
		if(!wasSet)
		{
			Debug.LogError("CAN NOT ACCESS, HAS NOT BEEN SET:"+Name);
			return GetDefaultValText();
		}
		if(ObjectType==VariableType.Text)
			return (string)val;
		else
			Debug.LogError("Variable Is Not Text");
		return GetDefaultValText();
	}

	private string GetDefaultValText()
	{
		return string.Empty;
	}
	private bool GetDefaultValBool()
	{
		return false;
	}
	private int GetDefaultValNumber()
	{
		return 0;
	}

	/// <summary>
	/// Returns the boxed value with no type check; an unset variable logs and yields the default
	/// for its ObjectType.
	/// </summary>
	public object GetValObject()
	{
		if(!wasSet)
		{
			Debug.LogError("CAN NOT ACCESS, HAS NOT BEEN SET:"+Name);
			return GetDefaultValObject();
		}
		return val;
	}

	/// <summary>
	/// Boxed defaults are an empty string for Text, 0 for Number and false for Boolean; null comes
	/// back only for an ObjectType outside the three enum values.
	/// </summary>
	public object GetDefaultValObject()
	{
		if(ObjectType==VariableType.Text)
			return GetDefaultValText();
		else if(ObjectType==VariableType.Number)
			return GetDefaultValNumber();
		else if(ObjectType==VariableType.Boolean)
			return GetDefaultValBool();
		Debug.LogError("Unknown type:"+ObjectType);
		return null;
	}
	
	public void SetValNumber(int valNumber)
	{
		if(ObjectType==VariableType.Number)
		{
			// Assigning an equal value does nothing, so OnChange fires only on real changes; the
			// first set always passes because val is still null.
			if(!(val is int)||(int)val!=valNumber)
			{
				// For an already set single-set variable this only logs; the new value is still
				// stored and the event still fires.
				if(wasSet&&IsSingleSet)
					Debug.LogError("Can not change value of a single set variable:"+Name);
				// The unset-until result is ignored here, so a failing condition only logs and the
				// value is still stored.
				if(IsSingleSet)
					CheckUnsetUntilConditionals();
				wasSet=true;
				val=valNumber;
				TriggerChangeEvent();
			}
		}
		else
		{
			Debug.LogError("Variable Is Not A Number");
		}
	}

	/// <summary>
	/// Stores like SetValNumber but skips the single-set checks and TriggerChangeEvent, so no
	/// listener or achievement is notified.
	/// </summary>
	public void InternalSetValNumber(int valNumber)
	{
		if(ObjectType==VariableType.Number)
		{
			if(!(val is int)||(int)val!=valNumber)
			{
				wasSet=true;
				val=valNumber;
			}
		}
		else
		{
			Debug.LogError("Variable Is Not A Number");
		}
	}

	
	public void SetValBoolean(bool valBoolean)
	{
		if(ObjectType==VariableType.Boolean)
		{
			if(!(val is bool)||(bool)val!=valBoolean)
			{
				if(wasSet&&IsSingleSet)
					Debug.LogError("Can not change value of a single set variable:"+Name);
				if(IsSingleSet)
					CheckUnsetUntilConditionals();
				wasSet=true;
				val=valBoolean;
				TriggerChangeEvent();
			}
		}
		else
		{
			Debug.LogError("Variable Is Not A Boolean");
		}
	}

	public void InternalSetValBoolean(bool valBoolean)
	{
		if(ObjectType==VariableType.Boolean)
		{
			if(!(val is bool)||(bool)val!=valBoolean)
			{
				wasSet=true;
				val=valBoolean;
			}
		}
		else
		{
			Debug.LogError("Variable Is Not A Boolean");
		}
	}

	/// <summary>
	/// Returns the variable to its unset state; getters log and return defaults until a setter runs
	/// again.
	/// </summary>
	public void InternalClearVariable()
	{
		val=null;
		wasSet=false;
	}
	
	public void SetValText(string valText)
	{
		if(ObjectType==VariableType.Text)
		{
			if(!(val is string)||(string)val!=valText)
			{
				if(wasSet&&IsSingleSet)
					Debug.LogError("Can not change value of a single set variable:"+Name);
				if(IsSingleSet)
					CheckUnsetUntilConditionals();
				wasSet=true;
				val=valText;
				TriggerChangeEvent();
			}
		}
		else
		{
			Debug.LogError("Variable Is Not Text");
		}
	}

	public void InternalSetValText(string valText)
	{
		if(ObjectType==VariableType.Text)
		{
			if(!(val is string)||(string)val!=valText)
			{
				wasSet=true;
				val=valText;
			}
		}
		else
		{
			Debug.LogError("Variable Is Not Text");
		}
	}

	/// <summary>
	/// Parses the string into the current type: empty or unparseable input becomes 0 for Number and
	/// false for Boolean, so "12" gives 12 and "yes" gives false, while Text stores the string
	/// unchanged.
	/// </summary>
	public void SetValUsingExistingObjectType(string initValue)
	{
		if(ObjectType==VariableType.Text)
		{
			SetValText(initValue);
		}
		else if(ObjectType==VariableType.Number)
		{
			if(initValue==string.Empty)
			{
				SetValNumber(0);
			}
			else
			{
				int val=0;
				if(!int.TryParse(initValue, out val))
				{
					val=0;
				}
				SetValNumber(val);
			}
		}
		else if(ObjectType==VariableType.Boolean)
		{
			bool val=false;
			if(initValue==string.Empty)
			{
				SetValBoolean(val);
			}
			else
			{
				// bool.TryParse accepts only true or false, ignoring case and surrounding
				// whitespace.
				if(!bool.TryParse(initValue, out val))
				{
					val=false;
				}
				SetValBoolean(val);
			}
		}

	}
	/// <summary>
	/// Same parsing as SetValUsingExistingObjectType, but it goes through the Internal setters, so
	/// no change event fires.
	/// </summary>
	public void InternalSetValUsingExistingObjectType(string initValue)
	{
		if(ObjectType==VariableType.Text)
		{
			InternalSetValText(initValue);
		}
		else if(ObjectType==VariableType.Number)
		{
			if(initValue==string.Empty)
			{
				InternalSetValNumber(0);
			}
			else
			{
				int val=0;
				if(!int.TryParse(initValue, out val))
				{
					val=0;
				}
				InternalSetValNumber(val);
			}
		}
		else if(ObjectType==VariableType.Boolean)
		{
			bool val=false;
			if(initValue==string.Empty)
			{
				InternalSetValBoolean(val);
			}
			else
			{
				if(!bool.TryParse(initValue, out val))
				{
					val=false;
				}
				InternalSetValBoolean(val);
			}
		}
		
	}

	public bool CheckUnsetUntilConditionals(bool showError=true)
	{
		//This is used to check if a single set variables unsetUntil conditionals are true
		//If the function returns true it means all conditionals succeeded otherwise one failed
		bool retVal=true;
		// An empty list leaves retVal true, so a single-set variable with no unset-until
		// conditions always passes.
		if(UnsetUntilConditionals.Count>0)
		{
			for(int i=0; i<UnsetUntilConditionals.Count; i++)
			{
				retVal=ScriptEvaluator.EvaluateConditions(UnsetUntilConditionals[i].conditional);
				if(!retVal)
				{
					if(showError)
						Debug.LogError("Attempt to set variable before unset until conditionals were all true. VarName:"+Name+", Conditional:"+UnsetUntilConditionals[i].conditional);
					break;
				}
			}
		}
		return retVal;
	}

	void TriggerChangeEvent()
	{
		wasSet = true;//just in case to make sure that setting this variable was recognized
		if(OnChange!=null)
			OnChange(this);
		// Achievement tracking is told about the change after the variable's own subscribers.
		if(AchievementManager.IsActive)
			AchievementManager.VariableChange(this);
	}

	/// <summary>
	/// Two variables are equal when name, type and typed value match; reading the values logs an
	/// error for either side that is unset and compares the defaults instead.
	/// </summary>
	public override bool Equals (object obj)
	{
		if(obj == null)
			return false;
		VariableObject v = obj as VariableObject; 
		if ((System.Object)v == null)
		{
			//its not a variable
			return false;
		} 
		if(Name!=v.Name)
			return false;
		if(ObjectType!=v.ObjectType)
			return false;
		if(ObjectType==VariableType.Boolean)
			return (this.GetValBoolean() == v.GetValBoolean());
		if(ObjectType==VariableType.Number)
			return (this.GetValNumber() == v.GetValNumber());
		if(ObjectType==VariableType.Text)
			return (this.GetValText() == v.GetValText());
		return false;
	}
	
	public override string ToString ()
	{
		return GetValObject().ToString();
	}

	public override int GetHashCode()
	{
		return base.GetHashCode ();
	}
	public void InternalSetIsSingleSet(bool isSingleSet)
	{
		IsSingleSet=isSingleSet;
	}



	/// <summary>
	/// For each conditional, collects every variable written as Variable["name"] in its script and
	/// subscribes ConditionalListenerChange to that variable's OnChange. Each call rebuilds
	/// allVariablesInConditionals but adds further subscriptions, so repeated calls make the
	/// handler run once per subscription.
	/// </summary>
	public void SetupConditionalListeners()
	{

		if(Conditionals.Count>0)
		{
			int tempIndex;
			int endIndex;
			string varIndex;
			VariableObject varObj;
			for(int i=0; i<Conditionals.Count;i++)
			{
				string tempStr=Conditionals[i].conditional;
				Conditionals[i].allVariablesInConditionals=new List<VariableObject>();
				tempIndex=0;
				while(tempIndex>=0)
				{
					tempIndex=tempStr.IndexOf("Variable[", tempIndex);
					if(tempIndex<0)
						break;
					// Skips the nine characters of Variable[ plus the opening quote: in
					// Variable["a"]==true the name starts at 10, and the closing quote at 11 gives
					// "a".
					tempIndex+=10;
					endIndex=tempStr.IndexOf('"', tempIndex);
					if(endIndex>0)
					{
						varIndex=tempStr.Substring(tempIndex, endIndex-tempIndex);
						varObj=GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(varIndex);
						if(varObj!=null)
						{
							// A multi-set reference only logs an error and is still recorded and
							// subscribed.
							if(!varObj.IsSingleSet)
								Debug.LogError("Conditional invalid, can not use multiset variable:"+Name+", Conditional:"+tempStr);
							Conditionals[i].allVariablesInConditionals.Add(varObj);
							varObj.OnChange+=ConditionalListenerChange;
						}
						// Continuing from the closing quote moves the next search past this
						// reference.
						tempIndex=endIndex;
					}
					else
					{
						// tempIndex has already moved past Variable[, so the next search starts
						// beyond this malformed reference and the loop still ends.
						Debug.LogError("Unknown index (variable not in proper format):"+tempStr);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Any change to a watched variable runs every conditional again, not only the ones that name
	/// it.
	/// </summary>
	void ConditionalListenerChange(VariableObject varObj)
	{
		EvaulateAllConditionals();
	}

	//Returns true if we have changed our value from the evaluate which means the update scene is necessary, 
	//otherwise it returns false, which means you're good to go
	public bool EvaulateAllConditionals(bool isInGame=true)
	{
		VariableConditional varCond;
		bool wasVariableVaueChanged=false;
		// Conditionals are tried in list order, and the first whose referenced variables are all
		// set and whose script is true decides the value.
		for(int i=0; i<Conditionals.Count; i++)
		{
			varCond=Conditionals[i];
			bool varTest=true;
			for(int j=0; j<varCond.allVariablesInConditionals.Count; j++)
				if(!varCond.allVariablesInConditionals[j].WasSet)
					varTest=false;

			// A conditional with any unset referenced variable is skipped without evaluating its
			// script; one that names no variables is always evaluated.
			if(varTest)
			{
				if(ScriptEvaluator.EvaluateConditions(varCond.conditional))
				{
					// In game, a successful conditional unsubscribes from every watched variable
					// of every conditional, so the value is derived once and later changes do not
					// re-run it.
					for(int k=0; k<Conditionals.Count; k++)
					{
						if(isInGame)
						{
							for(int j=0; j<Conditionals[k].allVariablesInConditionals.Count; j++)
							{
								Conditionals[k].allVariablesInConditionals[j].OnChange-=ConditionalListenerChange;
							}
						}
					}
					// An unset or non-Boolean current value counts as changed: val null gives
					// true, and val true with set true gives false.
					if(val is bool)
						wasVariableVaueChanged=((bool)val!=varCond.set);
					else
						wasVariableVaueChanged=true;

					// In game the public setter fires OnChange so that dependent variables
					// re-evaluate; otherwise the value is stored without notification.
					if(isInGame)
						SetValBoolean(varCond.set);
					else
						InternalSetValBoolean(varCond.set);
					break;
				}
			}
		}
		return wasVariableVaueChanged;
	}
}

/// <summary>
/// One rule for a variable: a script in conditional and, for Conditionals, the Boolean to assign
/// when the script is true. VariableObject.SetupConditionalListeners fills
/// allVariablesInConditionals. Unset-until entries are built with set false, and
/// CheckUnsetUntilConditionals reads only their script.
/// </summary>
public class VariableConditional{
	public string conditional;
	public bool set;
	public List<VariableObject> allVariablesInConditionals;
	public VariableConditional(){

	}
	public VariableConditional( string conditional, bool set)
	{
		this.conditional=conditional;
		this.set=set;
	}
}
