/*
 * Holds one conversation: its dialog entries keyed by entry ID, its metadata, and the event hooks
 * that the controller raises while the conversation plays. The constructor builds Actors from
 * every entry's Actor and Conversant. ResultStatus raises OnResultStatusChange only when the value
 * actually changes.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

public class ConversationObject : ConversationBaseObject
{
	/// <summary>
	/// No handler can be attached before the constructor assigns ResultStatus, so construction
	/// never raises the change event.
	/// </summary>
	string resultStatus = String.Empty;
	
	public ConversationObject(int id, string title, string conversationGroupName, Dictionary<int,DialogEntryObject> dialog, int act, string resultStatus, bool isEnabled) : base(id)
	{
		Title = title;
		ConversationGroupName = conversationGroupName;
		Dialog = dialog;
		Act = act;
		IsEnabled = isEnabled;
		ResultStatus = resultStatus;
		
		SetupListOfAllActors();
	}
	
	public string Title { get; private set;}
	public Dictionary<int,DialogEntryObject> Dialog { get; private set;}
	public string ConversationGroupName { get; private set;}
	public List<int> Actors { get; private set;}
	public int Act { get; private set;}
	public string ResultStatus
	{
		get{return resultStatus;}
		set
		{
			if(resultStatus != value)
			{
				resultStatus = value;
				
				if(OnResultStatusChange != null) OnResultStatusChange(this);
			}
		}
	}
	
	public bool IsEnabled { get; private set;}
	
	public Action<ConversationObject> OnResultStatusChange;
	public Action<ConversationObject> OnComplete;
	public Action<ConversationObject> OnStart;
	public Action<ConversationObject, DialogEntryObject> OnDialog;
	public Action<ConversationObject, DialogEntryObject> OnDialogClosed;	
	
	/// <summary>
	/// Each ID appears once, in first-seen order across Dialog.Values, with each entry's actor
	/// checked before its conversant. Example: entries 1→2, 2→1 and 3→1 give [1, 2, 3].
	/// </summary>
	void SetupListOfAllActors()
	{
		Actors = new List<int>();
		
		foreach(DialogEntryObject convo in Dialog.Values)
		{			
			if(!Actors.Contains(convo.Actor))
				Actors.Add(convo.Actor);
			
			if(!Actors.Contains(convo.Conversant))
				Actors.Add(convo.Conversant);		
		}
	}
	
	public override string ToString ()
	{
		return base.ToString() + String.Join(", ", Dialog.Values.ToList<DialogEntryObject>().ConvertAll(i => i.ToString()).ToArray());
	}
	
	/// <summary>
	/// Checks the fields in a fixed order and returns a message for the first mismatch, or an empty
	/// string when all match. Actors are compared by position, so their order matters. Dialog
	/// entries are paired by ID regardless of order, and each pair is checked by the entry's own
	/// InternalIsEqual.
	/// </summary>
	public string InternalIsEqual(ConversationObject compare)
	{
		string rtv = string.Empty;

		if(Title != compare.Title)
		{
			rtv = "Conversation Object Title does not match:" + Title + "vs" + compare.Title;
		}
		else if(this.ConversationGroupName != compare.ConversationGroupName)
		{
			rtv = "Conversation Object ConversationGroupName does not match:" + this.ConversationGroupName + "vs" + compare.ConversationGroupName;
		}
		else if(this.Actors.Count != compare.Actors.Count)
		{
			rtv = "Conversation Object Actors count does not match";
		}
		else if(this.Act != compare.Act)
		{
			rtv = "Conversation Object Act does not match:" + this.Act + "vs" + compare.Act;
		}
		else if(this.ResultStatus != compare.ResultStatus)
		{
			rtv = "Conversation Object Result Status does not match:" + this.ResultStatus + "vs" + compare.ResultStatus;
		}
		else if(this.IsEnabled != compare.IsEnabled)
		{
			rtv = "Conversation Object Is Enabled does not match:" + this.IsEnabled + "vs" + compare.IsEnabled;
		}
		else
		{
			for(int i = 0; i < Actors.Count; i++)
			{
				if(Actors[i] != compare.Actors[i])
				{
					rtv = "Conversation Object Actors list does not match";
					break;
				}
			}

			if(rtv == string.Empty)
			{
				if(this.Dialog.Count != compare.Dialog.Count)
				{
					rtv = "Conversation Object Dialogs do not have the same count";
				}
				else
				{
					// The counts already match here, so finding every ID in compare means both
					// conversations have the same set of keys.
					foreach(DialogEntryObject value in this.Dialog.Values)
					{
						if(compare.Dialog.ContainsKey(value.ID))
						{
							rtv = value.InternalIsEqual(compare.Dialog[value.ID]);
							if(rtv != string.Empty)
								break;
						}
						else
						{
							rtv = "Conversation Object Dialog ids do not match, dialog id:" + value.ID + " could not be found";
							break;
						}
					}
				}
			}
		}
		
		return rtv;
	}
}
