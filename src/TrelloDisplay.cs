/*
 * An in-game IMGUI form builds a Trello bug card from what the user types and the current game
 * context, then hands it to TrelloController. OnEnable resets the form, subscribes to
 * BugReportComplete and takes a snapshot of the situation ID and active conversation node. OnGUI
 * then draws one of three panels: guest sign-in when no key and token exist, token renewal when
 * the token has expired, or the report form. Submitting goes through SaveForm, which calls
 * ReportBug directly or first captures a screenshot over later OnGUI passes and coroutines. The
 * controller's BugReportComplete and ListNameLoadComplete callbacks clear the in-progress flags.
 */
using System.Collections;
using UnityEngine;

public class TrelloDisplay : MonoBehaviour
{
    public TrelloController trelloController;

    /// <summary>
    /// Card-name options; ResetValues restores these same defaults on every enable and after a
    /// successful submission.
    /// </summary>
    private bool showSituationNameInCardName = true;
    private bool showDialogueTextInCardName = false;
    private bool markAsProgressionBlocker = false;

    /// <summary>
    /// Index of "Dialogue" in bugTypes; choosing it forces the situation prefix, drops the blocker
    /// prefix and adds conversation info to the description.
    /// </summary>
    private const int DIALOGUE_BUG_TYPE = 1;

    string cardName = string.Empty;
    string cardDescription = string.Empty;
    bool attachSaveState = true; 
    bool attachScreenshot = false;
    string errorMessage = string.Empty;
    string successMessage = string.Empty;
    /// <summary>
    /// Labels for the SelectionGrid in OnGUI; bugTypeInt indexes this array, so DIALOGUE_BUG_TYPE
    /// must match the position of "Dialogue".
    /// </summary>
    string[] bugTypes = { "General", "Dialogue" };
    /// <summary>
    /// Used while listSelectionIndex is negative; the guest variant is chosen whenever guestName is
    /// non-empty.
    /// </summary>
    private const string DEFAULT_BUG_REPORT_LIST_NAME = "Triage";
    private const string DEFAULT_GUEST_BUG_REPORT_LIST_NAME = "TriageGuest";

    /// <summary>
    /// Written to PlayerPrefs by the guest sign-in; the stored token is this prefix followed by the
    /// code the guest types.
    /// </summary>
    private const string GUEST_KEY = "YOUR_GUEST_TRELLO_KEY";
    private const string GUEST_TOKEN_FIRST_4_DIGITS = "YOUR_GUEST_TOKEN_PREFIX";

    /// <summary>
    /// Prepended only for non-dialogue bugs with the blocker toggle on.
    /// </summary>
    private const string PROGRESSION_BLOCKER_CARD_NAME_START = "BLOCKER - ";

    /// <summary>
    /// Set once in OnEnable, so the card prefix names the situation active when the form opened,
    /// not at submit time.
    /// </summary>
    private string currSituationName = string.Empty;
    
    /// <summary>
    /// With isGUIHidden, forms a two-pass handshake in OnGUI: one pass hides the form, the next
    /// starts the capture.
    /// </summary>
    private bool isScreenshotInProgress = false;
    /// <summary>
    /// Set in SaveForm and cleared only in BugReportComplete; while true OnGUI shows "Saving..."
    /// instead of the form.
    /// </summary>
    private bool isSendingInProgress = false;
    private bool isGUIHidden = false;
    private int bugTypeInt = 0;

    /// <summary>
    /// -1 means "use the default list name"; otherwise indexes listSelectionList, which stays null
    /// until ListNameLoadComplete fills it.
    /// </summary>
    int listSelectionIndex = -1;
    Rect selectListWindowRect;
    string[] listSelectionList;
    /// <summary>
    /// Prevents DoSelectListWindow from issuing a second request while the first callback is
    /// pending.
    /// </summary>
    bool loadListNamesInProgress = false;
    bool isListNameWindowOpen = false;

    /// <summary>
    /// Held across coroutine yields in ScreenshotEncode and destroyed once encoding finishes.
    /// </summary>
    Texture2D encodingTexture2D;
    /// <summary>
    /// Conversation snapshot from OnEnable; "Unset" values remain when no dialogue entry is active.
    /// </summary>
    string lastDialogue = string.Empty;
    string conversationInfo  = string.Empty;
    string convoNodeNumber = string.Empty;

