/*
 * Builds situation definitions from XML text assets in the story's resources folder and keeps them
 * in a dictionary keyed by situation id; a separate dictionary holds named runtime situation
 * variables. Parsing follows one TinyXmlReader through nested methods. ParseData finds each
 * opening situation tag. ParseSituation reads its attributes and then its module, input and
 * default children. ParseModule and ParseActions walk each module, and one ParseAction method per
 * tag turns that tag's attributes, child elements or body text into an action object. Each nested
 * method loops on reader.Read(tag) for its own element, so a caller must read attributes before
 * calling it.
 */
using UnityEngine;
using System.Collections.Generic;
using Situations;

/// <summary>
/// Turns situation XML into SituationPrimaryObject graphs. GetSituationByID also loads and parses a
/// single situation file when the requested id was not part of the initial parse.
/// </summary>
public class SituationSystem : ParseSystem {

	/// <summary>
	/// Appended to the resources path and the story folder to give the folder that holds every
	/// situation XML file.
	/// </summary>
	private const string XML_FOLDER = "/Situations";
	private const string XML_FILE_NAME = "SituationData";
	/// <summary>
	/// Tag names the parser compares against reader.tagName; they are case-sensitive string
	/// matches.
	/// </summary>
	private const string SITUATION_TAG = "situation";
	private const string MODULE_TAG = "module";
	private const string INPUT_TAG = "input";
	private const string DEFAULT_TAG = "default";

	/// <summary>
	/// Child element of an if/elseif branch whose trimmed, entity-decoded body becomes the branch's
	/// condition expression.
	/// </summary>
	private const string CONDITIONS_STRING_TAG = "conditionsString";

	#region Actions

	private const string ACTIONS_TAG = "actions";
	/// <summary>
	/// Tag names matched in the switch in ParseActions; a tag with no case there is logged as
	/// unknown and produces no action.
	/// </summary>
	private const string ACTION_GAME_TIME = "gameTime";
	private const string ACTION_PATH_TO = "pathTo";
	private const string ACTION_WAIT_UNTIL = "waitUntil";
	private const string ACTION_CONVERSATION = "conversation";
	private const string ACTION_RULE = "rule";
	private const string ACTION_ADD_EVENT = "addEvent";
	private const string ACTION_REMOVE_EVENT = "removeEvent";
	private const string ACTION_USER_SCRIPT = "userScript";
	private const string ACTION_GAME_EVENT = "gameEvent";
	private const string ACTION_ENABLE = "enable";
	private const string ACTION_AUDIO = "audio";
	private const string ACTION_NPC = "npc";
	private const string ACTION_TRIGGER = "trigger";
	private const string ACTION_TWEEN = "tween";
	private const string ACTION_DEBUG_LOG = "debugLog";
	private const string ACTION_GOTO = "goto";
	private const string ACTION_CHILD_SITUATION = "childSituation";
	private const string ACTION_SITUATION_VARIABLE = "situationVariable";
	private const string ACTION_INVENTORY_STATUS = "inventoryStatus";
	private const string ACTION_UNIQUE_ELEMENT = "uniqueElement";
	private const string ACTION_VARIABLE = "variable";
	private const string ACTION_CAMERA = "camera";
	private const string ACTION_GUIDE = "guide";
	private const string ACTION_AREA_BOUNDS = "areaBounds";

	//the tag for the action inside the module that saves the checkpoint
	private const string ACTION_CHECKPOINT_SAVE = "checkpointSave";

	#endregion //Actions

	/// <summary>
	/// Shared by every module and situation this instance parses and never reset, so generated ids
	/// keep rising across files: the first unnamed action gets "1", the next "2", and so on.
	/// Explicit ids that start with a digit are rejected in ParseActions, so authored ids cannot
	/// take the same form as generated ones.
	/// </summary>
	public int actionAutoID = 1; //when building a situation not all related actions require touching the code. Not needing to keep the ids in sync between the script, xml, and the code is nice.

	/// <summary>
	/// Filled with Dictionary.Add, so a second situation with an id already present throws instead
	/// of replacing the first. Parse and LoadedAndGetSituationForEditor both replace it with a new
	/// dictionary.
	/// </summary>
	private Dictionary<string, SituationPrimaryObject> situations;
	/// <summary>
	/// Values set at run time through AddSituationVariable; kept apart from the VariableSystem that
	/// inputs and defaults resolve against, and untouched by re-parsing.
	/// </summary>
	private Dictionary<string, VariableObject> situationVariables = new Dictionary<string, VariableObject>();

	//readonly
	private readonly bool LOAD_SITUATIONS_ON_DEMAND_IN_EDITOR = true;
	/// <summary>
	/// Remembered so that on-demand loading in GetSituationByID looks in the same story folder as
	/// the initial parse.
	/// </summary>
	private StoryManager.StoryTypes loadedStoryType;

	/// <summary>
	/// Parses every situation file for the story at once, so the object is ready for lookups as
	/// soon as construction ends.
	/// </summary>
	public SituationSystem(StoryManager.StoryTypes storyType)
	{
		loadedStoryType = storyType;
		Parse(storyType);
	}

	/// <summary>
	/// Starts from an empty dictionary, then parses every XML asset found under the resources path,
	/// the story's folder and the situations folder.
	/// </summary>
	private void Parse(StoryManager.StoryTypes storyType){
		situations = new Dictionary<string, SituationPrimaryObject>();
		if(ShouldLoadSituationsOnDemand()){
		}
		ParseAllData(ResourceLoader.LoadAllXMLFromResources(RESOURCES_FOLDER_PATH + StoryManager.GetStoryFolderFromStoryType(storyType) + XML_FOLDER));
	}

	/// <summary>
	/// True only when running inside the Unity editor and the readonly flag is set.
	/// </summary>
	private bool ShouldLoadSituationsOnDemand()
	{
		return (Application.isEditor && LOAD_SITUATIONS_ON_DEMAND_IN_EDITOR);
	}

	/// <summary>
	/// Re-parses every situation from a fixed resources path rather than the loaded story type,
	/// replacing the instance's dictionary. alternateVariableSystem, when given, resolves input and
	/// default variables. The returned dictionary is the one GetSituationByID reads from, so
	/// changes made to it by the caller are visible there.
	/// </summary>
	public Dictionary<string, SituationPrimaryObject> LoadedAndGetSituationForEditor(VariableSystem alternateVariableSystem = null)
	{
		situations = new Dictionary<string, SituationPrimaryObject>();
		ParseAllData(ResourceLoader.LoadAllXMLFromResources("Data/RitaStory/Situations"), alternateVariableSystem);
		return situations;
	}

	/// <summary>
	/// Checks the parsed dictionary first. On a miss it parses the single file for that id and
	/// looks again; if the id is still absent it logs an error and returns null. A null id makes
	/// TryGetValue throw ArgumentNullException.
	/// </summary>
	public SituationPrimaryObject GetSituationByID(string id){
		SituationPrimaryObject situation = null;
		if(!situations.TryGetValue(id, out situation)){
			LoadAndParseSituationsOnTheFly(id);
			if(!situations.TryGetValue(id, out situation)){
				Debug.LogError("Situation could not be found by id:" + id);
			}
		}
		return situation;
	}

