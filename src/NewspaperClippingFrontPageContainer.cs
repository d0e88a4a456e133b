using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The front page of the summary board: headline, dated lead article with the weather, and a slot
/// per survivor (a child named after the survivor ID holding "Name", "Title", "Portrait" and a
/// "Deceased" marker).
/// </summary>
public class NewspaperClippingFrontPageContainer : MonoBehaviour
{
	public enum WeatherTypes { Rain57 }

	[SerializeField]
	private TextMeshPro headlineTextMesh;
	[SerializeField]
	private TextMeshPro dateTextMesh;
	[SerializeField]
	private TextMeshPro bodyTextMesh;
	/// <summary>
	/// One icon per WeatherTypes value, in its order.
	/// </summary>
	[SerializeField]
	private GameObject[] weatherIcons;

	public void SetHeadline(string headline)
	{
		SetText(headlineTextMesh, headline);
	}

	public void SetInfo(DateTime date, string body, WeatherTypes weather)
	{
		SetText(dateTextMesh, date.ToString("dd MMMM, yyyy"));
		SetText(bodyTextMesh, body);
		for (int i = 0; i < weatherIcons.Length; i++)
		{
			weatherIcons[i].SetActive(i == (int)weather);
		}
	}

	public void SetSurvivorDetails(string survivorID, string lastName, bool isAlive, string title, StoryManager.StoryTypes story)
	{
		Transform slot = transform.FindChild(survivorID);
		if (slot == null)
		{
			Debug.LogError("Front page has no slot for survivor:" + survivorID);
			return;
		}
		SetText(slot.FindChild("Name").GetComponent<TextMeshPro>(), survivorID + " " + lastName);
		SetText(slot.FindChild("Title").GetComponent<TextMeshPro>(), title);
		slot.FindChild("Portrait").GetComponent<Image>().sprite = Resources.Load<Sprite>("Data/" + StoryManager.GetStoryAsID(story) + "/NewspaperClippingImages/news_" + survivorID);
		slot.FindChild("Deceased").gameObject.SetActive(!isAlive);
	}

	private void SetText(TextMeshPro textMesh, string text)
	{
		textMesh.text = DialogEntryObject.CustomTextOutputFormatting(text);
		textMesh.ForceMeshUpdate();
	}
}