    /// <summary>
    /// Selects the JPG path (ScreenshotEncode) or the PNG path (CaptureScreenshot); ReportBug reads
    /// the same flag to pick the file to attach, so both stay consistent.
    /// </summary>
    private bool IS_SCREENSHOTS_COMPRESSED = true;  

    /// <summary>
    /// These three flags decide which panel OnGUI draws.
    /// </summary>
    private bool hasKeyAndToken = false;
    private bool isTrelloTokenValid = false;
    private bool isTrelloTokenCheckInProgress = false;
    /// <summary>
    /// Text typed into the expired-token panel; trimmed and checked by ValidateCreatedTrelloToken.
    /// </summary>
    string createdTrelloToken = string.Empty;

    string guestName = string.Empty;
    string secretGuestCode = string.Empty;

    /// <summary>
    /// Shared by the fallback scrollbar and the scroll view, so both move together.
    /// </summary>
    Vector2 scrollPos = Vector2.zero;
	
    void Start ()
    {
    }

    /// <summary>
    /// Runs each time Open activates the object. ResetValues comes first because it also reloads
    /// credentials; OnDisable removes the handler added here, so repeated open and close doesn't
    /// stack subscriptions.
    /// </summary>
    void OnEnable()
    {
        ResetValues();
        trelloController.BugReportComplete += BugReportComplete;

        if (SituationController.currBaseSituation == null)
        {
            currSituationName = "NoSituation";
        }
        else
        {
            currSituationName = SituationController.currBaseSituation.ID;
        }

        ConversationObject convObj = null;
        // ConversationController may be null, leaving conversationInfo as "Unset Conversation".
        if(GlobalStorage.Instance.ConversationController != null)
        {
            convObj = GlobalStorage.Instance.ConversationController.ActiveConvoObj;
        }

        // Defaults that appear in dialogue reports; overwritten only when both a conversation and
        // a dialogue entry are active.
        lastDialogue = "Unset";
        convoNodeNumber = "Unset";

        if (convObj != null)
        {
            conversationInfo = convObj.ConversationGroupName +" - "+convObj.Title;
            DialogEntryObject dialogEntryObj = GlobalStorage.Instance.ConversationController.ActiveDialogEntryObj;
            if(dialogEntryObj != null)
            {
                lastDialogue = dialogEntryObj.DialogueText;
                convoNodeNumber = dialogEntryObj.ID.ToString();
            }
        }
        else
        {
            conversationInfo = "Unset Conversation";
        }
    }
    
    void OnDisable()
    {
        trelloController.BugReportComplete -= BugReportComplete;
    }

    /// <summary>
    /// Clears the form and re-derives credential state. SetupTrelloKeyAndToken is called before
    /// CheckKeyAndTokenSetup, so the check sees freshly set up credentials. The expiry check runs
    /// only when a key and token exist. isSendingInProgress and the loaded list names are left as
    /// they are.
    /// </summary>
    private void ResetValues()
    {
        showSituationNameInCardName = true;
        showDialogueTextInCardName = false;
        markAsProgressionBlocker = false;
        cardName = string.Empty;
        cardDescription = string.Empty;
        attachSaveState = true;
        attachScreenshot = false;
        errorMessage = string.Empty;
        successMessage = string.Empty;
        bugTypeInt = 0;

        isScreenshotInProgress = false;
        isGUIHidden = false;
        listSelectionIndex = -1;
        isListNameWindowOpen = false;
        hasKeyAndToken = false;
        isTrelloTokenValid = false;
        isTrelloTokenCheckInProgress = false;
        createdTrelloToken = string.Empty;
        trelloController.SetupTrelloKeyAndToken();
        if (trelloController.CheckKeyAndTokenSetup())
        {
            hasKeyAndToken = true;
        }
        if (hasKeyAndToken)
        {
            isTrelloTokenValid = trelloController.IsTokenExpiryDateValid();
        }

        // A non-empty guestName switches the default list and appends a guest signature to the
        // description.
        guestName = PlayerPrefs.GetString("DebugTrelloGuestName", string.Empty);
    }
	
