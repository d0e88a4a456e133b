/*
 * Loads one story's variable definitions from an XML resource into a dictionary of VariableObject
 * keyed by name, all of them unset, and then stores the story type's number in ActiveStoryIndex.
 * Rules come from condition and unsetCondition child tags. SetupConditionalListeners first expands
 * each StartsWithVar rule into one Variable["name"]==value rule per matching variable, then has
 * each variable subscribe to the variables its rules name. Those subscriptions look names up
 * through GlobalStorage.Instance.WorldData.VariableSystem rather than this instance's dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
public class VariableSystem:ParseSystem{
	private Dictionary<string, VariableObject> variables=new Dictionary<string, VariableObject>();

	private const string VARIABLE_TAG="variable";
	private const string CONDITION_TAG="condition";
	private const string UNSET_CONDITION_TAG="unsetCondition";
	private const string STARTS_WITH_VAR_STR = "StartsWithVar(";

	public const string XML_FOLDER="/Variables";
	private const string XML_FILE_NAME = "Variables";

	public Dictionary<string, VariableObject> Variables{ get { return variables; } }
	public VariableSystem(StoryManager.StoryTypes storyType, bool trackVariables=true):base(){
		// An Unset story type logs an error and is replaced with RitaStory, so a concrete story
		// folder is loaded.
		if(storyType==StoryManager.StoryTypes.Unset)
		{
			Debug.LogError("StoryType Unset, falling back to RitaStory for now");
			storyType=StoryManager.StoryTypes.RitaStory;
		}

		string folderPath = RESOURCES_FOLDER_PATH + StoryManager.GetStoryFolderFromStoryType(storyType) + XML_FOLDER;
		ParseData(ResourceLoader.LoadXMLFromResources(XML_FILE_NAME, folderPath), trackVariables);

		// If the XML lacks ActiveStoryIndex it is created as a single-set tracking Number; parsed
		// variables start unset, so the SetValNumber below stores the enum value without the
		// single-set error and fires OnChange.
		VariableObject activeStoryIndex=GetVariableByIndexCustom("ActiveStoryIndex", false);
		if(activeStoryIndex==null)
		{
			activeStoryIndex=new VariableObject(VariableObject.VariableType.Number, "ActiveStoryIndex", true, true);
			AddCustomVariable(activeStoryIndex);
		}
		activeStoryIndex.SetValNumber((int)storyType);
	}

	void ParseData(string xml, bool trackVariables)
	{
		TinyXmlReader xmlReader = new TinyXmlReader(xml);
		while(xmlReader.Read())
		{
			if(xmlReader.tagName==VARIABLE_TAG && xmlReader.isOpeningTag)
			{
				// singleSet defaults to true and a missing groupID to -1; a non-numeric groupID,
				// an unknown type name or a singleSet other than true or false throws from
				// int.Parse, Enum.Parse or bool.Parse.
				string name=xmlReader.attributeDictionary.GetValueOrDefault("name", string.Empty);
				string type=xmlReader.attributeDictionary.GetValueOrDefault("type", string.Empty);
				string isSingleSet=xmlReader.attributeDictionary.GetValueOrDefault("singleSet", "true");
				string groupIDStr = xmlReader.attributeDictionary.GetValueOrDefault("groupID", string.Empty);
				int groupID;
				if(groupIDStr == string.Empty)
					groupID = -1;
				else
					groupID = int.Parse(groupIDStr);

				bool isTrackingVariable = true;
				if(name!=string.Empty && type!=string.Empty)
				{
					VariableObject.VariableType actualType=(VariableObject.VariableType)System.Enum.Parse(typeof(VariableObject.VariableType), type);
					// A repeated name replaces the earlier definition, because the indexer assigns
					// rather than adds.
					variables[name]=new VariableObject(actualType, name, bool.Parse(isSingleSet), isTrackingVariable);

					if(groupID >= 0)
						variables[name].SetGroupID(groupID);

					if(trackVariables)
						SituationEditorDebug.VariableAdded(variables[name], false);

					if(!xmlReader.isSelfClosingTag)
					{
						// Reads child tags until this variable's closing tag; a condition without
						// contents or without a set attribute is dropped.
						while(xmlReader.Read(VARIABLE_TAG))
						{
							if(xmlReader.tagName==CONDITION_TAG && xmlReader.isOpeningTag)
							{
								string contents=xmlReader.GetContents();
								string setToStr=xmlReader.attributeDictionary.GetValueOrDefault("set", string.Empty);
								if(contents!=string.Empty && setToStr!=string.Empty)
								{
									variables[name].Conditionals.Add(new VariableConditional(contents, bool.Parse(setToStr)));
								}
							}
							else if(xmlReader.tagName==UNSET_CONDITION_TAG && xmlReader.isOpeningTag)
							{
								string contents=xmlReader.GetContents();
								if(contents!=string.Empty)
								{
									variables[name].UnsetUntilConditionals.Add(new VariableConditional(contents, false));
								}
							}
						}
					}


				}

			}
		}
	}

	/// <summary>
	/// Runs PostProcessConditional once for each entry in a variable's Conditionals, with the count
	/// read again as the list changes.
	/// </summary>
	public void PostProcessVariables()
	{
		foreach(VariableObject varObj in variables.Values)
		{
			for(int j=0; j<varObj.Conditionals.Count; j++)
			{
				PostProcessConditional(varObj);
			}
		}
	}

	private void PostProcessConditional(VariableObject varObj)
	{
		//eg. <condition set="true">StartsWithVar(_happyrita_test, true)</condition>
		for(int i=0; i<varObj.Conditionals.Count; i++)
		{
			string varConditionalStr = varObj.Conditionals[i].conditional;
			if(varConditionalStr.StartsWith(STARTS_WITH_VAR_STR))
			{
				bool setValueForAllPrefix = varObj.Conditionals[i].set;
				// The removed entry is replaced by entries appended at the end of the list; i
				// steps back once for the removal and forward once for each appended entry.
				varObj.Conditionals.RemoveAt(i);
				i--;

				int startIndex = 0;
				int endIndex = 0;
				string processStr = string.Empty;
				string variablePrefix;
				string boolValue = string.Empty;
				string tempStr = string.Empty;
				endIndex = varConditionalStr.IndexOf(')', startIndex);
				processStr = varConditionalStr.Substring(startIndex, endIndex-startIndex+1);
				processStr = processStr.Substring(processStr.IndexOf('(')+1);
				processStr = processStr.Substring(0, processStr.Length-1);
				// For StartsWithVar("ab", true), processStr is "ab" in quotes followed by ",
				// true"; the prefix drops its first character and the one before the comma, giving
				// ab, and boolValue is " true" with its leading space.
				variablePrefix = processStr.Substring(1, processStr.IndexOf(',')-2);
				boolValue = processStr.Substring(processStr.IndexOf(',')+1);

				List<VariableObject> allVars = GetAllVariableThatStartWithIndex(variablePrefix);
				if(allVars.Count>0)
				{
					//Create all the conditionals
					for(int j=0; j<allVars.Count; j++)
					{
						VariableObject localVar = allVars[j];
						//We don't allow a variable to depend on itself
						if(localVar.Name!=varObj.Name)
						{
							// Each matching variable yields a rule such as Variable["ab1"]== true
							// carrying the original set value.
							tempStr = "Variable[\"" + localVar.Name + "\"]==" + boolValue;
							varObj.Conditionals.Add(new VariableConditional(tempStr, setValueForAllPrefix));
							i++;
						}
					}
				}
				else
				{
					// The StartsWithVar entry has already been removed, so with no matches the
					// variable simply loses that rule.
					Debug.LogError("Could not find any variables that starts with:"+variablePrefix);
				}
			}
		}
	}

	public void SetupConditionalListeners()
	{
		// Expansion must run first, because listener setup only finds Variable["..."] references
		// and StartsWithVar rules contain none.
		PostProcessVariables();
		foreach(VariableObject varObj in variables.Values)
		{
			varObj.SetupConditionalListeners();
		}
	}

	public VariableObject GetVariableByIndex(string index)
	{
		return GetVariableByIndexCustom(index, true);
	}
	
	/// <summary>
	/// Returns null when the name is missing, and logs only when showWarning is true.
	/// </summary>
	public VariableObject GetVariableByIndexCustom(string index, bool showWarning)
	{
		VariableObject ret=null;
		if(!variables.TryGetValue(index, out ret))
		{
			if(showWarning)
				Debug.LogError("Variable by that index could not be found:"+index);
		}

		return ret;
	}

	public List<VariableObject> GetAllVariableThatStartWithIndex(string startsWithIndex)
	{
		List<VariableObject> retVal = new List<VariableObject>();
		// Results follow the dictionary's enumeration order.
		foreach(KeyValuePair<string, VariableObject> kvp in variables)
		{
			if(kvp.Key.StartsWith(startsWithIndex))
			{
				retVal.Add(kvp.Value);
			}
		}
		return retVal;
	}
	
	public void CreateVariableByIndex(string name, VariableObject.VariableType actualType, bool isSingleSet)
	{
		// Replaces any variable of that name with a fresh unset, non-tracking one; handlers
		// subscribed to the old object stay on the old object.
		variables[name]=new VariableObject(actualType, name, isSingleSet, false);
	}

	public void AddCustomVariable(VariableObject varObj)
	{
		// Dictionary.Add throws if the name already exists.
		variables.Add(varObj.Name, varObj);
	}

	public void PrintVariables()
	{
		string retStr=string.Empty;
		foreach(VariableObject v in variables.Values)
		{
			// ToString logs an error for each unset variable and prints its type default.
			retStr+=v.Name+"("+v.ObjectType+")="+v.ToString()+"\n";
		}
		Debug.Log (retStr);
	}
}
