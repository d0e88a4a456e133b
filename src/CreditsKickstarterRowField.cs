/*
 * Fills a row of three UI text fields that show three names side by side. Each call overwrites all
 * three fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsKickstarterRowField : MonoBehaviour
{
	[SerializeField]
	Text item1;
	[SerializeField]
	Text item2;
	[SerializeField]
	Text item3;
	
	public void Setup(string itemText1, string itemText2, string itemText3)
	{
		item1.text = itemText1;
		item2.text = itemText2;
		item3.text = itemText3;
	}
}