    void OnGUI()
    {                       
        // While a screenshot is pending nothing else is drawn. The first pass only sets
        // isGUIHidden, so that frame renders without the form; the next pass starts the capture,
        // keeping the form out of the image.
        if(isScreenshotInProgress)
        {
            if(isGUIHidden)
            {               
                if(!IS_SCREENSHOTS_COMPRESSED)
                {
                    // CaptureScreenshot writes the PNG later, so the report waits in
                    // WaitForScreenshotToFinishThenReportBug for the file to appear.
                    Application.CaptureScreenshot(GetScreenshotUncompressed());

                    isScreenshotInProgress = false;
                    isGUIHidden = false;

                    StartCoroutine(WaitForScreenshotToFinishThenReportBug());
                }
                else
                {
                    // ScreenshotEncode waits for end of frame itself and calls ReportBug once the
                    // JPG is written.
                    StartCoroutine(ScreenshotEncode());

                    isScreenshotInProgress = false;
                    isGUIHidden = false;
                }
            }
            else
            {
                isGUIHidden = true;
            }

            return;
        }

        // Records whether any field changed this pass; used at the end to clear stale error or
        // success messages.
        bool didEditChange = false;
		float width = 800;
        float height = 500;
        float displaySizeX = width;
        float displaySizeY = height;
        float windowOffset = 30.0f;

        float totalxOffset = windowOffset + 4;

        // Clamps the panel to the screen; for example, on a 1280x400 screen the panel becomes
        // 800x400.
        if (displaySizeX > Screen.width)
        {
            displaySizeX = Screen.width;
        }

        if (displaySizeY > Screen.height)
        {
            displaySizeY = Screen.height;
        }

        int selectListWidth = 400;
        int selectListHeight = 350;
        // Recomputed every pass, so the list window stays centred on screen.
        selectListWindowRect = new Rect(Screen.width / 2 - selectListWidth / 2, Screen.height / 2 - selectListHeight / 2, selectListWidth, selectListHeight);

        if (isListNameWindowOpen)
        {                          
            // DoSelectListWindow both starts the list-name load and renders the choices.
            selectListWindowRect = GUI.Window(0, selectListWindowRect, DoSelectListWindow, "Select List Window");  
        }
        
        // Panel anchored to the bottom centre of the screen.
        GUI.BeginGroup(new Rect((Screen.width / 2) - (displaySizeX / 2), Screen.height - displaySizeY, displaySizeX, displaySizeY));
        GUI.Box(new Rect(0, 0, displaySizeX, displaySizeY), "Bug Reporting");             
               
        if (GUI.Button(new Rect((displaySizeX - 70), 10, 60, 25), "Close"))
        {
            Close();
        }

        // Appears only when the screen is shorter than the 500-pixel design height, and writes
        // into the same scrollPos.y as the scroll view.
        if (Screen.height < height)
        {
            float scrollPosY = scrollPos.y;
            scrollPosY = GUI.VerticalScrollbar(new Rect(displaySizeX - 20, 50, displaySizeX - 40, displaySizeY - 70), scrollPosY, displaySizeY - 40, 0, height);
            scrollPos.y = scrollPosY;
        }        

        GUI.BeginGroup(new Rect(windowOffset, windowOffset, displaySizeX - windowOffset*2, displaySizeY - windowOffset*2));
        GUILayout.Space(15);       
        scrollPos = GUI.BeginScrollView(new Rect(20, 20, displaySizeX - 40, displaySizeY - 50), scrollPos, new Rect(0, 0, displaySizeX, height), false, true);


        if (!hasKeyAndToken)
        {            
            GUILayout.Label("First setup trello key and token using wizard. Tools->Setup Trello Bug Reporting");

            GUILayout.Label("Or sign in as a guest");
            GUILayout.BeginHorizontal();
            GUILayout.Label("Guest Name");
            guestName = GUILayout.TextField(guestName);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Secret Guest Code");
            secretGuestCode = GUILayout.TextField(secretGuestCode);
            GUILayout.EndHorizontal();
          
            // The button is always drawn, but sign-in proceeds only when both fields are filled.
            // The literal "null" expiry matches what ValidateCreatedTrelloToken stores for a
            // never-expiring token. Close deactivates the object, so the next Open reruns
            // ResetValues and picks up these values.
            if (GUILayout.Button("Setup As Guest") != false && guestName != string.Empty && secretGuestCode != string.Empty)
            {                
                PlayerPrefs.SetString("DebugTrelloKey", GUEST_KEY);
                PlayerPrefs.SetString("DebugTrelloToken", GUEST_TOKEN_FIRST_4_DIGITS + secretGuestCode);
                PlayerPrefs.SetString("DebugTrelloTokenExpiryDate", "null");
                PlayerPrefs.SetString("DebugTrelloGuestName", guestName);
                Close();
            }       
        }
        else if (!isTrelloTokenValid)
        {
            if (isTrelloTokenCheckInProgress)
            {
                GUILayout.Label("Loading...");
            }
            else
            {
                GUILayout.Label("Trello Token has expired");

                GUILayout.Space(5);
                GUILayout.BeginHorizontal(); 
                string tempToken = GUILayout.TextField(createdTrelloToken, GUILayout.MinWidth(200), GUILayout.ExpandWidth(false));
                if (tempToken != createdTrelloToken)
                {
                    createdTrelloToken = tempToken;
                }

                // Opens the controller's token request page; the user pastes the resulting token
                // into the field on the left.
                if (GUILayout.Button("Get your Trello Token", GUILayout.ExpandWidth(false)))
                {
                    string tokenGetURL = trelloController.BuildReadWriteTokenGetURL();
                    Debug.Log("OpenURL-TrelloToken:" + tokenGetURL);
                    tempToken = string.Empty;
                    Application.OpenURL(tokenGetURL);
                }
                GUILayout.EndHorizontal();

                // The flag shows "Loading..." until the coroutine finishes, and the coroutine
                // clears it whatever the outcome.
                if ((createdTrelloToken != string.Empty) && GUILayout.Button("Test and Save Trello Token", GUILayout.ExpandWidth(false)))
                {
                    isTrelloTokenCheckInProgress = true;
                    StartCoroutine(ValidateCreatedTrelloToken());
                }
            }            
        }
        else if (!isSendingInProgress)
        {
            int tempInt = GUILayout.SelectionGrid(bugTypeInt, bugTypes, 2, GUILayout.Width(200), GUILayout.Height(30));
            if (tempInt != bugTypeInt)
            {
                bugTypeInt = tempInt;
            }

            GUILayout.Space(5);


            GUILayout.Label("Card Name:");
            //Getting widths with GUI.skin.button.CalcWidth doesn't work properly apparently, but rich text works so have that CalcSize     
            float prefixWidth = 0;
            // Prefix shown as a fixed label before the editable name; ReportBug rebuilds it the
            // same way, so the two must stay in step. For example, situation "Intro" with the
            // blocker toggle on and type General gives "BLOCKER - Intro - ".
            string cardNamePrefix = string.Empty;
            if (markAsProgressionBlocker && bugTypeInt != DIALOGUE_BUG_TYPE)
            {
                cardNamePrefix += PROGRESSION_BLOCKER_CARD_NAME_START;
            }
            if(showSituationNameInCardName || bugTypeInt == DIALOGUE_BUG_TYPE)
            {
                cardNamePrefix += BuildSituationNameCardNameStart();
            }
            if (cardNamePrefix != string.Empty)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(cardNamePrefix, GUILayout.ExpandWidth(false));
                GUIStyle style = new GUIStyle();    
                // The prefix width plus 4 pixels is subtracted from the text area's maximum width,
                // so the row fits inside the panel.
                prefixWidth =  style.CalcSize(new GUIContent(cardNamePrefix)).x + 4;
            }
            string tempCardName = GUILayout.TextArea(cardName, GUILayout.MaxWidth(displaySizeX - totalxOffset * 2 - prefixWidth));
            if (cardName != tempCardName)
            {
                cardName = tempCardName;
                didEditChange = true;
            }

            // Closes the horizontal row opened above under the same condition; the two must match.
            if (cardNamePrefix != string.Empty)
            {
                GUILayout.EndHorizontal();
            }

            // Preview of the dialogue text that ReportBug appends in quotes to the card name.
            if (bugTypeInt == DIALOGUE_BUG_TYPE && showDialogueTextInCardName)
            {
                GUILayout.Label("\"" + lastDialogue + "\"", GUILayout.ExpandWidth(false), GUILayout.MaxWidth(displaySizeX - totalxOffset * 2));                    
            }

            if (bugTypeInt == DIALOGUE_BUG_TYPE)
            {                
                bool tempShowDialogueText = GUILayout.Toggle(showDialogueTextInCardName, "Show Dialogue Text");
                if (tempShowDialogueText != showDialogueTextInCardName)
                {
                    showDialogueTextInCardName = tempShowDialogueText;
                    didEditChange = true;
                }
            }
            else
            {
                // These toggles appear only for general bugs. Their values persist when switching
                // to Dialogue but are ignored there.
                bool tempShowSituationName = GUILayout.Toggle(showSituationNameInCardName, "Show Situation Name");
                if (tempShowSituationName != showSituationNameInCardName)
                {
                    showSituationNameInCardName = tempShowSituationName;
                    didEditChange = true;
                }

                bool tempMarkAsProgressionBlocker = GUILayout.Toggle(markAsProgressionBlocker, "Progression Blocker");
                if (tempMarkAsProgressionBlocker != markAsProgressionBlocker)
                {
                    markAsProgressionBlocker = tempMarkAsProgressionBlocker;
                    didEditChange = true;
                }
            }
                     

            GUILayout.Space(4);

            GUILayout.Label("Card Description:");
            string tempCardDescription = GUILayout.TextArea(cardDescription, GUILayout.Width(displaySizeX - totalxOffset * 2), GUILayout.Height(100));
            if (tempCardDescription != cardDescription)
            {
                cardDescription = tempCardDescription;
                didEditChange = true;
            }

            if (bugTypeInt == DIALOGUE_BUG_TYPE)
            {
                GUILayout.Label(BuildDescriptionDialogueExtra());
            }

            bool tempSaveState = GUILayout.Toggle(attachSaveState, "Attach Last Save State");
            if (tempSaveState != attachSaveState)
            {
                attachSaveState = tempSaveState;
                didEditChange = true;
            }

            bool tempScreenshot = GUILayout.Toggle(attachScreenshot, "Attach Screenshot");
            if (tempScreenshot != attachScreenshot)
            {
                attachScreenshot = tempScreenshot;
                didEditChange = true;
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label("Trello List:", GUILayout.ExpandWidth(false));
            string bugReportListButtonText;
            // Same choice of list name as ReportBug, so the button shows exactly where the card
            // will go.
            if (listSelectionIndex < 0)
            {
                if (guestName == string.Empty)
                {
                    bugReportListButtonText = DEFAULT_BUG_REPORT_LIST_NAME;
                }
                else
                {
                    bugReportListButtonText = DEFAULT_GUEST_BUG_REPORT_LIST_NAME;
                }
            }           
            else
            {
                bugReportListButtonText = listSelectionList[listSelectionIndex];
            }
            //NOTE. As currently code, don't show admin list names to guests, as they don't have permission to access them either so they'd just get a Bug Report Error
            if (GUILayout.Button(bugReportListButtonText, GUILayout.ExpandWidth(false)) && guestName == string.Empty)
            {
                isListNameWindowOpen = true;
            }
            GUILayout.EndHorizontal();

            GUILayout.Space(20);

            if (GUILayout.Button("Submit to Trello"))
            {
                // Only the typed name counts; a prefix alone does not satisfy this check.
                if (cardName == string.Empty)
                {
                    errorMessage = "Card Name requires an input";
                }
                else
                {                    
                    SaveForm();
                }
            }

            // A message stays visible until any field is edited, and the edit clears it in the
            // same pass; an error takes precedence over success.
            if (errorMessage != string.Empty)
            {
                if (didEditChange)
                {
                    errorMessage = string.Empty;
                }
                else
                {
                    GUI.color = Color.red;
                    GUILayout.Label("Error: " + errorMessage);
                }
            }
            else if (successMessage != string.Empty)
            {
                if (didEditChange)
                {
                    successMessage = string.Empty;
                }
                else
                {
                    GUI.color = Color.green;
                    GUILayout.Label(successMessage);
                }
            }
        }
        else
        {
            GUILayout.Label("Saving...");
        }
        GUI.EndScrollView();
        GUI.EndGroup();
        GUI.EndGroup();		
    }


