/*
 * Gates game start on a downloaded XML settings file. BeginSecurityCheck starts a coroutine that
 * fetches the file and scans its tags for a setting whose attribute matches a fixed code. A match
 * reports Success through SecurityCheckStatus. Otherwise the result is Expired if the download
 * worked, or NoInternet if it failed. Parse exceptions are logged and then reported as Expired.
 */
using UnityEngine;
using System.Collections;

public class StandaloneSecurity : MonoBehaviour {
    public enum SecurityResponseType { Success, Expired, NoInternet };
    public System.Action<SecurityResponseType, StandaloneSecurity> SecurityCheckStatus;

	private const string CAN_START_GAME_ATTR = "canStartGameBeta";
    private const string SERVER_SECURITY_CODE = "betaV1";

    public void BeginSecurityCheck() {
        StartCoroutine(CheckDyscourseDataOnServer());
	}

    private IEnumerator CheckDyscourseDataOnServer()
    {
        bool wasInternetDetected = false;
        // The random query value gives each request a different URL, so a cached copy is not
        // returned.
        WWW www = new WWW("http://files.example/files/serversidedata/DyscourseData.xml?cache=" + Random.value);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            wasInternetDetected = true;
            try
            {
                TinyXmlReader Reader = new TinyXmlReader(www.text);
                while (Reader.Read())
                {
                    if (Reader.tagName == "setting" && Reader.isOpeningTag && Reader.attributeDictionary.ContainsKey(CAN_START_GAME_ATTR)
                        && Reader.attributeDictionary[CAN_START_GAME_ATTR] == SERVER_SECURITY_CODE) {
                        StartGame();
                        // Ends the coroutine here so QuitGame is not also reached after a match.
                        yield break;
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Promo ERROR: " + e.Message);
            }
        }
        else
        {
            Debug.Log("CheckPromoType Error: " + www.error);
        }
        // A download that worked but has no matching tag, or hit a parse error, reaches here with
        // true.
        QuitGame(wasInternetDetected);
    }

    private void StartGame() {
        if (SecurityCheckStatus != null)
        {
            SecurityCheckStatus(SecurityResponseType.Success, this);
        }
    }

    private void QuitGame(bool wasInternetDetected) {
        Debug.Log("Quit Game Now! You are a pirate, bad person, or our security is messed up.");
        if (SecurityCheckStatus == null)
        {
            return;
        }
        if (wasInternetDetected)
        {
            SecurityCheckStatus(SecurityResponseType.Expired, this);
        }
        else
        {
            SecurityCheckStatus(SecurityResponseType.NoInternet, this);
        }
    }
}
