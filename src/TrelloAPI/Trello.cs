/*
 * Builds Trello REST API request URLs and Unity WWWForm bodies, and parses Trello JSON responses
 * with MiniJSON. Each URL builder joins TRELLO_API_URL, a resource path and usually the key/token
 * query from BuildKeyTokenAppendString, inserting all values verbatim with no URL escaping. The
 * parsers deserialize response text into dictionaries and lists and return an empty string when
 * nothing matches. Results chain between methods: a list id found by
 * ParseGetListIDByNameFromAllLists feeds BuildFormCreateCard, and a card id taken from a card URL
 * feeds the attachment URL builders.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace TrelloAPI
{
    public class Trello
    {
        const string TRELLO_DEVELOPER_KEY_URL = "https://trello.com/1/appKey/generate";

        /// <summary>
        /// Can be passed as the expiration argument of BuildReadWriteTokenGetURL in place of its
        /// "1day" default.
        /// </summary>
        public const string TOKEN_EXPIRY_LENGTH = "never";

        const string TRELLO_API_URL = "https://api.trello.com/1/";
        /// <summary>
        /// Returns the top-level "id" of a JSON object response. It returns empty if the text is
        /// not a JSON object or has no "id", and null if "id" holds a non-string value.
        /// </summary>
        public static string ParseIDFromInfo( string response)
        {
            string id = string.Empty;
            object temp;
            Dictionary<string, object> dicResponse = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
            if (dicResponse != null && dicResponse.TryGetValue("id",out temp))
            {
                id = temp as string;
            }
            return id;
        }

        /// <summary>
        /// Works the same way as ParseIDFromInfo but reads "dateExpires". A JSON null there
        /// deserializes to null and is returned as null, not as empty.
        /// </summary>
        public static string ParseTokenDateExpiresFromInfo(string response)
        {
            string timeToExpire = string.Empty;
            object temp;
            Dictionary<string, object> dicResponse = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
            if (dicResponse != null && dicResponse.TryGetValue("dateExpires", out temp))
            {
                timeToExpire = temp as string;
            }
            return timeToExpire;
        }

        /// <summary>
        /// Expects an object with a "lists" array whose entries all carry "name", "closed" and
        /// "id". A missing key throws rather than returning empty.
        /// </summary>
        public static string ParseGetListIDByNameFromAllLists(string response, string listName)
        {
            Dictionary<string, object> jsonNode = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
            List<object> lists = jsonNode["lists"] as List<object>;
            Dictionary<string, object> itemDict;
            string listID = string.Empty;
            // The loop never breaks, so a later open list with the same name overwrites an earlier
            // one. A closed match only logs an error and keeps any id already found. For example,
            // an open "Bugs" with id A followed by a closed "Bugs" returns A and logs once.
            foreach (object item in lists)
            {
                itemDict = item as Dictionary<string, object>;
                if (itemDict["name"] as string == listName)
                {
                    if (!(bool)itemDict["closed"])
                        listID = itemDict["id"] as string;
                    else
                        Debug.LogError("DesiredList:" + listName + " is closed will not be marked as found");
                }
            }
            return listID;
        }


        /// <summary>
        /// Keeps board order and skips closed lists. Names are cast directly, so a non-string name
        /// throws.
        /// </summary>
        public static string[] ParseGetAllListNamesFromLists(string response)
        {
            Dictionary<string, object> jsonNode = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
            List<object> lists = jsonNode["lists"] as List<object>;
            Dictionary<string, object> itemDict;
            List<string> listNames = new List<string>();
            foreach (object item in lists)
            {
                itemDict = item as Dictionary<string, object>;
                if (!(bool)itemDict["closed"])
                    listNames.Add((string)itemDict["name"]);
            }
            return listNames.ToArray();
        }

        /// <summary>
        /// The response here is a top-level JSON array, not an object, which matches the
        /// attachments endpoint built by BuildGetAttachmentsURLAndNameURL.
        /// </summary>
        public static string ParseGetAttachmentURLByName(string response, string attachmentName)
        {
            string attachmentURL = string.Empty;

            List<object> attachmentArray = MiniJSON.Json.Deserialize(response) as List<object>;
            Dictionary<string, object> itemDict = new Dictionary<string, object>();
            string nameOfAttachment;
            foreach (object item in attachmentArray)
            {
                itemDict = item as Dictionary<string, object>;
                nameOfAttachment = (string)itemDict["name"];
                // The first attachment whose name matches exactly wins because of the break. Each
                // non-matching entry is logged before the loop moves on.
                if (nameOfAttachment == attachmentName)
                {
                    attachmentURL = (string)itemDict["url"];
                    break;
                }
                else
                {
                    Debug.Log(itemDict);
                }
            }
            return attachmentURL;
        }




        public static string GetCardIDFromCardURL(string url)
        {
            string cardID = string.Empty;
            //https://trello.com/c/[cardID]/[cardName]
            string formatToLookFor = "https://trello.com/c/";
            if (url.StartsWith(formatToLookFor))
            {
                string nameAndID = url.Substring(formatToLookFor.Length);
                int indexOfSplit = nameAndID.IndexOf('/');
                // A URL that ends right after the id, such as ".../c/abc123", has no slash, so it
                // logs an error and returns empty instead of the id.
                if (indexOfSplit >= 0)
                {
                    nameAndID = nameAndID.Substring(0, indexOfSplit);
                    //Hash Is First;
                    cardID = nameAndID;
                }
                else
                {
                    Debug.LogError("Incorrectly formatted card url, card id could not be found:" + url);
                }
            }
            else
            {
                Debug.LogError("Incorrectly formatted card url, card id could not be found:" + url);
            }
            
            return cardID;
        }

        //https://api.trello.com/1/authorize?key=[yourKey]&name=AnAppWeb&expiration=1day&response_type=token&scope=read,write
        public static string BuildReadWriteTokenGetURL(string applicationName,string key,string expiration = "1day")
        {
            // Values are concatenated unescaped, so spaces or '&' in applicationName reach the
            // query string unchanged.
            return  TRELLO_API_URL + "authorize?key=" + key + "&name=" + applicationName + "&expiration=" + expiration + "&response_type=token&scope=read,write";
        }

        public static string BuildGetMemberInfoURL( string key, string token)
        {
            return TRELLO_API_URL + "members/me?" + BuildKeyTokenAppendString(key, token);
        }

        //https://api.trello.com/1/board/[boardID]?key=[yourKey]&token=[yourToken]&lists=open
        public static string BuildGetAllOpenListInBoard(string boardID, string key, string token)
        {
            // The lists=open parameter asks Trello to embed the board's open lists under "lists",
            // which is the key both list parsers read.
            return TRELLO_API_URL + "board/" + boardID + "?" + BuildKeyTokenAppendString(key, token) + "&lists=open";
        }

        //https://api.trello.com/1/cards/?key=[yourKey]&token=[yourToken]
        public static string BuildCreateCardURL( string key, string token)
        {
            return TRELLO_API_URL + "cards/?" + BuildKeyTokenAppendString(key, token);
        }

        public static WWWForm BuildFormCreateCard(string listID, string cardName, string cardDescription)
        {
            WWWForm form = new WWWForm();
            form.AddField("name", cardName);
            form.AddField("desc", cardDescription);
            // The "due" and "urlSource" fields are sent as empty strings rather than being left
            // out.
            form.AddField("due", string.Empty);
            form.AddField("idList", listID);
            form.AddField("urlSource", string.Empty);
            return form;
        }

        //https://api.trello.com/1/cards/[cardID]/attachments?key=[yourKey]&token=[yourToken]
        public static string BuildPostAttachmentURL(string cardID, string key, string token)
        {
            return TRELLO_API_URL + "cards/" + cardID + "/attachments?" + BuildKeyTokenAppendString(key, token);
        }

        public static WWWForm BuildFormPostAttachment(string filePath,string fileName, string mimeType)
        {
            WWWForm form = new WWWForm();
            form.AddField("mimeType", mimeType);

            // If the file does not exist, the form carries only mimeType and no file part.
            if (System.IO.File.Exists(filePath))
            {
                System.IO.FileStream fileStream = new System.IO.FileStream(filePath,
                            System.IO.FileMode.Open, System.IO.FileAccess.Read,
                            System.IO.FileShare.Read);

                System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(fileStream);

                // Reads the whole file into memory in one call. The (int) cast limits the length
                // to the int range.
                form.AddBinaryData("file", binaryReader.ReadBytes((int)binaryReader.BaseStream.Length), fileName);
                fileStream.Close();
            }
            return form;
        }

        //https://api.trello.com/1/cards/[cardIDOrShortlink]/attachments/[idAttachment]?key=[yourKey][token=[yourToken]]
        public static string BuildGetAttachmentURL(string cardIDOrShortlink, string attachmentID, string key, string token)
        {
            return TRELLO_API_URL + "cards/" + cardIDOrShortlink + "/attachments/" + attachmentID + "?" + BuildKeyTokenAppendString(key, token);
        }

        //https://api.trello.com/1/cards/[cardIDOrShortlink]/attachments?fields=name,url&key=[yourKey]&token=[yourToken]
        public static string BuildGetAttachmentsURLAndNameURL(string cardIDOrShortlink, string key, string token)
        {
            // The fields=name,url parameter trims each attachment to the keys that
            // ParseGetAttachmentURLByName reads.
            return TRELLO_API_URL + "cards/" + cardIDOrShortlink + "/attachments?fields=name,url&" + BuildKeyTokenAppendString(key, token);
        }


        //https://api.trello.com/1/tokens/[yourToken]?key=[yourKey]
        public static string BuildTokenInfoURL(string key, string token)
        {
            // The token goes into the path, so only the key is appended as a query parameter here.
            return TRELLO_API_URL + "tokens/" + token + "?key=" + key;
        }

        //Util Functions 


        private static string BuildKeyTokenAppendString(string key, string token)
        {
            return "key=" + key + "&token=" + token;
        }

    }


}