    /// <summary>
    /// For example, "NoSituation - " when no situation was active at enable time.
    /// </summary>
    private string BuildSituationNameCardNameStart()
    {
        return currSituationName + " - ";	
    }

    /// <summary>
    /// For example, "Group - Title, Node #12", or "Unset Conversation, Node #Unset" with no active
    /// conversation.
    /// </summary>
    private string BuildDescriptionDialogueExtra()
    {
        return conversationInfo + ", Node #" + convoNodeNumber;
    }


    /// <summary>
    /// Sets isSendingInProgress before either path, so the form switches to "Saving..." at once.
    /// With a screenshot the report is deferred: OnGUI runs the capture handshake on the next
    /// passes and its coroutines call ReportBug. Old PNG and JPG files are deleted first so the
    /// existence poll cannot succeed on a stale file.
    /// </summary>
    private void SaveForm()
    {
        isSendingInProgress = true;
        if (attachScreenshot)
        {
            isScreenshotInProgress = true;
            isGUIHidden = false;

            //Delete past screenshot if there is one
            string screenshotPath = GetScreenshotUncompressed();
            if (System.IO.File.Exists(screenshotPath))
            {
                System.IO.File.Delete(screenshotPath);
            }

            screenshotPath = GetScreenshotCompressed();
            if (System.IO.File.Exists(screenshotPath))
            {
                System.IO.File.Delete(screenshotPath);
            }
        }
        else
        {          
            ReportBug();
        }
        
    }    