	/// <summary>
	/// Asks ResourceLoader for one XML asset by situation id inside the story's situation folder
	/// and parses it with no alternate variable system. Every situation in that text is added, so a
	/// file holding an id that is already loaded makes Add throw.
	/// </summary>
	private void LoadAndParseSituationsOnTheFly(string situationID)
	{
		string singleXMLForSituation = ResourceLoader.LoadXMLFromResources(situationID, RESOURCES_FOLDER_PATH + StoryManager.GetStoryFolderFromStoryType(loadedStoryType) + XML_FOLDER);
		ParseData(singleXMLForSituation);
	}

	/// <summary>
	/// Returns null after logging when the name was never set with AddSituationVariable or was
	/// removed by ClearSituationVariables.
	/// </summary>
	public VariableObject GetSituationVariableByIndex(string index){
		VariableObject vo = null;
		if(!situationVariables.TryGetValue(index, out vo)) {
			Debug.LogError("Could not find Situation Variable by the name:" + index);
		}
		return vo;
	}

	/// <summary>
	/// An existing variable keeps its declared type. With the same type only its value is replaced;
	/// with a different type an error is logged and the old value stays. A new name creates a
	/// variable of the given type first, then sets the value through that type, so adding "count"
	/// as Number with "3" stores a Number holding 3.
	/// </summary>
	public void AddSituationVariable(string name, VariableObject.VariableType objType, string valStr)
	{
		if(situationVariables.ContainsKey(name)){
			VariableObject variableObj = situationVariables[name];
			if(variableObj.ObjectType == objType){
				variableObj.SetValUsingExistingObjectType(valStr);
			} else {
				Debug.LogError ("Trying to change type of an already set situation variable:" + name + "," + objType);
			}
		} else {
			//let the value override the type, setting of the variable should be nice, rules are for declaring
			VariableObject newVar = new VariableObject(objType, name, false, false);
			newVar.SetValUsingExistingObjectType(valStr);
			situationVariables.Add(name, newVar);
		}
	}

	public void PrintSituationVariables()
	{
		// Logs one line per stored variable, in the dictionary's enumeration order.
		foreach(VariableObject vo in situationVariables.Values)
		{
			Debug.Log("VarObj:" + vo.Name + "=" + vo.ToString());
		}
	}

	/// <summary>
	/// Removes only runtime situation variables; parsed situations stay loaded.
	/// </summary>
	public void ClearSituationVariables()
	{
		situationVariables.Clear();
	}

	/// <summary>
	/// Parses the assets in list order into the current dictionary, so a situation id repeated in
	/// two files throws on the second.
	/// </summary>
	private void ParseAllData(List<TextAssetCustom> xmlAssets, VariableSystem alternateVariableSystem = null){
		foreach(TextAssetCustom ta in xmlAssets){
			ParseData(ta.text, alternateVariableSystem);
		}
	}

	/// <summary>
	/// Scans the whole text and hands every opening situation tag to ParseSituation, which reads up
	/// to the end of that situation before this loop continues. Text outside situation tags is
	/// skipped.
	/// </summary>
	private void ParseData(string xml, VariableSystem alternateVariableSystem = null){
		TinyXmlReader sitReader = new TinyXmlReader(xml);
		while(sitReader.Read())
		{
			if(sitReader.tagName == SITUATION_TAG && sitReader.isOpeningTag)
			{
				SituationPrimaryObject situation = ParseSituation(sitReader, alternateVariableSystem);
				situations.Add(situation.ID, situation);
			}
		}
	}

	/// <summary>
	/// All attributes are read while the reader still sits on the opening situation tag, because
	/// the child loop below moves the reader away from it. Missing attributes become empty strings
	/// rather than null.
	/// </summary>
	private SituationPrimaryObject ParseSituation(TinyXmlReader reader, VariableSystem alternateVariableSystem = null){
		string id = reader.attributeDictionary.GetValueOrDefault<string, string>("id", string.Empty);
		string conversationGroupName = reader.attributeDictionary.GetValueOrDefault<string, string>("conversationGroupName", string.Empty);
		string sceneName = reader.attributeDictionary.GetValueOrDefault<string, string>("sceneName", string.Empty);
		string musicID = reader.attributeDictionary.GetValueOrDefault<string, string>("musicID", string.Empty);
		string startingModuleID = reader.attributeDictionary.GetValueOrDefault<string, string>("startingModuleID", string.Empty);
		string checkpointLoadModuleID = reader.attributeDictionary.GetValueOrDefault<string, string>("checkpointLoadModuleID", string.Empty);
		
		// Falls back to editorModuleID when checkpointLoadModuleID is absent or empty and logs
		// that on every parse; if both are missing the value stays empty.
		if(checkpointLoadModuleID == string.Empty){
			checkpointLoadModuleID = reader.attributeDictionary.GetValueOrDefault<string, string>("editorModuleID", string.Empty);
			Debug.Log(id + ": checkpointLoadModuleID not found, falling back to editorModuleID. This will be fixed the next time you save the situation.");
		}

		string varName;
		VariableObject varObj;
		List<string> inputChoiceOptions = null;
		
		SituationPrimaryObject situation = new SituationPrimaryObject(id, conversationGroupName, sceneName, musicID, startingModuleID, checkpointLoadModuleID);
		
		SituationInputObject inputObj;
		string valueStr;
		SituationDefaultObject defaultObj;
		// Variable system used to resolve input and default variables. An alternate system always
		// wins over the global one; with neither, every input and default element in the situation
		// is skipped.
		VariableSystem ms = null;
		//for later after situation is finished being parsed, we could use the variable swapper here if you need 
		//to parse a situation for the editor only.
		if(GlobalStorage.no_instantiate_instance != null){
			ms = GlobalStorage.Instance.WorldData.VariableSystem;
		}
		if(alternateVariableSystem != null){
			ms = alternateVariableSystem;
		}
		
		// A missing id or starting module is only logged; the situation is still built and added
		// under the empty key, so a second situation with no id throws on Add.
		if(id == string.Empty){
			Debug.LogError("Unlisted id for situation");
		}

		if(startingModuleID == string.Empty){
			Debug.LogError("Starting Module ID not set for situation");
		}
		
		// Each opening child tag decides the branch; closing tags and any other tag names are
		// passed over.
		while(reader.Read(SITUATION_TAG)){
			if(reader.isOpeningTag){
				if(reader.tagName == MODULE_TAG){
					// ParseModule reads up to the module's end tag, so the module's action tags
					// never reach this loop.
					situation.AddModule(ParseModule(situation, MODULE_TAG, reader, conversationGroupName));
				} else if(reader.tagName == INPUT_TAG){
					//parse some rules for input choices
					if(ms != null){
						// The input names a variable in the variable system; its type decides
						// whether choices are read.
						varName = reader.attributeDictionary.GetValueOrDefault<string, string>("variable", string.Empty);
						varObj = ms.GetVariableByIndex(varName);
						inputChoiceOptions = null;
						
						// Boolean inputs keep a null options list and read nothing more here.
						// Other types read to the end of the input element and collect non-empty
						// choice text in document order, so choices "Left", "", "Right" give
						// ["Left", "Right"].
						if(varObj.ObjectType != VariableObject.VariableType.Boolean){
							inputChoiceOptions = new List<string>();
							while(reader.Read(INPUT_TAG)){
								if(reader.isOpeningTag && reader.tagName == "choices"){
									while(reader.Read("choices")){
										if(reader.tagName == "choice"){
											string text = reader.attributeDictionary.GetValueOrDefault<string, string>("text", string.Empty);
											if(text != string.Empty){
												inputChoiceOptions.Add(text);
											}
										}
									}
								}
								
							}
						}
						// The input object pairs the resolved variable with its options (null for
						// Boolean) and is stored in document order.
						inputObj = new SituationInputObject(varObj, inputChoiceOptions);
						situation.AddNewInput(inputObj);
					}
				} else if(reader.tagName == DEFAULT_TAG){

					// A default pairs a resolved variable with the raw text of its set attribute;
					// no conversion to the variable's type happens here.
					if(ms != null){
						varName = reader.attributeDictionary.GetValueOrDefault<string, string>("variable", string.Empty);
						varObj = ms.GetVariableByIndex(varName);
						valueStr = reader.attributeDictionary.GetValueOrDefault<string, string>("set", string.Empty);
						defaultObj = new SituationDefaultObject(varObj, valueStr);
						situation.Defaults.Add(defaultObj);
					}
				}
			}
		}
		
		return situation;
	}

