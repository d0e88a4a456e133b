/*
 * Each time the object is enabled, sets the UI Image on the same GameObject to an Xbox or
 * PlayStation sprite, chosen from the global input manager's controller identifier.
 */
using UnityEngine;
using UnityEngine.UI;

public class XboxPSButtonSwapper : MonoBehaviour
{
	public Sprite xboxSprite;
	public Sprite psSprite;

	bool isXbox = true;

	void OnEnable()
	{
		string controller = InputManagerGlobal.Instance.currentControllerIdentifier.ToUpper();

		// The identifier is upper-cased first, so "Sony Pad" matches SONY; any identifier matching
		// neither list falls back to Xbox.
		if (controller.Contains("PS4") ||
			controller.Contains("PS3") ||
			controller.Contains("SONY") ||
			controller.Contains("PLAYSTATION"))
		{
			isXbox = false;
		}
		else if (controller.Contains("XBOX") ||
			controller.Contains("XBONE"))
		{
			isXbox = true;
		}
		else 
		{
			isXbox = true;
		}
		RefreshImage(isXbox);
	}

	public void RefreshImage(bool xbox)
	{
		Debug.Log("Adjusting xbox/ps button image on: " + gameObject.name);
		GetComponent<Image>().sprite = (xbox ? xboxSprite : psSprite);
	}
}