    /// <summary>
    /// A fixed file name, so each capture overwrites the previous one.
    /// </summary>
    private string GetScreenshotUncompressed()
    {
        return Application.persistentDataPath + "/BugReportingScreenshot.png";
    }

    private string GetScreenshotCompressed()
    {
        return Application.persistentDataPath + "/BugReportingScreenshot.jpg";
    }

    /// <summary>
    /// Polls once per frame for the PNG and gives up after 10 seconds measured with
    /// realtimeSinceStartup, which ignores time scale. On timeout only an error is logged and
    /// ReportBug is not called.
    /// </summary>
    IEnumerator WaitForScreenshotToFinishThenReportBug()
    {
        string screenshotPath = GetScreenshotUncompressed();
        float startTime = Time.realtimeSinceStartup;
        float maxWaitTime = 10.0f;
        bool success = false;

        // Skips one frame before the first existence check.
        yield return null;
        while (true)
        {

            if (System.IO.File.Exists(screenshotPath))
            {
                success = true;
                break;
            }

            if ((Time.realtimeSinceStartup - startTime) > maxWaitTime)
            {
                Debug.LogError("Capture Screenshot Timed Out");
                break;
            }

            yield return null;
        }

        if (success)
        {
            ReportBug();
        }
    }

    /// <summary>
    /// Builds the final request from the form state and passes it to trelloController.ReportBug;
    /// completion arrives through BugReportComplete. An empty string means no attachment for the
    /// save and screenshot paths.
    /// </summary>
    private void ReportBug()
    {
        trelloController.SetupTrelloKeyAndToken();

        string saveFilePath = string.Empty;
        if (attachSaveState)
        {
            // For encrypted saves an unencrypted temporary copy is written, and its path is
            // attached in place of the real save.
            if(SaveLoad.IsEncypted)
            {
                saveFilePath = SaveLoad.GetTempUnencryptedSaveFilePath();
                SaveLoad.CreateUnencyrptedBugReportSave(StoryManager.GetStoryTypeFromVariableSystem());
            }
            else
            {
                saveFilePath = SaveLoad.GetCurrentFilePathBasedOnStory(StoryManager.GetStoryTypeFromVariableSystem());
            }        
        }

        string screenshotPath = string.Empty;
        if (attachScreenshot)
        {
            if (IS_SCREENSHOTS_COMPRESSED)
            {
                screenshotPath = GetScreenshotCompressed();
            }
            else
            {
                screenshotPath = GetScreenshotUncompressed();
            }
        }

        // Guests fall back to the guest list, and others to the main triage list, unless a list
        // was picked in the window.
        string listName;
        if (listSelectionIndex < 0)
        {
            if (guestName == string.Empty)
            {
                listName = DEFAULT_BUG_REPORT_LIST_NAME;
            }
            else
            {
                listName = DEFAULT_GUEST_BUG_REPORT_LIST_NAME;
            }
        }
        else
        {
            listName = listSelectionList[listSelectionIndex];
        }

        // Examples: a general bug gives "BLOCKER - Intro - Door stuck", and a dialogue bug with
        // text shown gives "Intro - Wrong line - "Hello"".
        string fullCardName = string.Empty;
        if (markAsProgressionBlocker && bugTypeInt != DIALOGUE_BUG_TYPE)
        {
            fullCardName += PROGRESSION_BLOCKER_CARD_NAME_START;
        }
        if(showSituationNameInCardName || bugTypeInt == DIALOGUE_BUG_TYPE)
        {
            fullCardName += BuildSituationNameCardNameStart();
        }        
        fullCardName += cardName;
        if (bugTypeInt == DIALOGUE_BUG_TYPE && showDialogueTextInCardName)
        {
            fullCardName = fullCardName + " - \"" + lastDialogue + "\"";
        }
        string fullDescription = cardDescription;

        if (bugTypeInt == DIALOGUE_BUG_TYPE)
        {
            fullDescription = fullDescription + "\n\n" + BuildDescriptionDialogueExtra();
        }

        // Signs guest reports by appending a newline, a dash and the guest name.
        if (guestName != string.Empty)
        {
            fullDescription = fullDescription + "\n-" + guestName;
        }

        trelloController.ReportBug(listName, fullCardName, fullDescription, saveFilePath, screenshotPath,string.Empty);      
    }

