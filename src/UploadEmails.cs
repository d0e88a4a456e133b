/*
 * Collects an email address from a tk2d text field and posts it as a form to a web endpoint. Once
 * the level has run for three seconds, pressing a letter key focuses the field and shows a
 * reminder. Pressing Enter while the field is focused calls Submit, which hides the input, shows a
 * confirmation and starts the PostScore coroutine.
 */
using UnityEngine;
using System.Collections;

public class UploadEmails : MonoBehaviour
{

    public tk2dUITextInput textInput;
    public GameObject reminderBubble;
    public GameObject allInputFields;
    public GameObject confirmationText;
    private string PostScoreUrlAppend = "postScore.php?";
    public string myname = string.Empty;
    public string email = "Email";

    // remember to use StartCoroutine when calling this function!
    IEnumerator PostScore(string email)
    {
        string _email = email;
        WWWForm form = new WWWForm();

        form.AddField("name", string.Empty);
        form.AddField("email", _email);

        WWW www = new WWW("http://203.0.113.10/dyscourseEmails/" + PostScoreUrlAppend, form);
        Debug.Log(www.url);
        // Suspends the coroutine until the request finishes; any response body other than "done"
        // counts as a failure.
        yield return www;
        // this will only print if there is an error
        if (www.text != "done")
        {
            print("There was an error posting the high score: " + www.error);
        }
    }

    public void Submit(string emailText)
    {
        reminderBubble.SetActive(false);
        textInput.SetFocus(false);
        allInputFields.SetActive(false);
        confirmationText.SetActive(true);

        StartCoroutine(PostScore(emailText));
    }

    void OnGUI()
    {
        if (Time.timeSinceLevelLoad > 3)
        {
            // Key names are lowercased and must be a single character, which among KeyCode names
            // means the letter keys; for example "a" passes, while "alpha1" or "none" do not.
            string keyCode = Event.current.keyCode.ToString().ToLower();

            if (keyCode.Length == 1)
            {
                if (char.IsLetterOrDigit(keyCode[0]))
                {
                    textInput.SetFocus(true);
                    reminderBubble.SetActive(true);
                }
            }
        }
    }

    void LateUpdate()
    {
        if (textInput.IsFocus)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                Submit(textInput.Text);
            }
        }
    }
}