	/// <summary>
	/// The id is read only when the top-level tag is module; for any other tag the module id stays
	/// empty. The module object is created before its actions so each parsed action can point back
	/// to it.
	/// </summary>
	private SituationModuleObject ParseModule(SituationPrimaryObject primarySituationObj, string topLevelTagName, TinyXmlReader reader, string conversationGroupName)
	{
		string moduleId = string.Empty;
		SituationModuleObject situationModuleObj = null;
		if(topLevelTagName == MODULE_TAG){
			moduleId = reader.attributeDictionary.GetValueOrDefault<string, string>("id", string.Empty);
			if(moduleId == string.Empty){
				Debug.LogError("Unlisted id for module");
			}
		}


		situationModuleObj = new SituationModuleObject(moduleId, primarySituationObj);
		situationModuleObj.SetActionsList(ParseActions(situationModuleObj, topLevelTagName, reader, conversationGroupName));
		return situationModuleObj;
	}

	/// <summary>
	/// Reads every opening tag up to the end of topLevelTagName and maps each one to an action by
	/// tag name. The returned list keeps document order, and each action is linked to moduleObj
	/// before it is added.
	/// </summary>
	private List<SituationActionObject> ParseActions(SituationModuleObject moduleObj, string topLevelTagName, TinyXmlReader reader, string conversationGroupName)
	{
		List<SituationActionObject> actionList = new List<SituationActionObject>();
		string actionID = string.Empty; //if none given we shall give it an id
		while(reader.Read(topLevelTagName)){
			if(reader.isOpeningTag){
				// An id is settled before the tag is matched, so an unknown tag still uses up an
				// auto number: unnamed tags "gameTime", "unknownTag", "audio" get "1", "2" and
				// "3", and no action carries "2".
				actionID = reader.attributeDictionary.GetValueOrDefault<string, string>("id", string.Empty);
				if(actionID != string.Empty){
					// An id such as "3door" is logged and replaced by the next generated number,
					// keeping authored ids distinct from generated ones.
					if(char.IsDigit(actionID[0])){
						Debug.LogError("Action ids can not start with a digit");
						actionID = string.Empty;
					}
				}
				if(actionID == string.Empty){
					// Concatenation turns the counter into its decimal text, e.g. 12 becomes "12".
					actionID = string.Empty + actionAutoID;
					actionAutoID++;
				}
				SituationActionObject actionObj = null;
				switch(reader.tagName)
				{
				case ACTION_GAME_TIME:
					actionObj = ParseActionGameTime(actionID, reader);
					break;
				case ACTION_PATH_TO:
					actionObj = ParseActionPathTo(actionID, reader);
					break;
				case ACTION_CONVERSATION:
					actionObj = ParseActionConversation(actionID, reader, conversationGroupName);
					break;
				case ACTION_RULE:
					actionObj = ParseActionRule(actionID, reader);
					break;
				case ACTION_USER_SCRIPT:
					actionObj = ParseActionUserScript(actionID, reader);
					break;
				case ACTION_GAME_EVENT:
					actionObj = ParseActionTriggerGameEvent(actionID, reader);
					break;
				case ACTION_ENABLE:
					actionObj = ParseActionEnable(actionID, reader);
					break;
				case ACTION_AUDIO:
					actionObj = ParseActionAudio(actionID, reader);
					break;
				case ACTION_NPC:
					actionObj = ParseActionNPC(actionID, reader);
					break;
				case ACTION_TRIGGER:
					actionObj = ParseActionTrigger(actionID, reader);
					break;
				case ACTION_TWEEN:
					actionObj = ParseActionTween(actionID, reader);
					break;
				case ACTION_DEBUG_LOG:
					actionObj = ParseActionDebugLog(actionID, reader);
					break;
				case ACTION_SITUATION_VARIABLE:
					actionObj = ParseActionSituationVariable(actionID, reader);
					break;
				case ACTION_INVENTORY_STATUS:
					actionObj = ParseActionInventoryStatus(actionID, reader);
					break;
				case ACTION_ADD_EVENT:
					actionObj = ParseActionAddEvent(actionID, reader);
					break;
				case ACTION_REMOVE_EVENT:
					actionObj = ParseActionRemoveEvent(actionID, reader);
					break;
				case ACTION_GOTO:
					actionObj = ParseActionGoto(actionID, reader);
					break;
				case ACTION_CHECKPOINT_SAVE:
					actionObj = ParseActionCheckpointSave(actionID, reader);
					break;
				case ACTION_CHILD_SITUATION:
					actionObj = ParseActionChildSituation(actionID, reader);
					break;
				case ACTION_UNIQUE_ELEMENT:
					actionObj = ParseActionUniqueElement(actionID, reader);
					break;
				case ACTION_VARIABLE:
					actionObj = ParseVariable(actionID, reader);
					break;
				case ACTION_CAMERA:
					actionObj = ParseActionCamera(actionID, reader);
					break;
				case ACTION_GUIDE:
					actionObj = ParseActionGuide(actionID, reader);
					break;
				// Unknown tags leave actionObj null, so they are logged as warnings and left out
				// of the list.
				default:
					Debug.LogWarning("Unknown ACTIONS TAG:" + reader.tagName);
					break;
				}
				if(actionObj != null){
					actionObj.SetParentModuleObj(moduleObj);
					actionList.Add(actionObj);
				}
			}
		}
		return actionList;
	}