    /// <summary>
    /// On success the form is cleared and only then the success message is set, because ResetValues
    /// empties successMessage. On failure the inputs are kept and the controller's error is shown.
    /// In both cases isSendingInProgress is cleared, so OnGUI returns to the form.
    /// </summary>
    private void BugReportComplete()
    {
        Debug.Log("Bug Report Complete");
        errorMessage = trelloController.LastErrorMessage;
        if(errorMessage == string.Empty)
        {
            //Reset Values after successful submission
            ResetValues();
            successMessage = "Successfully Submitted!";
        }
        
        isSendingInProgress = false;
    }

    /// <summary>
    /// Builds a width by height texture filled with one colour; Apply uploads the pixel data.
    /// </summary>
    Texture2D MakeTex(int width, int height, Color col)
    {
        Color[] pix = new Color[width * height];
        for (int i = 0; i < pix.Length; i++)
        {
            pix[i] = col;
        }
        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();
        return result;
    }

    /// <summary>
    /// Loads list names on first use: with no cached list and no load running, it subscribes to
    /// ListNameLoadComplete and requests the names; later openings reuse listSelectionList.
    /// guestName is re-read because the callback uses it to pick the default list.
    /// </summary>
    void DoSelectListWindow(int windowID)
    {        
        if (!loadListNamesInProgress)
        {
            if (listSelectionList == null)
            {
                loadListNamesInProgress = true;
                trelloController.ListNameLoadComplete += ListNameLoadComplete;
                trelloController.SetupTrelloKeyAndToken();
                guestName = PlayerPrefs.GetString("DebugTrelloGuestName", string.Empty);

                trelloController.GetListOfListNames();
                GUILayout.Label("Loading...");
            }
            else
            {
                if (GUI.Button(new Rect((selectListWindowRect.width - 70), 10, 60, 25), "Close"))
                {
                    isListNameWindowOpen = false;
                }

                GUILayout.Space(20);
                // Picking a new entry closes the window; clicking the already-selected entry
                // leaves the index unchanged and the window open.
                int tempIndex = GUILayout.SelectionGrid(listSelectionIndex, listSelectionList, 2);
                if (tempIndex != listSelectionIndex)
                {
                    listSelectionIndex = tempIndex;
                    isListNameWindowOpen = false;
                }
            }
        }
        else
        {
            GUILayout.Label("Loading...");
        }
    }

