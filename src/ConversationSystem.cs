/*
 * Loads dialogue data from XML text assets in a story-specific Resources folder and turns it into
 * actors, conversation groups, conversations and dialog entries. Parse must run first. It creates
 * the case-insensitive group table and parses the template file, whose Actors element fills the
 * actor list. In a built player every conversation file in the folder except the template is
 * parsed up front. In the editor, GetConversationGroupByName loads a group's file the first time
 * it is asked for. Each file is walked with a TinyXmlReader in nested per-element loops, and
 * stores entry data either in element attributes and text children (optimized) or in Field
 * title/value pairs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Instance state is built by Parse, while the static ParseData path needs no instance and also
/// serves the on-demand loader.
/// </summary>
public class ConversationSystem : ParseSystem
{
    #region xmlTags
    /// <summary>
    /// Tag names are compared to reader.tagName with plain string equality, so the XML must use
    /// exactly this casing.
    /// </summary>
    private const string ACTORS_TAG = "Actors";
    private const string ACTOR_TAG = "Actor";

    private const string FIELDS_TAG = "Fields";
    private const string FIELD_TAG = "Field";

    private const string CONVERSATIONS_TAG = "Conversations";
    private const string CONVERSATION_TAG = "Conversation";

    private const string DIALOG_ENTRIES_TAG = "DialogEntries";
    private const string DIALOG_ENTRY_TAG = "DialogEntry";

    //<OutgoingLinks>
    private const string OUTGOING_LINKS_TAG = "OutgoingLinks";
    //<Link OriginConvoID="7" DestinationConvoID="-2" OriginDialogID="18" DestinationDialogID="-2" IsConnector="True" />
    private const string LINK_TAG = "Link";

    /// <summary>
    /// ConditionsString and UserScript are read as element text in both file formats, never from
    /// Fields.
    /// </summary>
    private const string CONDITIONS_STRING_TAG = "ConditionsString";
    private const string USER_SCRIPT_TAG = "UserScript";

    #endregion


    /// <summary>
    /// Appended after RESOURCES_FOLDER_PATH and the story folder to form the directory that holds
    /// every conversation file, the template included.
    /// </summary>
    public const string XML_FOLDER = "/Conversations";
    /// <summary>
    /// Group files are named &lt;group&gt;_ConversationData; ParseData recovers the group name by
    /// cutting at the last underscore.
    /// </summary>
    private const string XML_FILE_PREFIX = "ConversationData";

    private const string XML_FILE_NAME = "Day1_ConversationData";

    /// <summary>
    /// The template shares the conversation folder but is only read for its Actors element; Parse
    /// skips it by asset name when loading groups.
    /// </summary>
    public const string XML_TEMPLATE = "Template_ConversationData";

    /// <summary>
    /// Filled by ParseActors from the template and null until Parse has run, so the actor lookups
    /// below need Parse first.
    /// </summary>
    private List<ActorObject> actors;

    /// <summary>
    /// Created in Parse with OrdinalIgnoreCase, so "Day1" and "day1" name the same group; adding a
    /// second group with an equal name throws.
    /// </summary>
    private Dictionary<string, ConversationGroup> conversationGroups;
    private Dictionary<string, ItemObject> items;

    /// <summary>
    /// Static, so shared by all instances; Parse sets all three back to zero.
    /// </summary>
    private static float testNumOfBubbles;
    private static float testNumOfSentences;
    private static float testNumOfWords = 0;

    /// <summary>
    /// Only takes effect together with Application.isEditor; in a built player all groups load in
    /// Parse.
    /// </summary>
    private readonly bool LOAD_CONVERSATIONS_ON_DEMAND_IN_EDITOR = true;

    /// <summary>
    /// Chooses the story subfolder for every resource path; set once by the constructor.
    /// </summary>
    private StoryManager.StoryTypes loadedStoryType = StoryManager.StoryTypes.Unset;

    public ConversationObject LastConversationObj { get; set; }

    /// <summary>
    /// Only records the story type; nothing is loaded until Parse is called.
    /// </summary>
    public ConversationSystem(StoryManager.StoryTypes storyType)
    {
        this.LastConversationObj = null;

        this.loadedStoryType = storyType;
    }


    public List<ActorObject> Actors
    {
        get
        {
            return this.actors;
        }
    }


    /// <summary>
    /// The literal "player" selects the first actor flagged IsPlayer rather than matching a name.
    /// Any other name is compared case-sensitively to each actor's Name or to "survivor" followed
    /// by its ID, so "survivor3" finds the actor with ID 3. Returns null when nothing matches.
    /// </summary>
    public ActorObject GetActorByName(string name)
    {
        if(name == "player")
        {
            foreach (ActorObject actor in this.actors)
            {
                if (actor.IsPlayer)
                    return actor;
            }
        }
        else 
        {
            foreach (ActorObject actor in this.actors)
            {
                //Special case where conversant's name is survivor<num>.
                if (name == actor.Name || name == "survivor" + actor.ID )
                    return actor;
            }
        }

        return null;
    }


    /// <summary>
    /// Linear search in template order; returns the first actor with this ID, or null.
    /// </summary>
    public ActorObject GetActorByID(int id)
    {
        foreach (ActorObject actor in this.actors)
        {
            if (id == actor.ID)
                return actor;
        }

        return null;
    }


    /// <summary>
    /// The group must exist or be loadable on demand, since the result of
    /// GetConversationGroupByName is used without a null check.
    /// </summary>
    public ConversationObject GetConversationByGroupNameAndConversationTitle(string conversationGroupName, string conversationTitle)
    {
        return GetConversationGroupByName(conversationGroupName).GetConversationByTitle(conversationTitle);
    }


    /// <summary>
    /// Same precondition as the title lookup: the group name must resolve to a group.
    /// </summary>
    public ConversationObject GetConversationByGroupNameAndID(string conversationGroupName, int conversationID)
    {
        return GetConversationGroupByName(conversationGroupName).GetConversationByID(conversationID);
    }


    /// <summary>
    /// A miss in the table triggers a load of &lt;group&gt;_ConversationData when on-demand loading
    /// is active, followed by a second lookup. In a player, or if the second lookup also misses, an
    /// error is logged and null is returned.
    /// </summary>
    public ConversationGroup GetConversationGroupByName(string groupName)
    {
        ConversationGroup convoGroup = null;
        if (conversationGroups.TryGetValue(groupName, out convoGroup) == false)
        {
            if (ShouldLoadConversationsOnDemand())
            {
                LoadAndParseConversationOnTheFly(groupName);

                if (conversationGroups.TryGetValue(groupName, out convoGroup) == false)
                    Debug.LogError("Convo Group could not be found by name:" + groupName);           
            }
            else
            {
                Debug.LogError("Convo Group could not be found by name:" + groupName);
            }
        }

        return convoGroup;
    }


    /// <summary>
    /// Rebuilds the file name from the group name: "Day1" gives "Day1_ConversationData", which
    /// ParseData cuts back to "Day1". The file must contain an Assets/Conversations element, since
    /// the result of ParseData is dereferenced.
    /// </summary>
    private void LoadAndParseConversationOnTheFly(string groupName)
    {
        string fullName = groupName + "_" + XML_FILE_PREFIX;

        string result = ResourceLoader.LoadXMLFromResources(fullName, RESOURCES_FOLDER_PATH + StoryManager.GetStoryFolderFromStoryType(loadedStoryType) + XML_FOLDER);
        ConversationGroup parsedConversationGroup = ParseData(fullName, result);
        // Keyed by the parsed group's Name, not by the requested groupName; the case-insensitive
        // comparer still lets a request differing only in case find it.
        this.conversationGroups.Add(parsedConversationGroup.Name, parsedConversationGroup);
    }

    private bool ShouldLoadConversationsOnDemand()
    {
        // LOAD_CONVERSATIONS_ON_DEMAND_IN_EDITOR is a readonly true, so this is true exactly when
        // running in the editor.
        return Application.isEditor && LOAD_CONVERSATIONS_ON_DEMAND_IN_EDITOR;
    }


    /// <summary>
    /// Loads the template text from the same story folder as the groups and hands it to the private
    /// overload, which fills the actor list.
    /// </summary>
    public void ParseTemplate()
    {
        ParseTemplate(XML_TEMPLATE, ResourceLoader.LoadXMLFromResources(XML_TEMPLATE, RESOURCES_FOLDER_PATH + StoryManager.GetStoryFolderFromStoryType(loadedStoryType) + XML_FOLDER));
    }

    /// <summary>
    /// Must be called before any lookup, because it creates the group table and, through
    /// ParseTemplate, the actor list. Calling it again discards previously loaded groups and
    /// actors.
    /// </summary>
    public void Parse()
    {
        conversationGroups = new Dictionary<string, ConversationGroup>(System.StringComparer.OrdinalIgnoreCase);

        ParseTemplate();

        testNumOfWords = 0f;
        testNumOfSentences = 0f;
        testNumOfBubbles = 0f;

        // In the editor nothing more is loaded here; groups arrive one at a time through
        // GetConversationGroupByName.
        if (ShouldLoadConversationsOnDemand() == false)
        {
            List<TextAssetCustom> list = ResourceLoader.LoadAllXMLFromResources(ParseSystem.RESOURCES_FOLDER_PATH + StoryManager.GetStoryFolderFromStoryType(loadedStoryType) + XML_FOLDER);
            foreach (TextAssetCustom assetData in list)
            {
                // The template is skipped only if its asset name equals XML_TEMPLATE exactly.
                // Every other asset is parsed as a group, and two assets yielding the same group
                // name make Add throw.
                if (assetData.name != ConversationSystem.XML_TEMPLATE)
                {
                    ConversationGroup convoGroup = ParseData(assetData.name, assetData.text);
                    conversationGroups.Add(convoGroup.Name, convoGroup);
                }
            }
        }
    }


    /// <summary>
    /// Only an Actors element inside Assets is parsed; fullName is not used and other elements are
    /// read past.
    /// </summary>
    private void ParseTemplate(string fullName, string xml)
    {
        TinyXmlReader reader = new TinyXmlReader(xml);
        while(reader.Read())
        {
            if (reader.tagName == "Assets" && reader.isOpeningTag)
            {
                while (reader.Read("Assets"))
                {
                    if (reader.isOpeningTag && reader.tagName == ACTORS_TAG)
                    {
                        ParseActors(reader);                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// Static so that one parser serves both Parse and the on-demand loader. The group name is
    /// fullName up to its last underscore, so fullName must contain one: "Day1_ConversationData"
    /// gives "Day1".
    /// </summary>
    public static ConversationGroup ParseData(string fullName,  string xml)
    {
        TinyXmlReader reader = new TinyXmlReader(xml);
        string conversationGroupName = fullName.Remove(fullName.LastIndexOf('_'));
        bool isOptimized = false;
        while (reader.Read())
        {
            if (reader.tagName == "Assets" && reader.isOpeningTag)
            {
                // The flag is compared after lowering, so "True" and "TRUE" both count; a missing
                // attribute gives empty text and therefore false.
                var optimizedValue = reader.attributeDictionary.GetValueOrDefault("optimized", string.Empty).ToLower();
 
                isOptimized = optimizedValue == "true";
 
                while (reader.Read("Assets"))
                {
                    // Returns on the first Conversations element, and nothing after it in the file
                    // is read. If no such element is found, the method returns null.
                    if (reader.isOpeningTag && reader.tagName == CONVERSATIONS_TAG)
                    {
                        return new ConversationGroup(conversationGroupName, ParseConversations(reader, conversationGroupName, isOptimized));
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Each Conversation element becomes one ConversationObject. In optimized files its ID, Title,
    /// Act, ResultStatus and IsEnabled come from the element's attributes. Otherwise only ID is an
    /// attribute, and the rest is taken from a Fields child once all children have been read.
    /// TryParseDefault is given -1 for ID, 1 for Act and true for IsEnabled.
    /// </summary>
    private static List<ConversationObject> ParseConversations(TinyXmlReader reader, string conversationGroupName, bool isXMLOptimized)
    {
        Dictionary<string, string> convoFields = null;

        int convoID;
        string title = string.Empty;
        int act = 1;
        string result = string.Empty;
        bool enabled = true;

        List<ConversationObject> convos = new List<ConversationObject>();
        Dictionary<int, DialogEntryObject> dialogEntries = null;

        DialogEntryObject eEntry;
        while (reader.Read(CONVERSATIONS_TAG))
        {
            if (reader.tagName == CONVERSATION_TAG && reader.isOpeningTag)
            {
                if (isXMLOptimized)
                {
                    convoID = TryParseDefault(reader.attributeDictionary.GetValueOrDefault("ID"), -1);
                    title = reader.attributeDictionary.GetValueOrDefault("Title", string.Empty);
                    act = TryParseDefault(reader.attributeDictionary.GetValueOrDefault("Act"), 1);
                    result = reader.attributeDictionary.GetValueOrDefault("ResultStatus", string.Empty);
                    enabled = TryParseDefault(reader.attributeDictionary.GetValueOrDefault("IsEnabled"), true);
                }
                else
                {
                    convoID = -1;
                    convoFields = null;
                    for (int i = 0; i < reader.attributes.Length; ++i)
                    {
                        string att = reader.attributes[i];
                        string attVal = reader.attributeValues[i];
                        if (att == "ID")
                        {
                            // Int32.Parse throws FormatException on a non-numeric ID; a missing ID
                            // attribute leaves -1.
                            convoID = System.Int32.Parse(attVal);
                        }
                    }                  
                }

                // Fields and DialogEntries may appear in either order among the conversation's
                // children.
                while (reader.Read(CONVERSATION_TAG))
                {
                    if (reader.tagName == FIELDS_TAG && reader.isOpeningTag && !reader.isSelfClosingTag)
                    {
                        convoFields = ConvertXMLFieldsToDictionary(reader);
                    }
                    else if (reader.tagName == DIALOG_ENTRIES_TAG && reader.isOpeningTag)
                    {
                        dialogEntries = new Dictionary<int, DialogEntryObject>();
                        while (reader.Read(DIALOG_ENTRIES_TAG))
                        {
                            if (reader.tagName == DIALOG_ENTRY_TAG && reader.isOpeningTag)
                            {
                                // The conversation ID is read from the opening tag before any
                                // child, so every entry can record which conversation it belongs
                                // to.
                                eEntry = ParseDialogEntry(reader, conversationGroupName, convoID, isXMLOptimized);
                                // Entries are keyed by their own ID; two entries with the same ID
                                // in one conversation make Add throw ArgumentException.
                                dialogEntries.Add(eEntry.ID, eEntry);
                            }
                        }
                    }
                }

                // Non-optimized files take these values from the Fields child, so that child has
                // to be present for these lookups.
                if (isXMLOptimized == false)
                {
                    title = convoFields.GetValueOrDefault("Title", string.Empty);
                    act = TryParseDefault(convoFields.GetValueOrDefault("Act"), 1);
                    result = convoFields.GetValueOrDefault("ResultStatus", string.Empty);
                    enabled = TryParseDefault(convoFields.GetValueOrDefault("IsEnabled"), true);
                }

                ConversationObject convo = new ConversationObject(convoID, title, conversationGroupName, dialogEntries, act, result, enabled);
                convos.Add(convo);
            }
        }

        return convos;

    }

    /// <summary>
    /// Reads one DialogEntry element up to its closing tag. ID, IsRoot, IsGroup and the two
    /// condition settings are always attributes of the element itself. The remaining values come
    /// from attributes and DialogueText/MenuText children in optimized files, or from a Fields
    /// child in the other format. Links, ConditionsString and UserScript are child elements in both
    /// formats.
    /// </summary>
    private static DialogEntryObject ParseDialogEntry(TinyXmlReader reader, string conversationGroupName, int conversationID, bool isOptimizedXML)
    {
        int eid = -1;
        bool isRoot = false;
        bool isGroup = false;

        DialogEntryObject.ConditionActionType actionType = DialogEntryObject.ConditionActionType.Block;
        DialogEntryObject.ConditionPriorityType condPriorityType = DialogEntryObject.ConditionPriorityType.Normal;

        int actorID = -1;
        int conversantID = -1;
        string menuText = string.Empty;
        string dialogText = string.Empty;
        float autoCloseTimer = 0f;
        float delayBeforeOpening = 0f;
        bool shouldSuspendConvo = false;
        bool isActionDialog = false;
        string emotion = string.Empty;
        bool isEndingNode = false;

        string condStr = string.Empty;
        string userScript = string.Empty;

        string title = string.Empty;
        string bubbleOrStr;
        bool isActorNameVisible = true;
        DialogEntryObject.BubbleOrientation bubbleOrientation = DialogEntryObject.BubbleOrientation.Unset;

        List<LinkConversationObject> outgoingLinks = new List<LinkConversationObject>();

        int i;

        // Attribute names are matched exactly, including the FalseCondtionAction spelling the data
        // uses. bool.Parse accepts True or False in any case and throws on anything else.
        for (i = 0; i < reader.attributes.Length; ++i)
        {
            string att = reader.attributes[i];
            string attVal = reader.attributeValues[i];
            if (att == "ID")
            {
                eid = System.Int32.Parse(attVal);
            }
            else if (att == "IsRoot")
            {
                isRoot = bool.Parse(attVal);
            }
            else if (att == "IsGroup")
            {
                isGroup = bool.Parse(attVal);
            }
            else if (att == "FalseCondtionAction")
            {
                // An empty value falls back to Block; any other value must be an exact,
                // case-sensitive ConditionActionType member name or Enum.Parse throws.
                actionType = (DialogEntryObject.ConditionActionType)System.Enum.Parse(typeof(DialogEntryObject.ConditionActionType), IfEmptyStringReplace(attVal, DialogEntryObject.ConditionActionType.Block.ToString()));
            }
            else if (att == "ConditionPriority")
            {
                // Same rule for ConditionPriority, with Normal as the fallback.
                condPriorityType = (DialogEntryObject.ConditionPriorityType)System.Enum.Parse(typeof(DialogEntryObject.ConditionPriorityType), IfEmptyStringReplace(attVal, DialogEntryObject.ConditionPriorityType.Normal.ToString()));
            }
        }
        //end for (attribute)


        Dictionary<string, string> allFieldsDict = null;
        if (isOptimizedXML)
        {

            // In optimized files the entry's own attribute dictionary plays the part of the Fields
            // dictionary, with the same keys except the two texts, which are child elements here.
            allFieldsDict = reader.attributeDictionary;

            actorID = TryParseDefault(allFieldsDict.GetValueOrDefault(ACTOR_TAG), -1);
            conversantID = TryParseDefault(allFieldsDict.GetValueOrDefault("Conversant"), -1);
            autoCloseTimer = TryParseDefault(allFieldsDict.GetValueOrDefault("AutoCloseTimer"), 0f);
            delayBeforeOpening = TryParseDefault(allFieldsDict.GetValueOrDefault("DelayBeforeOpening"), 0f);
            shouldSuspendConvo = TryParseDefault(allFieldsDict.GetValueOrDefault("SuspendConversation"), false);
            isActionDialog = TryParseDefault(allFieldsDict.GetValueOrDefault("IsActionDialog"), false);
            emotion = allFieldsDict.GetValueOrDefault("Mood", string.Empty);
            isEndingNode = TryParseDefault(allFieldsDict.GetValueOrDefault("IsEndingNode"), false);
            title = allFieldsDict.GetValueOrDefault("Title", string.Empty);
            // Lowered first so that matching ignores case: "NoNameAbove" and "nonameabove" both
            // give Above with the name hidden.
            bubbleOrStr = allFieldsDict.GetValueOrDefault("BubbleOrientation", string.Empty).ToLower();

            // The "noname" prefix clears isActorNameVisible and is stripped, so "NoNameLeft" gives Left with
            // no name shown, and a bare "noname" gives Unset.
            if (bubbleOrStr.StartsWith("noname"))//Bubble
            {
                isActorNameVisible = false;//Ignore name for NonameDialogBubble.
                bubbleOrStr = bubbleOrStr.Substring("noname".Length);
            }
            else
            {
                isActorNameVisible = true;
            }

            // Any value other than the four directions, once the prefix is removed, logs an error
            // and stays Unset.
            if (bubbleOrStr == string.Empty)
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Unset;
            else if (bubbleOrStr == "above")
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Above;
            else if (bubbleOrStr == "below")
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Below;
            else if (bubbleOrStr == "right")
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Right;
            else if (bubbleOrStr == "left")
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Left;
            else
            {
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Unset;
                Debug.LogError("Unrecognised Bubble Orientation Type:" + bubbleOrStr);
            }

            // The entry is still built with the -1 values; only an error is logged.
            if (actorID < 0 || conversantID < 0)
            {
                Debug.LogError("Actor or Conversant was not set to a value in dialog");
            }
        }



        // Children may appear in any order; each branch below consumes one kind of child.
        while (reader.Read(DIALOG_ENTRY_TAG))
        {
            if (reader.tagName == FIELDS_TAG && reader.isOpeningTag && !reader.isSelfClosingTag)
            {
                allFieldsDict = ConvertXMLFieldsToDictionary(reader);
            }
            else if(reader.tagName == OUTGOING_LINKS_TAG && reader.isOpeningTag && !reader.isSelfClosingTag)
            {
                int originConvoIDInt;
                int destinationConvoIDID;
                int originDialogIDInt;
                int destinationDialogIDInt;
                bool isConnectorBool;

                // Links keep document order, and each one's index is its position in the list, so
                // the first link gets 0 and the second gets 1.
                while (reader.Read(OUTGOING_LINKS_TAG))
                {

                    if (reader.tagName == LINK_TAG && reader.isOpeningTag)
                    {
                        // Reset for each link, so a missing attribute yields -1, or false for
                        // IsConnector, instead of a value carried over from the previous link.
                        originConvoIDInt = -1;
                        destinationConvoIDID = -1;
                        originDialogIDInt = -1;
                        destinationDialogIDInt = -1;
                        isConnectorBool = false;

                        // Reuses the outer counter i, which is free because the attribute loop
                        // above has finished.
                        for (i = 0; i < reader.attributes.Length; ++i)
                        {
                            string att = reader.attributes[i];
                            string attVal = reader.attributeValues[i];
                            if (att == "OriginConvoID")
                            {
                                originConvoIDInt = System.Int32.Parse(attVal);
                            }
                            else if (att == "DestinationConvoID")
                            {
                                destinationConvoIDID = System.Int32.Parse(attVal);
                            }
                            else if (att == "OriginDialogID")
                            {
                                originDialogIDInt = System.Int32.Parse(attVal);
                            }
                            else if (att == "DestinationDialogID")
                            {
                                destinationDialogIDInt = System.Int32.Parse(attVal);
                            }
                            else if (att == "IsConnector")
                            {
                                isConnectorBool = bool.Parse(attVal);
                            }
                        }

                        LinkConversationObject lco = new LinkConversationObject(outgoingLinks.Count, conversationGroupName, originConvoIDInt, destinationConvoIDID, originDialogIDInt, destinationDialogIDInt, isConnectorBool);
                        outgoingLinks.Add(lco);
                    }
                }
            }
            else if (reader.tagName == CONDITIONS_STRING_TAG && reader.isOpeningTag && !reader.isSelfClosingTag)
            {
                // Raw element text is trimmed, then entity-decoded once.
                condStr = reader.GetContents().Trim();
                condStr = RemoveXMLFormating(condStr);
            }
            else if (reader.tagName == USER_SCRIPT_TAG && reader.isOpeningTag && !reader.isSelfClosingTag)
            {
                userScript = reader.GetContents().Trim();
                userScript = RemoveXMLFormating(userScript);
            }
            else if (isOptimizedXML)
            {
                    // These child elements carry the two texts only in optimized files; in the
                    // other format the texts come from the Menu Text and Dialogue Text fields
                    // after the loop.
                    if (reader.tagName == "DialogueText" && reader.isOpeningTag && !reader.isSelfClosingTag)
                    {
                        // Entities are decoded before quotes are straightened, so the stored text
                        // holds literal characters.
                        dialogText = CleanupDialogText(RemoveXMLFormating(reader.GetContents().Trim()));
                    }
                    else if (reader.tagName == "MenuText" && reader.isOpeningTag && !reader.isSelfClosingTag)
                    {
                        menuText = CleanupDialogText(RemoveXMLFormating(reader.GetContents().Trim()));
                    }

            }
        }
         
        if (isOptimizedXML == false)
        {
            // Here allFieldsDict must have been set by a Fields child. Keys are case-sensitive and
            // include spaces, as in "Menu Text".
            actorID = TryParseDefault(allFieldsDict.GetValueOrDefault(ACTOR_TAG), -1);
            conversantID = TryParseDefault(allFieldsDict.GetValueOrDefault("Conversant"), -1);

            menuText = CleanupDialogText(RemoveXMLFormating(allFieldsDict.GetValueOrDefault("Menu Text", string.Empty)));
            dialogText = CleanupDialogText(RemoveXMLFormating(allFieldsDict.GetValueOrDefault("Dialogue Text", string.Empty)));

            autoCloseTimer = TryParseDefault(allFieldsDict.GetValueOrDefault("AutoCloseTimer"), 0f);
            delayBeforeOpening = TryParseDefault(allFieldsDict.GetValueOrDefault("DelayBeforeOpening"), 0f);
            shouldSuspendConvo = TryParseDefault(allFieldsDict.GetValueOrDefault("SuspendConversation"), false);
            isActionDialog = TryParseDefault(allFieldsDict.GetValueOrDefault("IsActionDialog"), false);

            // Action dialogs get 20% more time before auto-closing in this branch, so a timer of 5
            // becomes 6.
            if (isActionDialog)
            {
                autoCloseTimer *= 1.2f;
            }

            emotion = allFieldsDict.GetValueOrDefault("Mood", string.Empty);
            isEndingNode = TryParseDefault(allFieldsDict.GetValueOrDefault("IsEndingNode"), false);
            title = allFieldsDict.GetValueOrDefault("Title", string.Empty);

            bubbleOrStr = allFieldsDict.GetValueOrDefault("BubbleOrientation", string.Empty).ToLower();

            if (bubbleOrStr.StartsWith("noname"))//Bubble
            {
                isActorNameVisible = false;//Ignore name for NonameDialogBubble.
                bubbleOrStr = bubbleOrStr.Substring("noname".Length);
            }
            else
            {
                isActorNameVisible = true; 
            }

            if (bubbleOrStr == string.Empty)
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Unset;
            else if (bubbleOrStr == "above")
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Above;
            else if (bubbleOrStr == "below")
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Below;
            else if (bubbleOrStr == "right")
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Right;
            else if (bubbleOrStr == "left")
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Left;
            else
            {
                bubbleOrientation = DialogEntryObject.BubbleOrientation.Unset;
                Debug.LogError("Unrecognised Bubble Orientation Type:" + bubbleOrStr);
            }

            if (actorID < 0 || conversantID < 0)
            {
                Debug.LogError("Actor or Conversant was not set to a value in dialog");
            }
        }

        // All parsed values go into one constructor call; eid stays -1 if the element had no ID
        // attribute.
        DialogEntryObject dEntry = new DialogEntryObject(eid, conversationGroupName, conversationID, isRoot, isGroup, actionType, condPriorityType, actorID, conversantID, menuText, dialogText, autoCloseTimer, delayBeforeOpening, shouldSuspendConvo, isActionDialog, emotion, isEndingNode, title, outgoingLinks, condStr, userScript, bubbleOrientation, isActorNameVisible);

        return dEntry;
    }

    /// <summary>
    /// Counts each place where whitespace is followed by a letter, digit or punctuation, then adds
    /// one for the first word when the text is longer than two characters. "Hi there" has one such
    /// place plus one, giving 2, while "Hi" gives 0 because it is only two characters long.
    /// </summary>
    private static int CountWords(string text)
    {
        int wordCount = 0;
        for (int index = 1; index < text.Length; index++)
        {
            if (char.IsWhiteSpace(text[index - 1]))
            {
                if (char.IsLetterOrDigit(text[index]) || char.IsPunctuation(text[index]))
                    wordCount++;
            }
        }

        if (text.Length > 2)
            wordCount++;

        return wordCount;
    }

    /// <summary>
    /// Maps curly single and double quotes to straight ASCII quotes.
    /// </summary>
    private static string CleanupDialogText(string str)
    {
        // Each replacement maps one character to an ASCII quote, so the order of the calls does
        // not change the result.
        return str.Replace('\u201B', '\'').Replace('\u201C', '"').Replace('\u201D', '"').Replace('\u201E', '"').Replace('\u2018', '\'').Replace('\u2019', '\'');
    }

    private static string RemoveXMLFormating(string str)
    {
        // "&amp;" is decoded last, so "&amp;lt;" becomes "&lt;" and not "<". This is a single
        // level of decoding.
        return str.Replace("&gt;", ">").Replace("&lt;", "<").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
    }

    public static string AddXMLFormating(string str)
    {
        // "&" is encoded first so that the entities added afterwards are not encoded twice. The
        // apostrophe is not encoded, although the decoder above accepts "&apos;".
        return str.Replace("&", "&amp;").Replace(">", "&gt;").Replace("<", "&lt;").Replace("\"", "&quot;");
    }

    /// <summary>
    /// Encodes only angle brackets and leaves ampersands and quotes unchanged: "a&lt;b &amp; c"
    /// becomes "a&amp;lt;b &amp; c". Entities already in the text are therefore not encoded a
    /// second time.
    /// </summary>
    public static string AddXMLFormatingGreaterThanEqualToOnly(string str)
    {
        return str.Replace(">", "&gt;").Replace("<", "&lt;");
    }

    /// <summary>
    /// Rebuilds the actor list from scratch on every call. For each Actor element the ID is an
    /// attribute, and all other data comes from its Fields child. Every Actor needs that child,
    /// since the field lookups use it directly.
    /// </summary>
    private void ParseActors(TinyXmlReader reader)
    {
        Dictionary<string, string> fields;
        int actorID;
        string att, attVal, actorName;
        bool isPlayer;
        string modelPrefabFile;
        string modelPrefabPath = string.Empty;
        string weaponName = string.Empty;
        bool displayName = true;

        this.actors = new List<ActorObject>();
        while (reader.Read(ACTORS_TAG))
        {
            if (reader.tagName == ACTOR_TAG && reader.isOpeningTag)
            {
                actorID = -1;
                actorName = string.Empty;
                isPlayer = false;
                modelPrefabFile = string.Empty;
                fields = null;
                ActorObject actor;

                for (int i = 0; i < reader.attributes.Length; ++i)
                {
                    att = reader.attributes[i];
                    attVal = reader.attributeValues[i];
                    if (att == "ID")
                    {
                        // Int32.Parse throws on a non-numeric ID; a missing ID leaves -1.
                        actorID = System.Int32.Parse(attVal);
                    }
                }

                while (reader.Read(ACTOR_TAG))
                {
                    // A self-closing Fields element holds no fields, and ConvertXMLFieldsToDictionary
                    // would read past it looking for the closing tag.
                    if (reader.tagName == FIELDS_TAG && reader.isOpeningTag)
                    {
                        fields = reader.isSelfClosingTag ? new Dictionary<string, string>() : ConvertXMLFieldsToDictionary(reader);
                    }
                }

                actorName = fields.GetValueOrDefault("Name", string.Empty);
                isPlayer = TryParseDefault(fields.GetValueOrDefault("IsPlayer"), false);
                modelPrefabFile = fields.GetValueOrDefault("Model Prefab File", string.Empty);
                // Converted from the stored file reference to a slash-separated path without the
                // .prefab extension.
                modelPrefabPath = GetModelPrefabPathFromModelArray(modelPrefabFile);
                weaponName = fields.GetValueOrDefault("WeaponName", string.Empty);
                displayName = TryParseDefault(fields.GetValueOrDefault("DisplayName"), true);

                // Skipped when no_instantiate_instance is null, in which case actors still load
                // but no weapon variables are made. For an actor named Guard the variable is
                // GuardWeapon; it is created as Text and set only when WeaponName is non-empty.
                if (GlobalStorage.no_instantiate_instance != null)
                {
                    GlobalStorage.Instance.WorldData.VariableSystem.CreateVariableByIndex(actorName + "Weapon", VariableObject.VariableType.Text, false);
                    if (weaponName != string.Empty)
                    {
                        GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(actorName + "Weapon").SetValText(weaponName);
                    }
                }

                actor = new ActorObject(actorID, actorName, isPlayer, modelPrefabPath, displayName);
                this.actors.Add(actor);
            }
        }
    }

    /// <summary>
    /// Reads Field children until the Fields closing tag. Both title and value are trimmed, a Field
    /// with an empty title is dropped, and a repeated title makes Add throw. Keys use the default
    /// case-sensitive comparer.
    /// </summary>
    private static Dictionary<string, string> ConvertXMLFieldsToDictionary(TinyXmlReader reader)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        while (reader.Read(FIELDS_TAG))
        {
            if (reader.tagName == FIELD_TAG && reader.isOpeningTag)
            {
                string fieldTitle = string.Empty;
                string fieldValue = string.Empty;
                int numOfPartsFound = 0;
                while (reader.Read(FIELD_TAG))
                {
                    if (reader.tagName == "Title" && reader.isOpeningTag)
                    {
                        fieldTitle = reader.GetContents().Trim();
                        numOfPartsFound++;
                    }
                    else if (reader.tagName == "Value" && reader.isOpeningTag)
                    {
                        fieldValue = reader.GetContents().Trim();
                        numOfPartsFound++;
                    }
                }

                // Counting parts lets a Field that has only a Title, or only a Value, be skipped
                // instead of storing a half-filled pair.
                if (fieldTitle != string.Empty && numOfPartsFound == 2)
                {
                    fields.Add(fieldTitle, fieldValue);
                }
            }
        }

        return fields;
    }

    /// <summary>
    /// Keeps what follows the last "..\", cuts it before the last ".prefab" and turns backslashes
    /// into slashes, so "..\..\Characters\Hero.prefab" gives "Characters/Hero". A reference without
    /// "..\" logs an error and returns empty. One that has "..\" but no ".prefab" after it makes
    /// Substring throw.
    /// </summary>
    private string GetModelPrefabPathFromModelArray(string modelArrayStr)
    {
        string path = string.Empty;
        int index = modelArrayStr.LastIndexOf("..\\");
        if (index >= 0)
        {
            path = modelArrayStr.Substring(index + 3);
            path = path.Substring(0, path.LastIndexOf(".prefab"));
            path = path.Replace('\\', '/');
        }
        else
        {
            Debug.LogError("No Resources Path Added to Character in ChatMapper");
        }

        return path;
    }

}
