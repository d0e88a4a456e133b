/*
 * Files bug reports as Trello cards, and reads list names and save-state attachments, through one
 * shared htmlLoader. Each operation is a chain of asynchronous steps: a method subscribes a
 * handler to htmlLoader.LoadComplete and starts a load; the handler unsubscribes itself, checks
 * IsError and Response, and starts the next step. Values pass between steps in the temp fields,
 * and isBugReportInProgress stops a second list or report chain from starting on the same loader.
 * Report chains end by raising BugReportComplete and list loads by raising ListNameLoadComplete,
 * with LastErrorMessage left empty on success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using TrelloAPI;

public class TrelloController : MonoBehaviour
{
	public const string DEBUG_TRELLO_KEY_PLAYER_PREF_KEY = "DebugTrelloKey";
	public const string DEBUG_TRELLO_TOKEN_PLAYER_PREF_KEY = "DebugTrelloToken";
	public const string DEBUG_TRELLO_TOKEN_EXPIRY_DATE_PREF_KEY = "DebugTrelloTokenExpiryDate";
	public const string DEBUG_TRELLO_GUEST_NAME_PREF_KEY = "DebugTrelloGuestName";
	public const string TRELLO_APPLICATION_NAME = "Example Studio";
	
	private const string BOARD_ID = "YOUR_BOARD_ID";
	
	public HTMLLoader htmlLoader;

	public string TrelloKey{ get { return trelloKey; } }
	public bool IsBugReportInProgress{ get { return isBugReportInProgress; } }
	public string[] ListNames{ get { return listNames; } }
	public string LastErrorMessage{ get { return lastErrorMessage; } }

	/// <summary>
	/// Guard shared by GetListOfListNames and ReportBug. It is set when a chain starts and cleared
	/// only in ListOfListNamesComplete, BlockingError or SuccessfullyComplete.
	/// </summary>
	[NonSerialized]
	private bool isBugReportInProgress = false;
	/// <summary>
	/// Stays null until the first successful list load, and keeps its previous value after a failed
	/// one.
	/// </summary>
	private string[] listNames;
	private string trelloKey = string.Empty;
	private string trelloToken = string.Empty;
	/// <summary>
	/// An empty value, as PlayerPrefs gives for a missing key, makes IsTokenExpiryDateValid return
	/// false. The null set by ManuallySetTrelloKeyAndToken counts as never expiring.
	/// </summary>
	private string trelloTokenExpiryStr = string.Empty;

	/// <summary>
	/// These carry ReportBug's arguments and the created card ID across the asynchronous handlers,
	/// and each new report overwrites them.
	/// </summary>
	private string tempCardName = string.Empty;
	private string tempCardDescription = string.Empty;
	private string tempSaveStateAttachmentFilePath = string.Empty;
	private string tempScreenshotAttachmentFilePath = string.Empty;
	private string tempPostListName = string.Empty;
	private string tempSaveStateFileName = string.Empty;
	private string tempCardID = string.Empty;
	private string lastErrorMessage = string.Empty;

	public delegate void EventHandler();
	public event EventHandler BugReportComplete;
	public event EventHandler ListNameLoadComplete;

	private void Start()
	{
	}

	public void SetupTrelloKeyAndToken()
	{
		trelloKey = PlayerPrefs.GetString(DEBUG_TRELLO_KEY_PLAYER_PREF_KEY);
		trelloToken = PlayerPrefs.GetString(DEBUG_TRELLO_TOKEN_PLAYER_PREF_KEY);
		trelloTokenExpiryStr = PlayerPrefs.GetString(DEBUG_TRELLO_TOKEN_EXPIRY_DATE_PREF_KEY);
	}
	
	public void ManuallySetTrelloKeyAndToken(string key, string token)
	{
		trelloKey = key;
		trelloToken = token;
		
		trelloTokenExpiryStr = null;
	}
	
	/// <summary>
	/// If either value is empty, the key, token and expiry are all reloaded from PlayerPrefs, which
	/// also overwrites a manually set value that was not empty.
	/// </summary>
	public bool CheckKeyAndTokenSetup()
	{
		bool isKeyAndTokenSetup = trelloKey != string.Empty && trelloToken != string.Empty;
		if(!isKeyAndTokenSetup){
			SetupTrelloKeyAndToken(); //check if it needs to be setup first
			isKeyAndTokenSetup = trelloKey != string.Empty && trelloToken != string.Empty;
		}
		return isKeyAndTokenSetup;
	}

	//__________________________________________________________________________________________________________GetListOfListNames and Response
	public void GetListOfListNames()
	{
		// Every outcome raises ListNameLoadComplete, so a waiting caller is always released and
		// tells the outcomes apart by LastErrorMessage. The rejection branches leave the
		// in-progress flag as it is.
		if(!isBugReportInProgress){
			if(CheckKeyAndTokenSetup()){
				isBugReportInProgress = true;
				htmlLoader.LoadComplete += ListOfListNamesComplete;
				htmlLoader.Load(Trello.BuildGetAllOpenListInBoard(BOARD_ID, trelloKey, trelloToken));
			}
			else{
				lastErrorMessage = "Key and Token need to be setup first using wizard";
				Debug.LogError(lastErrorMessage);
				if(ListNameLoadComplete != null)
					ListNameLoadComplete();
			}
		}
		else{
			lastErrorMessage = "Bug Report In Progress";
			Debug.LogError(lastErrorMessage);
			if(ListNameLoadComplete != null)
				ListNameLoadComplete();
		}
	}
	
	private void ListOfListNamesComplete()
	{
		// Unsubscribing first keeps the next load on the shared loader from calling this handler
		// again.
		htmlLoader.LoadComplete -= ListOfListNamesComplete;
		if(!htmlLoader.IsError){
			listNames = Trello.ParseGetAllListNamesFromLists(htmlLoader.Response);
			lastErrorMessage = string.Empty;
		}
		else{
			lastErrorMessage = "Error performing api, please check to make sure your key and token are correct and valid";
			Debug.LogError(lastErrorMessage);
		}
		// The flag is cleared on success and on error alike, so another chain can start.
		isBugReportInProgress = false;
		if(ListNameLoadComplete != null)
			ListNameLoadComplete();
	}

	//________________________________________________________________________ReportBug and Response
	//saveState -> attach as attachment

	/// <summary>
	/// Reports the bug to Trello.
	/// </summary>
	/// <param name="postListName">Post list name as in what To Do, Doing, Finished list.</param>
	/// <param name="cardName">Card name.</param>
	/// <param name="cardDescription">Card description</param>
	/// <param name="saveStateAttachmentFilePath">Save state file path to attach.</param>
	/// <param name="screenshotAttachmentFilePath">Screenshot file path to attach.</param>
	/// <param name="overrideBoardID">Override board ID. Usually fine to leave alone and let it post to the default board.</param>
	public void ReportBug(string postListName, 
	                      string cardName, 
	                      string cardDescription, 
	                      string saveStateAttachmentFilePath, 
	                      string screenshotAttachmentFilePath,
	                      string overrideBoardID = ""
	                      )
	{
		// A report made while another is running is only logged: no event is raised and
		// LastErrorMessage is unchanged.
		if(!isBugReportInProgress){
			if(CheckKeyAndTokenSetup()){ //check if it needs to be setup first
				// The flag is set only after every check passes; each rejection goes through
				// BlockingError, which raises BugReportComplete.
				if(cardName != string.Empty){
					isBugReportInProgress = true;
			
					tempCardName = cardName;
					tempCardDescription = cardDescription;
					tempSaveStateAttachmentFilePath = saveStateAttachmentFilePath;
					tempScreenshotAttachmentFilePath = screenshotAttachmentFilePath;
					tempPostListName = postListName;
				
					// The override changes only the list lookup; the card is then created in
					// whichever list ID that lookup returns.
					string boardID = BOARD_ID;
					if(overrideBoardID != string.Empty)
						boardID = overrideBoardID;

					htmlLoader.LoadComplete += GetAllOpenListsCompleteNextCreateCard;
					htmlLoader.Load(Trello.BuildGetAllOpenListInBoard(boardID, trelloKey, trelloToken));
				}
				else{
					BlockingError("Card Name is needed to file a bug report");
				}
			}
			else{
				BlockingError("Trello Key and Token need to be setup first using wizard");
			}
		}
		else{
			Debug.LogError("Can not submit bug report in progress");
		}
	}
	
	private void GetAllOpenListsCompleteNextCreateCard()
	{
		htmlLoader.LoadComplete -= GetAllOpenListsCompleteNextCreateCard;
		if(!htmlLoader.IsError){
			// An empty ID means no open list on the board has the name tempPostListName.
			string listID = Trello.ParseGetListIDByNameFromAllLists(htmlLoader.Response, tempPostListName);
			if(listID != string.Empty)
				CreateCard(listID, tempCardName, tempCardDescription);
			else
				BlockingError("Could not find open list by the name:" + tempPostListName);
		}
		else{
			BlockingError("Error performing trello api, please check to make sure your key and token are correct and valid");
		}
	}

	//___________________________________________________________________________________________CreateCard and Response
	private void CreateCard(string listID, string cardName, string cardDescription)
	{
		htmlLoader.LoadComplete += CreateCardComplete;
		string URL = Trello.BuildCreateCardURL(trelloKey, trelloToken);
		WWWForm form = Trello.BuildFormCreateCard(listID, cardName, cardDescription);
		htmlLoader.Load(URL, form);
	}
	
	/// <summary>
	/// Records the new card ID in tempCardID for AttachScreenshot, then picks the next step: save
	/// state first, then the screenshot, otherwise finish.
	/// </summary>
	private void CreateCardComplete()
	{
		htmlLoader.LoadComplete -= CreateCardComplete;
		if(!htmlLoader.IsError){
			string cardID = Trello.ParseIDFromInfo(htmlLoader.Response);
			tempCardID = cardID;
			if(cardID != string.Empty){
				Debug.Log("Create Card (" + cardID + ") Complete:" + htmlLoader.Response);
				if(tempSaveStateAttachmentFilePath != string.Empty){
					htmlLoader.LoadComplete += SaveStateAttachmentComplete;
					string fileName = "DyscourseSave.xml";
					string mimeType = "application/xml";
					// Only the suffix is checked, for example "state.xml" gives the xml name and
					// type, while "state.dat" gives the .save name with application/octet-stream.
					if(!tempSaveStateAttachmentFilePath.EndsWith("xml")){
						fileName = "DyscourseSave.save";
						mimeType = "application/octet-stream";
					}
					AddAttachmentToCard(cardID, tempSaveStateAttachmentFilePath, fileName, mimeType);
				}
				else if(tempScreenshotAttachmentFilePath != string.Empty)
					AttachScreenshot();
				else
					SuccessfullyComplete();
			}
			else{
				BlockingError("Error creating card, did not submit successfully");
			}
		}
		else{
			BlockingError("Error creating card, did not submit successfully");
		}
	}

	/// <summary>
	/// Adds its own AddAttachmentComplete handler, so one completion runs two handlers: this
	/// logging one, and the step handler subscribed by the caller that continues the chain.
	/// </summary>
	public void AddAttachmentToCard(string cardID, string attachmentFilePath, string fileName, string mimeType)
	{
		Debug.Log("Adding Attachment:" + cardID + ", " + attachmentFilePath);
		htmlLoader.LoadComplete += AddAttachmentComplete;
		string URL = Trello.BuildPostAttachmentURL(cardID, trelloKey, trelloToken);
		WWWForm form = Trello.BuildFormPostAttachment(attachmentFilePath, fileName, mimeType);
		htmlLoader.Load(URL, form);
	}

	/// <summary>
	/// Attachment failures are only logged and never stop the chain. The temporary unencrypted save
	/// is deleted after every attachment, the screenshot included.
	/// </summary>
	private void AddAttachmentComplete()
	{
		htmlLoader.LoadComplete -= AddAttachmentComplete;
		if(!htmlLoader.IsError){
			string cardID = Trello.ParseIDFromInfo(htmlLoader.Response);
			if(cardID != string.Empty){
				Debug.Log("File successfully added as attachment");
			}
			else{
				Debug.LogError("Error in adding attachment to card");
			}
		}
		else{
			Debug.LogError("Error in adding attachment to card");
		}
		
		SaveLoad.DeleteExistingTempUnencryptedSave();
	}

	private void SaveStateAttachmentComplete()
	{
		htmlLoader.LoadComplete -= SaveStateAttachmentComplete;
		// No IsError check is made here, so the chain moves on even if the save-state upload
		// failed.
		if(tempScreenshotAttachmentFilePath != string.Empty)
			StartCoroutine(WaitFrameAndAttachScreenshot());
		else
			SuccessfullyComplete();
	}

	/// <summary>
	/// Waits one frame, so the screenshot load starts after the current LoadComplete dispatch has
	/// returned instead of inside it.
	/// </summary>
	private IEnumerator WaitFrameAndAttachScreenshot()
	{
		yield return null;
		AttachScreenshot();
	}

	private void AttachScreenshot()
	{
		htmlLoader.LoadComplete += ScreenshotAttachmentComplete;
		
		// The extension is whatever follows the last dot: "shot.jpg" gives "jpg". With no dot,
		// LastIndexOf returns -1, so the whole path is used and falls to the png default, as "JPG"
		// does.
		string ext = tempScreenshotAttachmentFilePath.Substring(tempScreenshotAttachmentFilePath.LastIndexOf(".")+1);
		Debug.Log("Extension:" + ext);
		string mimeType = string.Empty;
		string fileName = "Screenshot.";
		if(ext == "png"){
			mimeType = "image/png";
			fileName += "png";
		}
		else if(ext == "jpg"){
			mimeType = "image/jpg";
			fileName += "jpg";
		}
		else{
			Debug.LogError("Unknown Mimetype:" + ext);
			mimeType = "image/png";
			fileName += "png";
		}

		AddAttachmentToCard(tempCardID, tempScreenshotAttachmentFilePath, fileName, mimeType);
	}

	private void ScreenshotAttachmentComplete()
	{
		htmlLoader.LoadComplete -= ScreenshotAttachmentComplete;
		SuccessfullyComplete();
	}


	//__________________________________________________________________________________________________________GetSaveStateFromCardURL and Response
	public void GetSaveStateFromCardURL(string cardURL, string saveStateFileName)
	{
		// This chain is not guarded by isBugReportInProgress, raises no event, and uses the
		// current key and token without calling CheckKeyAndTokenSetup. Its outcome is only logged.
		string shortLink = Trello.GetCardIDFromCardURL(cardURL);
		if(shortLink != string.Empty){
			tempSaveStateFileName = saveStateFileName;
			htmlLoader.LoadComplete += LoadAttachmentsNameAndURLComplete;
			string URL = Trello.BuildGetAttachmentsURLAndNameURL(shortLink, trelloKey, trelloToken);
			htmlLoader.Load(URL);
		}
		else{
			Debug.LogError("Card shortlink not found from url");
		}
	}
	
	private void LoadAttachmentsNameAndURLComplete()
	{
		htmlLoader.LoadComplete -= LoadAttachmentsNameAndURLComplete;
		if(!htmlLoader.IsError){
			// Finds the attachment whose name matches tempSaveStateFileName; an empty URL means
			// there is no match.
			string attachmentURL = Trello.ParseGetAttachmentURLByName(htmlLoader.Response, tempSaveStateFileName);
			Debug.Log("AttachmentURL:" + attachmentURL);
			if(attachmentURL != string.Empty){
				htmlLoader.LoadComplete += LoadAttachmentComplete;
				htmlLoader.Load(attachmentURL);
			}
			else{
				Debug.LogError("No attachment by the name (" + tempSaveStateFileName + ") could be found on card");
			}
		}
		else{
			Debug.LogError("Loading Attachments Info Error");
		}
	}
	
	private void LoadAttachmentComplete()
	{
		htmlLoader.LoadComplete -= LoadAttachmentComplete;
		if(!htmlLoader.IsError){
			// The downloaded content is only logged, not stored.
			string saveStateContent = htmlLoader.Response;
			if(saveStateContent != string.Empty){
				Debug.Log(saveStateContent);
			}
			else{
				Debug.LogError("Error parsing save state content");
			}
		}
		else{
			Debug.LogError("Loading Attachment Error");
		}
	}

	//__________________________________________________________________________________________________________Util
	private void BlockingError(string errorMessage)
	{
		lastErrorMessage = errorMessage;
		Debug.LogError(errorMessage);
		isBugReportInProgress = false;
		
		if(BugReportComplete != null)
			BugReportComplete();
	}

	/// <summary>
	/// Ends a report chain as successful by clearing LastErrorMessage and the flag before raising
	/// the event.
	/// </summary>
	private void SuccessfullyComplete()
	{
		lastErrorMessage = string.Empty;
		isBugReportInProgress = false;
		
		if(BugReportComplete != null)
			BugReportComplete();
	}

	/// <summary>
	/// An empty string returns false without parsing. Null or "null" becomes year 3000 and so is
	/// valid. Other text goes through Convert.ToDateTime, which throws FormatException if it cannot
	/// parse it. An expiry equal to the current UTC time still counts as valid.
	/// </summary>
	public bool IsTokenExpiryDateValid()
	{
		bool isValid = false;
		if(trelloTokenExpiryStr != string.Empty){
			DateTime expireTime;
			if(trelloTokenExpiryStr == null || trelloTokenExpiryStr == "null"){ //trello returns these two as a way to say never expires, setting to far far date
				expireTime = new DateTime(3000, 1, 1);
			}
			else{
				expireTime = Convert.ToDateTime(trelloTokenExpiryStr);
			}
			DateTime currTime = DateTime.Now.ToUniversalTime();
			isValid = DateTime.Compare(expireTime, currTime) >= 0;
			if(!isValid)
				Debug.Log("ExpireTime:" + expireTime + ", CurrTime:" + currTime);
		}
		return isValid;
	}
	
	public string BuildReadWriteTokenGetURL()
	{
		// Asks for a token that never expires, for the current key, so the key must be set first.
		return Trello.BuildReadWriteTokenGetURL(TRELLO_APPLICATION_NAME, trelloKey, "never");
	}
}