    /// <summary>
    /// Unsubscribes itself, so each request gets one callback. On success with no prior choice it
    /// preselects the default list, falling back to index 0 if that list is absent; an empty result
    /// drops the cache so the next opening requests again. On error the window closes and the cache
    /// is dropped. For example, names {"Backlog","Triage"} and no guest select index 1.
    /// </summary>
    void ListNameLoadComplete()
    {
        trelloController.ListNameLoadComplete -= ListNameLoadComplete;
        string defaultBugReportListName = DEFAULT_BUG_REPORT_LIST_NAME;

        if (guestName != string.Empty)
        {
            defaultBugReportListName = DEFAULT_GUEST_BUG_REPORT_LIST_NAME;
        }

        if(trelloController.LastErrorMessage == string.Empty)
        {
            listSelectionList = trelloController.ListNames;
            if (listSelectionIndex < 0)
            {
                for (int i = 0; i < listSelectionList.Length; ++i)
                {
                    if (listSelectionList[i] == defaultBugReportListName)
                    {
                        listSelectionIndex = i;
                        break;
                    }
                }

                if (listSelectionIndex < 0)
                {
                    Debug.LogError("Default Bug Report List Could Not Be Found");
                    if (listSelectionList.Length > 0)
                    {
                        listSelectionIndex = 0;
                    }
                    else
                    {
                        isListNameWindowOpen = false;
                        listSelectionList = null;
                    }
                }
            }
        }
        else
        {
            isListNameWindowOpen = false;
            listSelectionList = null;
        }

        loadListNamesInProgress = false;     
    }


