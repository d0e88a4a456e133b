/*
 * Lays out one credits section: a header, an optional icon, and either a single text block or a
 * three-name row. Setup returns the height it used, and the controller needs it for both placing
 * the next section and deciding when to discard. That height is 30 for a header, plus 4 with no
 * items, 30 plus 25 per extra line for one item, or 15 for a row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsSectionContainer : MonoBehaviour
{
	[SerializeField]
	Text sectionHeaderText;
	[SerializeField]
	Text itemText;
	[SerializeField]
	Image iconImage;
	[SerializeField]
	Image iconImageLorvevel;

	[SerializeField]
	CreditsKickstarterRowField creditsKickstarterRowField;
	
	bool ksCategory;
	
	float totalHeight;
	
	/// <summary>
	/// The layout mode follows the item count: zero items gives a centred header only, one gives a
	/// text block, and more gives the kickstarter row.
	/// </summary>
	public float Setup(string headerText, string iconNameWithFolderPath, string category, List<CreditsItemObject> items)
	{
		float yPos = 0f;
		
		if(headerText != string.Empty)
		{
			yPos += 30;
			
			// With a header the body sits at y -20, below it. Without one it moves up to 14.
			itemText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-185.3f, -20f);
			creditsKickstarterRowField.GetComponent<RectTransform>().anchoredPosition = new Vector2(-240f, -20f);
		}
		else
		{
			yPos += 0;
			
			itemText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-185.3f, 14f);
			creditsKickstarterRowField.GetComponent<RectTransform>().anchoredPosition = new Vector2(-240f, 14f);
		}
		
		sectionHeaderText.text = headerText;
		
		// The icon is shown only when a path is given and the section has items. A failed load
		// logs a warning and leaves the icon's active state as it was.
		if(iconNameWithFolderPath != string.Empty && items.Count != 0)
		{
			iconImage.sprite = Resources.Load<Sprite>(iconNameWithFolderPath);
			
			if(iconImage.sprite != null)
			{
				iconImage.gameObject.SetActive(true);
			}
			else
			{
				Debug.LogWarning("Could not find sprite by name:" + iconNameWithFolderPath);
			}
		}
		else
		{
			iconImage.gameObject.SetActive(false);
		}
		
		// An item-less section is header-only. The header text is centred and 4 units are added.
		if(items.Count == 0)
		{
			itemText.gameObject.SetActive(false);
			yPos += 4f;
			creditsKickstarterRowField.gameObject.SetActive(false);
			
			sectionHeaderText.alignment = TextAnchor.MiddleCenter;
			sectionHeaderText.rectTransform.anchoredPosition = new Vector2(0f, 0f);
		}
		else if(items.Count == 1)
		{
			itemText.gameObject.SetActive(true);
			creditsKickstarterRowField.gameObject.SetActive(false);
			itemText.text = FormatText(items[0].Text);

			// For example, the data text "A\nB" written with a literal backslash becomes two
			// lines, so the height adds 25 + 30 = 55.
			yPos += CalcExtraHeight(itemText.text) + 30;
			
			sectionHeaderText.alignment = TextAnchor.MiddleLeft;
			sectionHeaderText.rectTransform.anchoredPosition = new Vector2(-186f, 0);
		}
		else
		{
			sectionHeaderText.alignment = TextAnchor.MiddleLeft;
			sectionHeaderText.rectTransform.anchoredPosition = new Vector2(-186f, 0);
			
			ksCategory = (category == "kickstarter");
			
			itemText.gameObject.SetActive(false);
			creditsKickstarterRowField.gameObject.SetActive(true);
			
			// Reads items 0 to 2, so the list needs at least three items. CreditsSystem pads
			// kickstarter rows to exactly three.
			if(ksCategory)
			{
				creditsKickstarterRowField.Setup(items[0].Text, items[1].Text, items[2].Text);
				yPos += 15f;
			}
			else
			{
				Debug.LogError("No support for multiple item fields");
			}
		}
		
		iconImageLorvevel.enabled = (category == "lorvevel");
		
		// Stored so GetFullHeight can report the height after Setup. It stays 0 until Setup first
		// runs.
		totalHeight = yPos;
		
		return yPos;
	}
	
	public float GetFullHeight()
	{
		return totalHeight;
	}
	
	string FormatText(string text)
	{
		// Data stores line breaks as the two characters backslash and n. These are turned into
		// real newlines here.
		return text.Replace("\\n", "\n");
	}
	
	float CalcExtraHeight(string text)
	{
		// Each line after the first adds 25, so three lines give 50.
		string[] lines = text.Split('\n');
		return (lines.Length - 1) * 25;
	}
}
