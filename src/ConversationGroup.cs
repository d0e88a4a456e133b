/*
 * Holds a named list of conversations and finds one by ID or title. Each lookup returns the first
 * match in list order, or null when there is none. InternalIsEqual compares this group with
 * another and reports the first difference as a message, or an empty string when they match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class ConversationGroup
{
	public ConversationGroup(string name, List<ConversationObject> conversationObjCollection)
	{
		Name = name;
		ConversationObjCollection = conversationObjCollection;
	}
	
	public string Name { get; private set;}
	public List<ConversationObject> ConversationObjCollection { get; private set;}
	
	public ConversationObject GetConversationByID(int conversationID)
	{
		return ConversationObjCollection.FirstOrDefault(i => i.ID == conversationID);
	}

	public ConversationObject GetConversationByTitle(string title)
	{
		return ConversationObjCollection.FirstOrDefault(i => i.Title == title);
	}
	
	/// <summary>
	/// Conversations are compared by index, so two groups holding the same conversations in a
	/// different order still report a mismatch.
	/// </summary>
	public string InternalIsEqual(ConversationGroup compare)
	{
		string rtv = string.Empty;

		if (compare.Name != this.Name)
		{
			rtv = "Conversation Group Name was not equal:" + compare.Name + "vs" + this.Name;
		}
		else if(compare.ConversationObjCollection.Count != ConversationObjCollection.Count)
		{
			rtv = "Conversation Group does not have the same number of conversations objects";
		}
		else
		{
			for(int i = 0; i < ConversationObjCollection.Count; i++)
			{
				rtv = ConversationObjCollection[i].InternalIsEqual(compare.ConversationObjCollection[i]);

				if(rtv != string.Empty)
					break;
			}
		}
		
		return rtv;
	}
	
}