    /// <summary>
    /// Activating the object triggers OnEnable. The game is paused through GameLogic when one
    /// exists, and the cursor is adjusted through Utilities for the form.
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
        GameLogic gameLogic = FindObjectOfType<GameLogic>();
        if (gameLogic != null)
        {
            gameLogic.TogglePauseGame(true, false);
        }
        Utilities.LockAndHideCursor(false, true);
    }

    /// <summary>
    /// Refuses to close while the controller reports a send in progress. Otherwise it deactivates
    /// the object (triggering OnDisable), unpauses, reloads settings when they exist and reapplies
    /// the cursor from the fullscreen option.
    /// </summary>
    public void Close()
    {
        if (!trelloController.IsBugReportInProgress)
        {
            gameObject.SetActive(false);
            GameLogic gameLogic = FindObjectOfType<GameLogic>();
            if (gameLogic != null)
            {
                gameLogic.TogglePauseGame(false, false);
            }

            if (SettingsManager.Settings != null)
            {
                SettingsManager.Load();
            }

            if (SettingsManager.Settings != null)
            {
                Utilities.SetCursorSettingsIsFullscreen(SettingsManager.Settings.GetIsFullscreenEnabled());
            }
        }
        else
        {
            Debug.LogError("Can not close while loading or sending data");
        }
    }

    /// <summary>
    /// Waits for end of frame so the finished frame, drawn without the form, is in the buffer
    /// before ReadPixels copies the whole screen into an RGB24 texture. JPGEncoder writes it to the
    /// compressed path; the coroutine polls isDone each frame, then frees the texture and sends the
    /// report.
    /// </summary>
    IEnumerator ScreenshotEncode()
    {
        yield return new WaitForEndOfFrame();

        encodingTexture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        encodingTexture2D.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        encodingTexture2D.Apply(false, false);

        string fullPath = GetScreenshotCompressed();
        JPGEncoder encoder = new JPGEncoder(encodingTexture2D, 85, fullPath, true);

        while (!encoder.isDone)
        {
            yield return null;
        }
        Destroy(encodingTexture2D);

        ReportBug();        
    }


    /// <summary>
    /// Requests the token's info using the configured key and the trimmed token, parses the expiry
    /// and saves the token only if it has not expired. A null expiry means "never expires": it is
    /// compared as a far-future date and stored as "null". An empty string means no date was found,
    /// and the token is rejected. Failures only log, and the in-progress flag is cleared on every
    /// path.
    /// </summary>
    IEnumerator ValidateCreatedTrelloToken()
    {
        yield return null;
        createdTrelloToken = createdTrelloToken.Trim();
        string keyTokenValidaterURL = TrelloAPI.Trello.BuildTokenInfoURL(trelloController.TrelloKey, createdTrelloToken);
        WWW www = new WWW(keyTokenValidaterURL);

        yield return www;
        yield return null;

        if (www.error == null || www.error == string.Empty)
        {
            string expiryDateStr = TrelloAPI.Trello.ParseTokenDateExpiresFromInfo(www.text);
            Debug.Log(www.text);
            Debug.Log("ExpiryDate:" + expiryDateStr);

            if (expiryDateStr != string.Empty)
            {
                System.DateTime expiryDateTime;
                if (expiryDateStr == null)
                {
                    //INFINITE
                    expiryDateTime = new System.DateTime(3000, 1, 1);
                }
                else
                {
                    expiryDateTime = System.Convert.ToDateTime(expiryDateStr);
                }

                System.DateTime currDateTime = System.DateTime.Now.ToUniversalTime();                             
                Debug.Log("ExpireTime:" + expiryDateTime + ", CurrTime:" + currDateTime);

                if (System.DateTime.Compare(expiryDateTime, currDateTime) >= 0)
                {
                    PlayerPrefs.SetString("DebugTrelloToken", createdTrelloToken);

                    if (expiryDateStr == null)
                    {
                        Debug.Log("IS NULL");
                        expiryDateStr = "null";
                    }

                    PlayerPrefs.SetString("DebugTrelloTokenExpiryDate", expiryDateStr);
                    PlayerPrefs.Save();
                    isTrelloTokenValid = true;
                    // OnGUI shows the form on the next pass, and the controller reloads
                    // credentials to use the new token.
                    trelloController.SetupTrelloKeyAndToken();
                }
                else
                {
                    Debug.LogError("Token is expired");
                }
            }
            else
            {
                Debug.LogError("Token Expiry Date not found");
            }
        }
        else
        {
            Debug.LogError("Error in validate trello token:" + www.error);
        }

        isTrelloTokenCheckInProgress = false;
    }

}
