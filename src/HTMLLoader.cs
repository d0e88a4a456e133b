using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one HTTP request at a time through WWW (GET, or POST with a form) and raises LoadComplete
/// once it finishes, failed or not. IsError and Response hold the last finished request.
/// </summary>
public class HTMLLoader : MonoBehaviour
{
	public delegate void EventHandler();
	public event EventHandler LoadComplete;

	private bool isError;
	private string response = string.Empty;

	public bool IsError
	{
		get { return isError; }
	}

	public string Response
	{
		get { return response; }
	}

	public void Load(string url)
	{
		StartCoroutine(LoadRoutine(new WWW(url)));
	}

	public void Load(string url, WWWForm form)
	{
		StartCoroutine(LoadRoutine(new WWW(url, form)));
	}

	private IEnumerator LoadRoutine(WWW www)
	{
		yield return www;
		// Set from this request alone; a handler may start the next Load.
		isError = !string.IsNullOrEmpty(www.error);
		response = www.text;
		if (LoadComplete != null)
		{
			LoadComplete();
		}
	}
}