	/// <summary>
	/// Records which attributes were present so that only those setters run; absent ones leave the
	/// action's own defaults. Setters are applied in a fixed order after the loop, whatever order
	/// the attributes had in the XML. The id attribute is skipped because the id arrives as a
	/// parameter.
	/// </summary>
	private GameTimeSituationActionObject ParseActionGameTime(string id, TinyXmlReader reader)
	{
		string attr = string.Empty;
		bool hasFreeze = false, freezeGameTime = false;
		bool hasTimeChange = false;
		bool hasFreezeAtHour = false;
		int freezeAtHour = 0;
		bool hasTimeScale = false;
		bool hasSlowMotion = false;
		string timeVal = string.Empty;
		float timeScale = 0;
		bool setSlowMotion = false;
		string attrVal = string.Empty;
		
		for(int i = 0; i < reader.attributes.Length; i++){
			attrVal = reader.attributeValues[i];
			attr = reader.attributes[i];
			switch(attr){
			case "id":
				break;
			case "set":
				hasTimeChange = true;
				timeVal = attrVal;
				break;
			case "freezeGameTime":
				hasFreeze = true;
				// Case-insensitive comparison with "true": "True" or "TRUE" give true, while any
				// other text, such as "yes" or "1", gives false.
				freezeGameTime = (attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "freezeAtHour":
				hasFreezeAtHour = true;
                // int.Parse throws FormatException on text that is not an integer, such as "7.5".
                freezeAtHour = int.Parse(attrVal);
				break;
			case "timeScale":
				hasTimeScale = true;
                // Invariant culture, so "0.5" reads as one half on any system locale.
                timeScale = StringExtensions.ParseFloatInvariantCulture(attrVal);
				break;
			case "setSlowMotion":
				hasSlowMotion = true;
                setSlowMotion = (attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			default:
				Debug.LogError("Unknown attr of GameTime:" + attr);
				break;
			}
		}

		// The change type is always FastForward; no attribute chooses another.
		GameTimeSituationActionObject so = new GameTimeSituationActionObject(id, GameTimeSituationActionObject.GameTimeChangeTypes.FastForward);
		if(hasFreeze){
			so.SetFreezeGameTime(freezeGameTime);
		}
		if(hasTimeChange){
			so.SetTime(timeVal);
		}
		if(hasFreezeAtHour){
			so.SetFreezeAtHour(freezeAtHour);
		}
		if(hasTimeScale){
			so.SetTimeScale(timeScale);
		}
		if(hasSlowMotion){
			so.SetSlowMotion(setSlowMotion);
		}

		return so;
	}

	/// <summary>
	/// Every axis starts at 0, and its has-flag tells the action whether the axis was given, so
	/// posX="2" alone yields (2, 0, 0) with only hasPosX true. onlyIfAlive defaults to true and
	/// onlyIfNamed to false when their attributes are absent.
	/// </summary>
	private PathToSituationActionObject ParseActionPathTo(string id, TinyXmlReader reader)
	{
		string name = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
		Vector3 pos = Vector3.zero;
		bool hasPosX = false, hasPosY = false, hasPosZ = false;
		bool hasEndFacingLeft = false;
		bool endFacingLeft = false;
		bool hasRelativeTo = false;
		string relativeToStr = string.Empty;
		bool hasOnlyIfAlive = false;
		bool hasOnlyIfNamed = false;
		bool onlyIfAlive = true;
		bool onlyIfNamed = false;

		List<PathNode> pathNodes = null;
		if(reader.attributeDictionary.ContainsKey("posX")) {
			hasPosX = true;
            pos.x = StringExtensions.ParseFloatInvariantCulture(reader.attributeDictionary["posX"]);
		}
		if(reader.attributeDictionary.ContainsKey("posY")) {
			hasPosY = true;
            pos.y = StringExtensions.ParseFloatInvariantCulture(reader.attributeDictionary["posY"]);
		}
		if(reader.attributeDictionary.ContainsKey("posZ")) {
			hasPosZ = true;
            pos.z = StringExtensions.ParseFloatInvariantCulture(reader.attributeDictionary["posZ"]);
		}
		if(reader.attributeDictionary.ContainsKey("endFacingLeft")) {
			hasEndFacingLeft = true;
			// bool.Parse accepts "true" or "false" in any letter case and throws FormatException
			// on anything else.
			endFacingLeft = bool.Parse(reader.attributeDictionary["endFacingLeft"]);
		}
		if(reader.attributeDictionary.ContainsKey("relativeTo")) {
			hasRelativeTo = true;
			relativeToStr = reader.attributeDictionary["relativeTo"];
		}
		if(reader.attributeDictionary.ContainsKey("onlyIfAlive")) {
			hasOnlyIfAlive = true;
			onlyIfAlive = bool.Parse(reader.attributeDictionary["onlyIfAlive"]);
		}
		if(reader.attributeDictionary.ContainsKey("onlyIfNamed")) {
			hasOnlyIfNamed = true;
			onlyIfNamed = bool.Parse(reader.attributeDictionary["onlyIfNamed"]);
		}
		// pathNodes holds comma-separated "name:distance" pairs, so "door:2.5,stairs:0" gives
		// nodes (door, 2.5) and (stairs, 0). An entry without exactly one colon is warned about
		// and skipped, and an unreadable distance is logged and skipped. With the attribute absent
		// the list stays null; an empty value yields an empty list after one warning.
		if(reader.attributeDictionary.ContainsKey("pathNodes")){
			string rawText = reader.attributeDictionary["pathNodes"];
			string[] nodes = rawText.Split(',');
			string[] obNode;
			float distanceRemaining;
			pathNodes = new List<PathNode>();
			for(int i = 0; i < nodes.Length; i++){
				obNode = nodes[i].Split(':');
				if(obNode.Length == 2){
					if(StringExtensions.TryParseFloatInvariantCulture(obNode[1], out distanceRemaining)){
						pathNodes.Add(new PathNode(obNode[0], distanceRemaining));
					} else {
						Debug.LogError("Unable to parse path distance remaining:"+ obNode[1]);
					}
				} else {
					Debug.LogWarning("Unable to split path node error:" + nodes[i]);
				}
			}
		}

		PathToSituationActionObject actionObject = new PathToSituationActionObject(id, name, pos, hasPosX, hasPosY, hasPosZ, hasEndFacingLeft, endFacingLeft, hasRelativeTo, relativeToStr, hasOnlyIfAlive, hasOnlyIfNamed, onlyIfAlive, onlyIfNamed, pathNodes);
		return actionObject;
	}

	/// <summary>
	/// The conversation group name defaults to the situation's own. With no action attribute the
	/// type stays None, and act starts at 1 but is passed on only when an act attribute parses.
	/// </summary>
	private ConversationSituationActionObject ParseActionConversation(string id, TinyXmlReader reader, string conversationGroupName)
	{
		string conversationGroupNameOverride = conversationGroupName;
		string action = reader.attributeDictionary.GetValueOrDefault<string, string>("action", string.Empty);
		ConversationSituationActionObject.ActionTypes convSituationType = ConversationSituationActionObject.ActionTypes.None;
		string conversationName = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
		int act = 1;
		
		if(action != string.Empty)
			{
			// Enum.Parse is called with ignoreCase true, so "start" and "Start" map to the same
			// ActionTypes member.
			object parsedActionType = System.Enum.Parse(typeof(ConversationSituationActionObject.ActionTypes), action, true);
			if(parsedActionType != null){
				convSituationType = (ConversationSituationActionObject.ActionTypes)parsedActionType;
			} else {
				Debug.LogError("Unknown Conversation Situation Action Type:" + action);
			}
		}
		ConversationSituationActionObject cso = new ConversationSituationActionObject(id, convSituationType, conversationName);

		//handle the set conv group name seperately and first, other items like 'act' depend on it, and until now there wasn't any way to rely on ordering of the attributes (and there technically still isnt）

		conversationGroupNameOverride = reader.attributeDictionary.GetValueOrDefault<string, string>("conversationGroupName", conversationGroupName);
		// Flags a custom group only when the attribute exists, even when its value equals the
		// situation's group name.
		if(reader.attributeDictionary.ContainsKey("conversationGroupName")){
			cso.UsesCustomConversationGroupName = true;
		}

		string attr = string.Empty;
		string attrVal = string.Empty;
		for(int i = 0; i < reader.attributes.Length; i++)
		{
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			// set="true" (any case) lets the action pick the conversation within the group; any
			// other value names a specific conversation, so set="intro" calls
			// SetSpecificConversation(group, "intro").
			if(attr == "set"){
			    if (attrVal.ToLower() == bool.TrueString.ToLower()) 
				{
					cso.SetAutoDetermineConversationID(conversationGroupNameOverride);
				} else {
					cso.SetSpecificConversation(conversationGroupNameOverride, attrVal);
				}
			}else if(attr == "act"){
                // Non-integer text such as "2a" is logged and leaves the act unset on the action.
                if (int.TryParse(attrVal, out act))
				{
					cso.SetAct(act);
				} else {
					Debug.LogError("Conversation Act should be int");
				}
			} else if(attr == "jumpToNode"){
				cso.SetJumpToNode(attrVal);
			} else if(attr == "isSecondaryController"){
                // bool.Parse throws FormatException for text other than "true" or "false".
                cso.SetIsSecondaryController(bool.Parse(attrVal));
			} else if(attr == "name"){//set earlier
				continue;
			} else if(attr == "action"){
			    continue;
			} else if(attr == "id"){
			    continue;
			} else if(attr == "conversationGroupName"){
				continue;
			} else {
				// Unknown attributes are only logged at info level; they do not stop parsing.
				Debug.Log("Unknown attribute in Conversation Situtation Action:" + attr);
			}
		}

		return cso;
	}

	/// <summary>
	/// Uses the element's trimmed body text as the script. An empty body is logged, but the action
	/// is still created with an empty script.
	/// </summary>
	private UserScriptSituationActionObject ParseActionUserScript(string id, TinyXmlReader reader)
	{
		string script = reader.GetContents().Trim();
		if(script == string.Empty){
			Debug.LogError("No script in UserScript");
		}
		UserScriptSituationActionObject usso = new UserScriptSituationActionObject(id, script);
		return usso;
	} 
	
	/// <summary>
	/// Enum.Parse here is case-sensitive and throws ArgumentException for any name not in
	/// GameEventTypes, including the empty string used when eventName is missing.
	/// </summary>
	private GameEventSituationActionObject ParseActionTriggerGameEvent(string id, TinyXmlReader reader)
	{
		string eventType = reader.attributeDictionary.GetValueOrDefault<string, string>("eventName", string.Empty);
		if(eventType == string.Empty){
			Debug.LogError("No EventName Specified in TriggerGameEvent");
		}
		GameEventSituationActionObject.GameEventTypes getEnum = (GameEventSituationActionObject.GameEventTypes)System.Enum.Parse(typeof(GameEventSituationActionObject.GameEventTypes), eventType);
		GameEventSituationActionObject gesao = new GameEventSituationActionObject(id, getEnum);
		
		string attr = string.Empty;
		string attrVal = string.Empty;
		for(int i = 0; i < reader.attributes.Length; i++){
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			
			// Only parameter is read from the loop; every other attribute is passed over without a
			// message, and a repeated parameter keeps the last value.
			if(attr == "parameter"){
				gesao.SetParameter(attrVal);
			}
		}
		
		return gesao;
	}

	/// <summary>
	/// All three attributes are checked, but missing ones are only logged and the action is still
	/// returned; a missing enabled attribute gives false.
	/// </summary>
	private EnableSituationActionObject ParseActionEnable(string id, TinyXmlReader reader)
	{
		string name = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
		string comp = reader.attributeDictionary.GetValueOrDefault<string, string>("component", string.Empty);
		string enabled = reader.attributeDictionary.GetValueOrDefault<string, string>("enabled", string.Empty);
		bool newEnabled = (enabled.ToLower() == bool.TrueString.ToLower());
		if(name == string.Empty){
			Debug.LogError("Name Set For Enable");
		}
		if(comp == string.Empty){
			Debug.LogError("No Component name set for Enable");
		}
		if(enabled == string.Empty){
			Debug.LogError("Enabled not set");
		}
		
		return new EnableSituationActionObject(id, name, comp, newEnabled);
	}

	/// <summary>
	/// Missing isMusic and isPlaying give false through the case-insensitive "true" comparison, and
	/// missing names give empty strings.
	/// </summary>
	private AudioSituationActionObject ParseActionAudio(string id, TinyXmlReader reader)
	{
		string isMusic = reader.attributeDictionary.GetValueOrDefault<string, string>("isMusic", string.Empty);
		bool val_isMusic = (isMusic.ToLower() == bool.TrueString.ToLower());
		string worldElementName = reader.attributeDictionary.GetValueOrDefault<string, string>("worldElementName", string.Empty);
		string audioFileName = reader.attributeDictionary.GetValueOrDefault<string, string>("audioName", string.Empty);
		string isPlaying = reader.attributeDictionary.GetValueOrDefault<string, string>("isPlaying", string.Empty);
		bool val_isPlaying = (isPlaying.ToLower() == bool.TrueString.ToLower());
		// Presence of isLooping is recorded separately, so the action can tell "not given" from an
		// explicit false.
		bool setIsLooping = reader.attributeDictionary.ContainsKey("isLooping");
		string isLooping = reader.attributeDictionary.GetValueOrDefault<string, string>("isLooping", string.Empty);
		bool val_isLooping = (isLooping.ToLower() == bool.TrueString.ToLower());
		// The volume attribute's presence marks setVolume, and its value defaults to 1 when absent.
		bool setVolume = reader.attributeDictionary.ContainsKey("volume");
		float volume = StringExtensions.ParseFloatInvariantCulture(reader.attributeDictionary.GetValueOrDefault<string, string>("volume", "1"));
		
		return new AudioSituationActionObject(id, val_isMusic, worldElementName, audioFileName, val_isPlaying, val_isLooping, volume, setIsLooping, setVolume);
	}

	/// <summary>
	/// Setters run in attribute order, and attributes with no branch are ignored silently.
	/// isMovementEnabled, faceLeft, onlyIfAlive and onlyIfNamed give false for any text but "true",
	/// while the other flags use bool.Parse and throw on text other than "true" or "false".
	/// </summary>
	private NPCSituationActionObject ParseActionNPC(string id, TinyXmlReader reader)
	{
		string name = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
		if(name == string.Empty){
			Debug.LogError("Name Set For NPC");
		}
		NPCSituationActionObject actionObj = new NPCSituationActionObject(id, name);
		
		string attr = string.Empty;
		string attrVal = string.Empty;
		for(int i = 0; i < reader.attributes.Length; i++){
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			if(attr == "isMovementEnabled"){
                actionObj.SetIsMovementEnabled(attrVal.ToLower() == bool.TrueString.ToLower());
			} else if(attr == "faceLeft"){
                actionObj.SetIsFaceLeft(attrVal.ToLower() == bool.TrueString.ToLower());
			} else if(attr == "faceTarget"){
				actionObj.SetFaceTarget(attrVal);
			} else if(attr == "moveAndInteract"){
				actionObj.SetMoveAndInteract(attrVal);
			} else if(attr == "attackTarget"){
				actionObj.SetAttackTarget(attrVal);
			} else if(attr == "showWeapon"){
				actionObj.SetShowWeapon(bool.Parse(attrVal));
			} else if(attr == "showStars"){
				actionObj.SetShowStars(bool.Parse(attrVal));
			} else if(attr == "follow"){
				actionObj.SetFollowTarget(attrVal);
			} else if(attr == "animate"){
				actionObj.SetAnimation(attrVal);
			} else if(attr == "height"){
                // Height and movespeed use the invariant culture, so "1.5" means one and a half
                // regardless of system locale.
                actionObj.SetHeight(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "lockY"){
                actionObj.SetLockY(bool.Parse(attrVal));
			} else if(attr == "movespeed"){
                actionObj.SetMovespeed(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "isSitting"){
				actionObj.SetIsSitting(bool.Parse(attrVal));
			} else if(attr == "isGrasping"){
				actionObj.SetIsGrasping(bool.Parse(attrVal));
			} else if(attr == "isClimbing"){
				actionObj.SetIsClimbing(bool.Parse(attrVal));
			} else if(attr == "isSwimming"){
				actionObj.SetIsSwimming(bool.Parse(attrVal));
			} else if(attr == "isEating"){
				actionObj.SetIsEating(bool.Parse(attrVal));
			} else if(attr == "isSleeping"){
				actionObj.SetIsSleeping(bool.Parse(attrVal));
			} else if(attr == "isLifting"){
				actionObj.SetIsLifting(bool.Parse(attrVal));
			} else if(attr == "isRummaging"){
				actionObj.SetIsRummaging(bool.Parse(attrVal));
			} else if(attr == "hasTorch"){
				actionObj.SetHasTorch(bool.Parse(attrVal));
			} else if(attr == "isTied"){
				actionObj.SetIsTied(bool.Parse(attrVal));
			} else if(attr == "onlyIfAlive") {
				actionObj.SetOnlyIfAlive(bool.TrueString.ToLower() == attrVal.ToLower());
			} else if(attr == "onlyIfNamed") {
				actionObj.SetOnlyIfNamed(bool.TrueString.ToLower() == attrVal.ToLower());
			} else if(attr == "name"){
				continue;
			} else if(attr == "id"){
				continue;
			}
		}
		
		return actionObj;
	}

	/// <summary>
	/// A trigger carries only its name; every attribute other than name and id is logged with its
	/// value and otherwise ignored.
	/// </summary>
	private TriggerSituationActionObject ParseActionTrigger(string id, TinyXmlReader reader)
	{
		string name = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
		
		TriggerSituationActionObject actionObj = new TriggerSituationActionObject(id, name);
		
		string attr = string.Empty;
		string attrVal = string.Empty;
		for(int i = 0; i < reader.attributes.Length; i++){
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			if(attr == "name"){
				continue;
			} else if(attr == "id") {
				continue;
			} else {
				Debug.Log("Unknown attribue in ParseActionTrigger:" + attr+ " with value of " + attrVal);
			}
		}
		
		return actionObj;
	}

	/// <summary>
	/// The trimmed element body becomes the text the action holds; an empty body is allowed.
	/// </summary>
	private DebugLogSituationActionObject ParseActionDebugLog(string id, TinyXmlReader reader)
	{
		string contents = reader.GetContents().Trim();
		return new DebugLogSituationActionObject(id, contents);
	}
	
	/// <summary>
	/// Each recognized attribute calls one setter, so only given values are set on the action;
	/// unrecognized attributes, including id, are ignored silently. Numbers use the invariant
	/// culture and flags use bool.Parse, which throws on text other than "true" or "false".
	/// </summary>
	private CameraSituationActionObject ParseActionCamera(string id, TinyXmlReader reader)
	{
		CameraSituationActionObject so = new CameraSituationActionObject(id);
		string attr = string.Empty;
		string attrVal = string.Empty;
		for(int i = 0; i < reader.attributes.Length; i++){
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			if(attr == "posX"){
                so.SetPosX(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if (attr == "posY"){
                so.SetPosY(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "posZ"){
                so.SetPosZ(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "relativeTo"){
				so.SetRelativeTo(attrVal);
			} else if(attr == "time"){
				so.SetTime(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "zoom"){
				so.SetZoom(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "shake"){
				so.SetShake(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "useShift"){
				so.SetUseShift(bool.Parse(attrVal));
			} else if(attr == "shiftX"){
                so.SetShiftX(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "shiftZ"){
				so.SetShiftZ(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "shiftCenterOffsetX"){
				so.SetShiftCenterOffsetX(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "shiftCenterOffsetZ"){
				so.SetShiftCenterOffsetZ(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "zAxisWorldPosCenterMagicShiftOffset"){
				so.SetZAxisWorldPosCenterMagicShiftOffset(StringExtensions.ParseFloatInvariantCulture(attrVal));
			} else if(attr == "editorBruteForceCalcOffset"){
				so.SetEditorBruteForceCalcOffset(bool.Parse(attrVal));
			}
		}
		
		return so;
	}

	/// <summary>
	/// clear uses bool.Parse and throws on text other than "true" or "false"; remove and name are
	/// stored as given, and any other attribute is ignored.
	/// </summary>
	private GuideSituationActionObject ParseActionGuide(string id, TinyXmlReader reader)
	{
		GuideSituationActionObject so = new GuideSituationActionObject(id);
		string attr = string.Empty;
		string attrVal = string.Empty;
		for(int i = 0; i < reader.attributes.Length; i++){
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			if(attr == "clear"){
                so.SetClear(bool.Parse(attrVal));
			} else if (attr == "remove"){
				so.SetRemoveName(attrVal);
			} else if(attr == "name"){
				so.SetName(attrVal);
			} 
		}

		return so;
	}

	/// <summary>
	/// name and time are read first because the constructor needs them. A zero time or missing name
	/// is only logged, and the action is still built. A transform storage object is always created
	/// and attached, so a tween with no position, rotation or scale attributes still carries an
	/// empty one.
	/// </summary>
	private TweenSituationActionObject ParseActionTween(string id, TinyXmlReader reader)
	{
		string name = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
        float time = StringExtensions.ParseFloatInvariantCulture(reader.attributeDictionary.GetValueOrDefault<string, string>("time", string.Empty));
		if(name == string.Empty){
			Debug.LogError("Tween must have a name");
		}
		if(time == 0){
			Debug.LogError("Time of Tween Can not be zero");
		}
		TweenSituationActionObject so = new TweenSituationActionObject(id, name, time);
		
		string attr = string.Empty;
		string attrVal = string.Empty;
		TransformActionStorageObject tso = new TransformActionStorageObject();
		
		for(int i = 0; i < reader.attributes.Length; i++){
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			switch(attr){
			case "name":
				break;
			case "time":
				break;
			case "type":
				// Only "to" is accepted; any other type is logged, and the tween is still built
				// the same way.
				if(attrVal != "to"){
					Debug.LogError("Tween Type To is currently default, no other types are supported");
				}
				break;
			case "id":
				break;
			case "posX":
				tso.SetPosX(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "posY":
				tso.SetPosY(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "posZ":
				tso.SetPosZ(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "rotX":
				tso.SetRotX(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "rotY":
				tso.SetRotY(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "rotZ":
				tso.SetRotZ(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "scaleX":
				tso.SetScaleX(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "scaleY":
				tso.SetScaleY(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "scaleZ":
				tso.SetScaleZ(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "isShake":
				so.SetShake(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "posLocal":
				tso.SetPosLocal(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "rotLocal":
				tso.SetRotLocal(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "relativeTo":
				so.SetRelativeTo(attrVal);
				break;
			case "onlyIfAlive":
				so.SetOnlyIfAlive(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			default:
				Debug.Log("Unknown attribue in Tween Situtation Action:" + attr);
				break;
			}
		}
		so.SetTransformActionStorageObject(tso);
		return so;
	}

	/// <summary>
	/// Reads up to the end of the rule element. It keeps the first if, every elseif in document
	/// order and the first else; a second if or else is logged and not parsed. A rule with no if
	/// passes a null ifBranch on.
	/// </summary>
	private RuleSituationActionObject ParseActionRule(string id, TinyXmlReader reader)
	{
		//branch == if,elseif and else
		//what we need is one if, multipe elseifs and one else -- make it easier to instantly know if it isnt setup right.
		BranchSituationObject ifBranch = null;
		List<BranchSituationObject> elseIfBranches = new List<BranchSituationObject>();
		BranchSituationObject elseBranch = null;
		while(reader.Read(ACTION_RULE)){
			if(reader.isOpeningTag){
				if(reader.tagName == "if")
				{
					if(ifBranch == null){
						ifBranch = ParseBranch("if", reader);
					} else{
						Debug.LogError("Only one if statement allowed per rule");
					}
				} else if(reader.tagName == "elseif"){
					elseIfBranches.Add(ParseBranch ("elseif", reader));
				} else if(reader.tagName == "else"){
					if(elseBranch == null){
						elseBranch = ParseBranch("else", reader);
					} else {
						Debug.LogError("Only one else statement allowed per rule");
					}

				} else {
					Debug.LogError("Unknown rule branch type:" + reader.tagName);
				}
			}
		}
	
		return new RuleSituationActionObject(id, ifBranch, elseIfBranches, elseBranch);
	}
	
	/// <summary>
	/// Reads link, arg1 and delay while the reader is still on the branch tag. delay defaults to 0
	/// and is parsed with the invariant culture.
	/// </summary>
	private BranchSituationObject ParseBranch(string type, TinyXmlReader reader)
	{
		string link = reader.attributeDictionary.GetValueOrDefault<string, string>("link", string.Empty);
		string arg1 = reader.attributeDictionary.GetValueOrDefault<string, string>("arg1", string.Empty);
		float delay = StringExtensions.ParseFloatInvariantCulture(reader.attributeDictionary.GetValueOrDefault<string, string>("delay", "0"));
		string conditionsString = string.Empty;
		// A self-closing branch has no body to read, so it keeps an empty condition; reading
		// children there would run past the branch.
		if(!reader.isSelfClosingTag){
			while(reader.Read(type)){
				if(reader.isOpeningTag){
					if(reader.tagName == CONDITIONS_STRING_TAG){
						// The entities are replaced with "&amp;" last, so an escaped entity
						// decodes only one level. For example, "&amp;gt;" becomes "&gt;", not ">".
						conditionsString = CustomDecodeXML(reader.GetContents().Trim());
					}
				}
			}
		}
		
		// An else branch may not carry conditions; any it has are logged and discarded, so the
		// else is unconditional.
		if(type == "else" && conditionsString != string.Empty){
			Debug.LogError("Else statement should not be using this system anymore, it is now a string, not a branch.");
			conditionsString = string.Empty;
		}

		// A missing link is only logged; the branch is still created with an empty link.
		if(link == string.Empty){
			Debug.LogError("Missing rule link");
		}
		
		return new BranchSituationObject(link, conditionsString, arg1, delay);
	}

	/// <summary>
	/// Turns "a &amp;gt; 3 &amp;amp;&amp;amp; b &amp;lt; 2" into "a &gt; 3 &amp;&amp; b &lt; 2".
	/// Only these three entities are decoded; others such as &amp;quot; are left as written.
	/// </summary>
	private string CustomDecodeXML(string str)
	{
		return str.Replace("&gt;", ">").Replace("&lt;", "<").Replace("&amp;", "&");
	}
	
	/// <summary>
	/// The type attribute is lowercased, so "Number" and "number" both select Number. An unknown or
	/// missing type is logged and falls back to Text. The value is the trimmed body text, left
	/// unconverted here.
	/// </summary>
	private SituationVariableSituationActionObject ParseActionSituationVariable(string id, TinyXmlReader reader)
	{
		string name = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
		string type = reader.attributeDictionary.GetValueOrDefault<string, string>("type",string.Empty).ToLower();
		string val = reader.GetContents().Trim();
		VariableObject.VariableType varType = VariableObject.VariableType.Text;
		if(type == "text"){
			varType = VariableObject.VariableType.Text;
		} else if(type == "number"){
			varType = VariableObject.VariableType.Number;
		} else if(type == "boolean"){
			varType = VariableObject.VariableType.Boolean;
		} else {
			Debug.LogError("Unknown Situation Variable Type:" + type);
		}
		return new SituationVariableSituationActionObject(id, name, varType, val);
	}
	
	/// <summary>
	/// remove and add default to "False" and go through bool.Parse, which throws on any text other
	/// than "true" or "false" in some letter case. Each opening inventory tag up to the end of the
	/// element adds one item, in document order.
	/// </summary>
	private InventoryStatusSituationActionObject ParseActionInventoryStatus(string id, TinyXmlReader reader) 
	{
		InventoryStatusSituationActionObject iso;
		List<InventoryStatusItemSituationObject> issoList = new List<InventoryStatusItemSituationObject>();
		iso = new InventoryStatusSituationActionObject(id);
		string survivor = reader.attributeDictionary.GetValueOrDefault<string, string>("survivor", string.Empty);
		iso.isRemoval = bool.Parse(reader.attributeDictionary.GetValueOrDefault<string, string>("remove", "False"));
		iso.isAdd = bool.Parse(reader.attributeDictionary.GetValueOrDefault<string, string>("add", "False"));
		
		iso.survivorName = survivor;
		
		while(reader.Read(ACTION_INVENTORY_STATUS)){
			if(reader.tagName == "inventory" && reader.isOpeningTag){
				issoList.Add(ParseInventoryStatusItem(reader));
			}
		}
		
		
		iso.SetItemList(issoList);
		
		return iso;
	}
	
	/// <summary>
	/// quantity defaults to 1 when absent. int.Parse throws on non-integer text, and "0" or
	/// negative values pass through unchanged.
	/// </summary>
	private InventoryStatusItemSituationObject ParseInventoryStatusItem(TinyXmlReader reader)
	{
		string itemname = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
		string quantityStr = reader.attributeDictionary.GetValueOrDefault<string, string>("quantity", string.Empty);
		int quantity = 1;
		if(quantityStr != string.Empty){
			quantity = int.Parse(quantityStr);
		}
		return new InventoryStatusItemSituationObject(itemname, quantity);
	}
	
	/// <summary>
	/// actionID, type and link each default to empty when absent; any other attribute name is
	/// logged as an error.
	/// </summary>
	private RemoveEventSituationActionObject ParseActionRemoveEvent(string id, TinyXmlReader reader)
	{
		string attr = string.Empty;
		string attrVal = string.Empty;
		string actionID = string.Empty;
		string type = string.Empty;
		string link = string.Empty;
		for(int i = 0; i < reader.attributes.Length; i++)
		{
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			switch(attr)
			{
			case "actionID":
				actionID = attrVal;
				break;
			case "type":
				type = attrVal;
				break;
			case "link":
				link = attrVal;
				break;
			default:
				Debug.LogError("Unknown RemoveEvent attr" + attr);
				break;
			}
		}
		
		return new RemoveEventSituationActionObject(id, actionID, type, link);
	}
	
	/// <summary>
	/// fireOnce defaults to true, and any value other than "true" in some letter case turns it off.
	/// parameter, delay and arg1 are applied only when present, so absent ones keep the action's
	/// own defaults.
	/// </summary>
	private AddEventSituationActionObject ParseActionAddEvent(string id, TinyXmlReader reader)
	{
		string attr = string.Empty;
		string attrVal = string.Empty;
		string actionID = string.Empty;
		string type = string.Empty;
		string link = string.Empty;
		string parameter = string.Empty;
		bool hasParameter = false;
		float delay = 0;
		bool hasDelay = false;
		string arg1 = string.Empty;
		bool hasArg1 = false;
		bool fireOnce = true;
		for(int i = 0; i < reader.attributes.Length; i++)
		{
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			switch(attr)
			{
			case "id":
				break;
			case "actionID":
				actionID = attrVal;
				break;
			case "type":
				type = attrVal;
				break;
			case "link":
				link = attrVal;
				break;
			case "fireOnce":
				fireOnce = (attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "parameter":
				hasParameter = true;
				parameter = attrVal;
				break;
			case "delay":
				hasDelay = true;
                delay = StringExtensions.ParseFloatInvariantCulture(attrVal);
				break;
			case "arg1":
				hasArg1 = true;
				arg1 = attrVal;
				break;
			default:
				Debug.LogError("Unknown Event attr" + attr);
				break;
			}
		}
		
		AddEventSituationActionObject aeso = new AddEventSituationActionObject(id, actionID, type, link, fireOnce);
		if(hasParameter){
			aeso.SetParameter(parameter);
		}
		if(hasDelay){
			aeso.SetDelay(delay);
		}
		if(hasArg1){
			aeso.SetArg1(arg1);
		}
		return aeso;
	}

	private CheckpointSaveSituationActionObject ParseActionCheckpointSave(string id, TinyXmlReader reader)
	{
		CheckpointSaveSituationActionObject cso = new CheckpointSaveSituationActionObject(id);
		string checkpointName = reader.attributeDictionary.GetValueOrDefault<string, string>("checkpointName", string.Empty);
		cso.SetCheckpointName(checkpointName);
		return cso;
	}


	/// <summary>
	/// Module and situation links are set only when non-empty, so a goto may carry either link,
	/// both or neither. clearEvents is always set and defaults to false; isChildSituation, delay
	/// and arg1 are applied only when present.
	/// </summary>
	private GotoSituationActionObject ParseActionGoto(string id, TinyXmlReader reader)
	{	
		GotoSituationActionObject goSo = new GotoSituationActionObject(id);
		string link = reader.attributeDictionary.GetValueOrDefault<string, string>("link", string.Empty);
		string situation = reader.attributeDictionary.GetValueOrDefault<string, string>("situation", string.Empty);
		bool isChildSituation = (reader.attributeDictionary.GetValueOrDefault<string, string>("isChildSituation", bool.FalseString).ToLower() == bool.TrueString.ToLower());
		string clearEventsStr = reader.attributeDictionary.GetValueOrDefault<string, string>("clearEvents", "false");
		
		if(link != string.Empty){
			goSo.SetModuleLink(link);
		}
		if(situation != string.Empty){
			goSo.SetSituationLink(situation);
		}
		if(isChildSituation){
			goSo.SetIsChildSituation(true);
		}
		goSo.SetClearEvents(clearEventsStr.ToLower() == bool.TrueString.ToLower());
		
		if(reader.attributeDictionary.ContainsKey("delay")){
			string delayStr= reader.attributeDictionary.GetValueOrDefault<string, string>("delay", "0");
			// Parsed with the invariant culture, so delay="0.25" means a quarter whatever the
			// locale.
			goSo.SetDelay(StringExtensions.ParseFloatInvariantCulture(delayStr));
		}
		
		if(reader.attributeDictionary.ContainsKey("arg1")){//only matters for input
			string arg1Str = reader.attributeDictionary.GetValueOrDefault<string, string>("arg1", string.Empty);
			goSo.SetArg1(arg1Str);
		}
		
		return goSo;
	}

	/// <summary>
	/// The situation link is set even when the attribute is missing, leaving it empty.
	/// </summary>
	private ChildSituationActionObject ParseActionChildSituation(string id, TinyXmlReader reader)
	{	
		ChildSituationActionObject childSo = new ChildSituationActionObject(id);
		string situation = reader.attributeDictionary.GetValueOrDefault<string, string>("situation", string.Empty);
		childSo.SetSituationLink(situation);

		return childSo;
	}

	/// <summary>
	/// The transform storage object is created only on the first position, rotation, scale or
	/// local-space attribute and stays null when none appear. Null is then passed to
	/// SetTransformActionStorageObject, unlike the tween parser, which always passes an object.
	/// </summary>
	private UniqueElementSituationActionObject ParseActionUniqueElement(string id, TinyXmlReader reader)
	{
		string name = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
		UniqueElementSituationActionObject so = new UniqueElementSituationActionObject(id, name);
		TransformActionStorageObject tso = null;
		string attr = string.Empty;
		string attrVal = string.Empty;
		for(int i = 0; i < reader.attributes.Length; i++){
			attr = reader.attributes[i];
			attrVal = reader.attributeValues[i];
			switch(attr){
			case "id":
				break;
			case "name":
				break;
			case "active":
				// active and guide give false for any text but "true" in some letter case; parent,
				// relativeTo, animate and interact are stored as written.
				so.SetActiveChange(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "guide":
				so.SetGuide(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "parent":
				so.SetParentChange(attrVal);
				break;
			case "posX":
				if(tso == null){
					tso = new TransformActionStorageObject();
				}
				tso.SetPosX(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "posY":
				if(tso == null){
					tso = new TransformActionStorageObject();
				}
				tso.SetPosY(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "posZ":
				if(tso == null){
					tso = new TransformActionStorageObject();
				}
				tso.SetPosZ(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "rotX":
				if(tso == null){
					tso = new TransformActionStorageObject();
				}
				tso.SetRotX(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "rotY":
				if(tso == null){
					tso = new TransformActionStorageObject();
				}
				tso.SetRotY(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "rotZ":
				if(tso == null){
					tso = new TransformActionStorageObject();
				}
				tso.SetRotZ(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "scaleX":
				if(tso == null){
					tso = new TransformActionStorageObject();
				}
				tso.SetScaleX(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "scaleY":
				if(tso == null){
					tso = new TransformActionStorageObject();
				}
				tso.SetScaleY(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "scaleZ":
				if(tso == null){
					tso = new TransformActionStorageObject();
				}
				tso.SetScaleZ(StringExtensions.ParseFloatInvariantCulture(attrVal));
				break;
			case "posLocal":
				(tso ??= new TransformActionStorageObject()).SetPosLocal(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "rotLocal":
				(tso ??= new TransformActionStorageObject()).SetRotLocal(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "relativeTo":
				so.SetRelativeTo(attrVal);
				break;
			case "animate":
				so.SetAnimate(attrVal);
				break;
			case "interact":
				so.SetInteract(attrVal);
				break;
			case "onlyIfAlive":
				so.SetOnlyIfAlive(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			case "onlyIfNamed":
				so.SetOnlyIfNamed(attrVal.ToLower() == bool.TrueString.ToLower());
				break;
			default:
				// Any attribute without a case is logged as an error and otherwise ignored;
				// parsing continues.
				Debug.LogError("Unknown Event attr" + attr);
				break;
			}
		}
		so.SetTransformActionStorageObject(tso);
		return so;
	}
	
	/// <summary>
	/// Only the name attribute is read; everything else on the element is ignored.
	/// </summary>
	private VariableSituationActionObject ParseVariable(string id, TinyXmlReader reader)
	{
		string name = reader.attributeDictionary.GetValueOrDefault<string, string>("name", string.Empty);
		
		return new VariableSituationActionObject(id, name);
	}

}
