/*
 * A Unity panel that takes a bug title and description from the player, can capture a JPEG of the
 * game view, and hands both to a TrelloController to file a card. Enabling the panel resets the
 * form, switches to the standard input module and subscribes to the controller's BugReportComplete
 * event. Submitting validates the fields, sets the isSending guard, shows the uploading screen and
 * then reports, either at once or after a screenshot coroutine. The completion callback reads
 * LastErrorMessage to choose between the success screen and a timed failure message. While
 * isSending is true, neither Escape nor Close shuts the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class TrelloBugReporterPlayerDisplay : MonoBehaviour
{
    private const string PLAYER_TRELLO_KEY = "YOUR_TRELLO_KEY"; 
    private const string PLAYER_TRELLO_TOKEN = "YOUR_TRELLO_TOKEN"; 
    private const string TRELLO_GUEST_BOARD_ID = "YOUR_TRELLO_BOARD_ID"; 
    /// <summary>
    /// Name of the list each card is filed under, passed on every report.
    /// </summary>
    private const string DEFAULT_BUG_REPORT_LIST_NAME = "Triage"; 

    [SerializeField]
    private TrelloController trelloController; 

    [SerializeField]
    private StandaloneInputModule defaultInputModule;

    [SerializeField]
    private StandaloneInputModuleDyscourse customInputModule;

    [SerializeField]
    private InputField titleInputField;

    [SerializeField]
    private InputField descriptionInputField;

    [SerializeField]
    private Toggle toggleAttachScreenshot;

    [SerializeField]
    private Text errorMessage;

    [SerializeField]
    private RectTransform reportBugScreen;

    [SerializeField]
    private RectTransform uploadingScreen;

    [SerializeField]
    private RectTransform successUploadingScreen;

    [SerializeField]
    private Text uploadingMessageLabel;

    [SerializeField]
    private Text failureUploadMessageLabel;

    [SerializeField]
    private RectTransform bugReportVisualContainer;

    /// <summary>
    /// Set in SendData and cleared only on success or at the end of the failure wait; while true,
    /// new submits are ignored and Close refuses.
    /// </summary>
    private bool isSending = false;

    /// <summary>
    /// Kept as a field so it can be destroyed once the encoder reports done.
    /// </summary>
    private Texture2D encodingTexture2D;

    private void OnEnable()
    {
        // OnDisable reverses this swap, so the custom module is active only while the panel is
        // hidden.
        customInputModule.enabled = false;
        defaultInputModule.enabled = true;

        uploadingMessageLabel.gameObject.SetActive(true);
        failureUploadMessageLabel.gameObject.SetActive(false);

        reportBugScreen.gameObject.SetActive(true);
        uploadingScreen.gameObject.SetActive(false);
        successUploadingScreen.gameObject.SetActive(false);
        errorMessage.gameObject.SetActive(false);
        bugReportVisualContainer.gameObject.SetActive(true);

        titleInputField.text = String.Empty;
        descriptionInputField.text = String.Empty;
        toggleAttachScreenshot.isOn = true;
        isSending = false;

        // Paired with the unsubscribe in OnDisable; without it, each reopen would add another
        // handler and BugReportComplete would run more than once per report.
        trelloController.BugReportComplete += BugReportComplete;
    }

    void OnDisable()
    {
        defaultInputModule.enabled = false;
        customInputModule.enabled = true;

        trelloController.BugReportComplete -= BugReportComplete;
    }

    public void FormSubmit()
    {
        errorMessage.gameObject.SetActive(false);

        // Trimming makes whitespace-only input count as empty; the title is checked first, so only
        // one error shows at a time.
        string titleString = titleInputField.text.Trim();
        string descriptionString = descriptionInputField.text.Trim();
        bool attachScreenshot = toggleAttachScreenshot.isOn;
        if (titleString.Length == 0)
        {
            errorMessage.text = "Error: Missing Title";
            errorMessage.gameObject.SetActive(true);
        }
        else if (descriptionString.Length == 0)
        {
            errorMessage.text = "Error: Missing Description";
            errorMessage.gameObject.SetActive(true);
        }
        else
        {
            SendData(titleString, descriptionString, attachScreenshot);
        }
    }

    private void SendData(String titleText, String descriptionText, bool attachScreenshot)
    {
        // A second submit during an upload is dropped silently rather than queued.
        if (!isSending)
        {
            isSending = true;
            uploadingMessageLabel.text = "Uploading...";
            // A failure shown for an earlier try swapped the labels, so they are swapped back.
            uploadingMessageLabel.gameObject.SetActive(true);
            failureUploadMessageLabel.gameObject.SetActive(false);
            ShowSendingScreen();
            if (attachScreenshot)
            {
                //create and save screenshot
                StartCoroutine(CreateScreenshotAndSubmit(titleText, descriptionText));
            }
            else
            {
                ReportBug(titleText, descriptionText, String.Empty);
            }
        }
    }

    private IEnumerator CreateScreenshotAndSubmit(String titleText, String descriptionText) 
    {
        // The same fixed path is reused each time, so deleting first keeps an image from an
        // earlier report from sitting at that path.
        String screenshotPath = GetScreenshotCompressed();
        if (System.IO.File.Exists(screenshotPath))
        {
            System.IO.File.Delete(screenshotPath);
        }
        // The panel is hidden so the capture shows the game rather than the form.
        bugReportVisualContainer.gameObject.SetActive(false); //hide us for screenshot

        // Yielding on the nested coroutine makes ReportBug run only after encoding finishes.
        yield return StartCoroutine(ScreenshotEncode());
        bugReportVisualContainer.gameObject.SetActive(true);

        ReportBug(titleText, descriptionText, screenshotPath);
    }

    private IEnumerator ScreenshotEncode()
    {
        // wait for graphics to render
        yield return new WaitForEndOfFrame();
        // Runs after WaitForEndOfFrame, so ReadPixels copies the fully rendered frame; the texture
        // is screen-sized RGB24 with no mipmaps.
        encodingTexture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        encodingTexture2D.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        // Passing false for the second argument keeps the texture readable for the encoder.
        encodingTexture2D.Apply(false, false);
        String fullPath = GetScreenshotCompressed();
        JPGEncoder encoder = new JPGEncoder(encodingTexture2D, 85, fullPath, true);
        // The encoder is polled once per frame through isDone.
        while (!encoder.isDone) { yield return null; }
        Destroy(encodingTexture2D);
    }

    private void ReportBug(String titleText, String descriptionText, String screenshotFilePath)
    {
        // Key and token are set on the controller before every report.
        trelloController.ManuallySetTrelloKeyAndToken(PLAYER_TRELLO_KEY, PLAYER_TRELLO_TOKEN);

        // The save file path for the current story goes along with the card.
        String currentFilePath = SaveLoad.GetCurrentFilePathBasedOnStory(StoryManager.GetStoryTypeFromVariableSystem());
        String bugReportListName = DEFAULT_BUG_REPORT_LIST_NAME;
        String cardName = String.Empty;
        // The card name is the situation prefix plus the title, e.g. situation "S1" and title
        // "Crash" give "S1 - Crash", or "NoSituation - Crash" when no situation is active.
        cardName += BuildSituationNameCardNameStart();
        cardName += titleText;
        String desc = descriptionText;
        // The dialogue context follows a blank line; if that context is empty, the description
        // simply ends with two newlines.
        desc = desc + "\n\n" + BuildDescriptionDialogueExtra();

        trelloController.ReportBug(bugReportListName, cardName, desc, currentFilePath, screenshotFilePath, TRELLO_GUEST_BOARD_ID);
    }

    private static String GetScreenshotCompressed() 
    {
        return Application.persistentDataPath + "/BugReportingScreenshot.jpg";
    }

    private void ShowSendingScreen()
    {
        reportBugScreen.gameObject.SetActive(false);
        uploadingScreen.gameObject.SetActive(true);
    }

    private void HideSendingScreen()
    {
        reportBugScreen.gameObject.SetActive(true);
        uploadingScreen.gameObject.SetActive(false);
    }

    public void InputFieldChange()
    {
        errorMessage.gameObject.SetActive(false);
    }

    private void BugReportComplete()
    {
        Debug.Log("Bug Report Complete");
        String errorMessageStr = trelloController.LastErrorMessage;
        // An empty LastErrorMessage means success. The success screen stays up until the panel is
        // closed, and clearing isSending lets Close work again.
        if (errorMessageStr == String.Empty) //SUCCESS
        {
            isSending = false;
            uploadingScreen.gameObject.SetActive(false);
            successUploadingScreen.gameObject.SetActive(true);
            Debug.Log("Success submit");
        }
        else
        {
            Debug.Log("Failure submitting");
            StartCoroutine(ShowUploadFailureAndWait(errorMessageStr));
        }
    }
	private IEnumerator ShowUploadFailureAndWait(String errorMessageStr)
    {
        uploadingMessageLabel.gameObject.SetActive(false);
        failureUploadMessageLabel.gameObject.SetActive(true);
        // The failure label stays up for 2 seconds before returning to the form. isSending is
        // reset last, so Escape and Close stay blocked during the wait.
        // The panel keeps the game paused (time scale 0), so the wait counts real time.
        float failureShownTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - failureShownTime < 2.0f)
        {
            yield return null;
        }
        HideSendingScreen();
        // The fields were never cleared, so the player can retry with the same text after reading
        // the error.
        errorMessage.text = errorMessageStr;
        errorMessage.gameObject.SetActive(true);
        isSending = false;
    }

    private String BuildSituationNameCardNameStart() 
    {
        String situ = String.Empty;

        if (SituationController.currBaseSituation == null) 
        {
            situ = "NoSituation";
        }
        else 
        {
            situ = SituationController.currBaseSituation.ID;
        }

        return situ + " - ";
    }

    private String BuildDescriptionDialogueExtra() 
    {
        ConversationObject convoObj = null;
        // Each level may be null; with no controller or no active conversation, the extra text
        // comes out empty.
        if (GlobalStorage.Instance.ConversationController != null)
        {
            convoObj = GlobalStorage.Instance.ConversationController.ActiveConvoObj;
        }
        String dialogueContent = String.Empty;
        String dialogNode = String.Empty;
        String dialogTab = String.Empty;

        if (convoObj != null)
        {
            // For example, group "Intro" and title "Meet" give "Intro - Meet"; with no active
            // entry the line ends with an empty "Node #".
            dialogTab = convoObj.ConversationGroupName + " - " + convoObj.Title;
            DialogEntryObject activeDialog = GlobalStorage.Instance.ConversationController.ActiveDialogEntryObj;
            if (activeDialog != null)
            {
                dialogueContent = activeDialog.DialogueText;
                dialogNode = activeDialog.ID.ToString();
            }
        }
        else 
        {
            dialogTab = String.Empty;
        }

        String desc = String.Empty;

        //now add bug report extra info
        if (dialogTab != String.Empty)
            desc += "Dialog:" + dialogTab + ", Node #" + dialogNode;
        // The spoken line is added on its own line after the node header.
        if (dialogueContent != String.Empty)
            desc += "\n" + dialogueContent;

        return desc;
    }

    public void Open()
    {
        // Activating first runs OnEnable, which resets the form before the game is paused.
        gameObject.SetActive(true);
        // Pause Game
        GameLogic gamelogic = FindObjectOfType<GameLogic>();
        if (gamelogic != null) {
            // Pausing is skipped when no GameLogic exists in the scene.
            gamelogic.TogglePauseGame(true, false);
        }
        Utilities.LockAndHideCursor(false, true);
    }

    public void Close()
    {
        if (!isSending)
        {
            // Deactivating fires OnDisable, which restores the custom input module and drops the
            // event handler.
            gameObject.SetActive(false);

            // Resume Game
            GameLogic gamelogic = FindObjectOfType<GameLogic>();
            if (gamelogic != null) {
                gamelogic.TogglePauseGame(false, false);
            }

            // Settings are reloaded only when they already exist, then the cursor state is
            // reapplied from the fullscreen flag.
            if (SettingsManager.Settings != null) {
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

    public void Update() {
        // Close also checks isSending, so this test only avoids logging an error while an upload
        // is running.
        if (Input.GetKeyDown(KeyCode.Escape) && !isSending)
        {
            Close();
        }
    }

}
