/*
 * Reads injury definitions from an XML resource and hands each NPC's list to that NPC's
 * InjuryController. The constructor parses at once: Parse walks the document for npc elements, and
 * ParseNPCInjuryData collects that NPC's injury and distressed entries in document order with
 * rising priority. The per-action helpers build texture-swap and state-change actions. Passing a
 * list of existing controllers switches delivery from a world-data lookup to a match on GameObject
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class InjurySystem : ParseSystem
{
	#region constants
	private const string XML_FOLDER = "/Injuries";
	private const string XML_FILE_NAME = "InjuryData";
	private const string NPC_ELEMENT = "npc";
	private const string INJURY_ELEMENT = "injury";
	private const string DISTRESSED_ELEMENT = "distressed";
	private const string TEXTURE_SWAP_ELEMENT = "textureSwap";
	private const string DISTRESSED_TEXTURE_SWAP_ELEMENT = "distressedTextureSwap";
	private const string STATE_CHANGE_ELEMENT = "stateChange";
	#endregion

	#region members
	private List<InjuryController> existingInjuryController;
	#endregion

	#region constructors
	public InjurySystem(List<InjuryController> existingInjuryController = null)
	{
		this.existingInjuryController = existingInjuryController;

		Parse();
	}
	#endregion

	#region private methods
	private void Parse()
	{
		string xmlText = ResourceLoader.LoadXMLFromResources(XML_FILE_NAME, "Data/RitaStory/Injuries");
		TinyXmlReader reader = new TinyXmlReader(xmlText);
		// Only opening npc tags start a block; the tags inside are read by ParseNPCInjuryData's
		// own loop.
		while(reader.Read()) {
			if(reader.tagName == NPC_ELEMENT && reader.isOpeningTag) {
				ParseNPCInjuryData(reader);
			}
		}
	}

	private InjuryData ParseInjuryData(TinyXmlReader reader, string npcName, int priorityLevel)
	{
		var name = reader.attributeDictionary["name"];
		string startDayStr = reader.attributeDictionary.GetValueOrDefault("startDay", string.Empty);
		string endDayStr = reader.attributeDictionary.GetValueOrDefault("endDay", string.Empty);
		// A missing or empty startDay or endDay attribute leaves that day at 0; a present value
		// must parse as an integer or int.Parse throws.
		int startDay = 0;
		if(startDayStr != string.Empty) {
			startDay = int.Parse(startDayStr);
		}

		int endDay = 0;
		if(endDayStr != string.Empty) {
			endDay = int.Parse(endDayStr);
		}
		
		List<InjuryAction> injuryActions = new List<InjuryAction>();
		// Reads the injury element's children in order; only textureSwap and stateChange tags
		// become actions, and other tags are skipped.
		while(reader.Read(INJURY_ELEMENT)) {
			if(reader.isOpeningTag) {
				if(reader.tagName == TEXTURE_SWAP_ELEMENT) {
					injuryActions.Add(ParseTextureSwapInjuryAction(reader));
				} else if(reader.tagName == STATE_CHANGE_ELEMENT) {
					injuryActions.Add(ParseStateChangeInjuryAction(reader));
				}
			}
		}

		return new InjuryData(name, injuryActions, priorityLevel, startDay, endDay);
	}

	private DistressedInjuryData ParseDistressedData(TinyXmlReader reader, string npcName, int priorityLevel)
	{
		var name = "Distressed";
		string levelDaysStr = reader.attributeDictionary.GetValueOrDefault("levelDays", string.Empty);
		var levelDays = new List<int>();
		// levelDays is a comma list of integers: "2,5,9" yields [2, 5, 9], and an absent attribute
		// gives an empty list.
		if(levelDaysStr != string.Empty) {
			var splitStrings = levelDaysStr.Split(',');
			for(int i = 0; i < splitStrings.Length; i++) {
				levelDays.Add(int.Parse(splitStrings[i]));
			}
		}

		List<InjuryAction> injuryActions = new List<InjuryAction>();
		while(reader.Read(DISTRESSED_ELEMENT)) {
			if(reader.isOpeningTag) {
				if(reader.tagName == DISTRESSED_TEXTURE_SWAP_ELEMENT) {
					injuryActions.Add(ParseDistressedTextureSwapInjuryAction(reader));
				}
			}
		}

		return new DistressedInjuryData(name, injuryActions, priorityLevel, levelDays);
	}
	
	private TextureSwapInjuryAction ParseDistressedTextureSwapInjuryAction(TinyXmlReader reader)
	{
		return new TextureSwapInjuryAction(reader.attributeDictionary["default"], reader.attributeDictionary["default"]);
	}

	private TextureSwapInjuryAction ParseTextureSwapInjuryAction(TinyXmlReader reader)
	{
		return new TextureSwapInjuryAction(reader.attributeDictionary["default"], reader.attributeDictionary["replacement"]);
	}

	private StateChangeInjuryAction ParseStateChangeInjuryAction(TinyXmlReader reader)
	{
		// value goes through bool.Parse, so it must read true or false in any letter case.
		return new StateChangeInjuryAction(reader.attributeDictionary["state"], bool.Parse(reader.attributeDictionary["value"]));
	}

	private void ParseNPCInjuryData(TinyXmlReader reader)
	{
		string npcName = reader.attributeDictionary["name"];
		List<InjuryData> injuryDatas = new List<InjuryData>();
		// Priority follows document order across both element kinds: an NPC with injury,
		// distressed, injury children gets priorities 1, 2 and 3.
		int NPCPriorityCounter = 1;
		while(reader.Read(NPC_ELEMENT)) {
			if(reader.isOpeningTag) {
				if(reader.tagName == INJURY_ELEMENT) {
					injuryDatas.Add(ParseInjuryData(reader, npcName, NPCPriorityCounter));
					NPCPriorityCounter++;
				}
				else if(reader.tagName == DISTRESSED_ELEMENT) {
					injuryDatas.Add(ParseDistressedData(reader, npcName, NPCPriorityCounter));
					NPCPriorityCounter++;
				}
			}
		}

		//if 'newly' parsed and not added
		if(existingInjuryController == null) {
			//get the UWE 'OnLoad'
			UniqueWorldElement npc = GlobalStorage.Instance.WorldData.GetUniqueWorldElementByID(npcName, true);
			// A missing NPC or controller only logs a warning, and the parsed data for that NPC is
			// dropped.
			if(npc != null) {
				//get the injury controller if it has one
				InjuryController inj = npc.GetComponent<InjuryController>();
				if(inj != null) {
					//setup and add it to the dictionary
					inj.Setup(npcName, injuryDatas, true);
				} else {
					Debug.LogWarning("Injury Controller not found on npc:" + npcName);
				}
			} else {
				Debug.LogWarning("NPC not found for injury data:" + npcName);
			}
		}
		//otherwise update the existing one
		else {
			//loop over the list looking for any InjuryController that has the correct name which is the NPCs name
			foreach(InjuryController ic in existingInjuryController) {
				// Only the first controller whose GameObject name equals the npc name is set up;
				// the return skips the warning below.
				if(ic.gameObject.name == npcName) {
					ic.Setup(npcName, injuryDatas, false);	
					return;
				}
			}
			Debug.LogWarning("Could not find injury controller to setup up:" + npcName);
		}
	}
	#endregion

	/// <summary>
	/// Always true, since all parsing finishes in the constructor.
	/// </summary>
	public bool IsComplete()
	{
		return true;
	}
}

/// <summary>
/// Pairs a state name with the boolean read from the value attribute; both are fixed at
/// construction.
/// </summary>
public class StateChangeInjuryAction : InjuryAction
{
	#region properties
	private string stateName;
	public string StateName { get { return stateName; } }
	private bool value;
	public bool Value { get { return value; } }
	#endregion

	#region constructors
	public StateChangeInjuryAction(string stateName, bool value)
	{
		this.stateName = stateName;
		this.value = value;
	}
	#endregion

	public override string ToString()
	{
		return base.ToString() + " StateChange stateName:" + stateName + ", value:" + value;
	}
}

/// <summary>
/// Pairs a default texture name with its replacement, both fixed at construction.
/// </summary>
public class TextureSwapInjuryAction : InjuryAction
{
	#region properties
	private string defaultTextureName;
	public string DefaultTextureName { get { return defaultTextureName; } }
	private string replacementTextureName;
	public string ReplacementTextureName { get { return replacementTextureName; } }
	#endregion

	#region constructors
	public TextureSwapInjuryAction(string defaultTextureName, string replacementTextureName)
	{
		this.defaultTextureName = defaultTextureName;
		this.replacementTextureName = replacementTextureName;
	}
	#endregion

	public override string ToString()
	{
		return base.ToString() + " TextureSwap default:" + defaultTextureName + ", Replacement:" + replacementTextureName;
	}
}
