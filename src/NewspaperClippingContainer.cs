/*
 * Fills a newspaper clipping prefab from a NewspaperClippingObject. The title and body are
 * formatted, their curly quotes are straightened, and the result goes to TextMeshPro. An image is
 * loaded by ID from the story's resources. Layout code can read the clipping's size, set its
 * anchored position and tilt it around its centre.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewspaperClippingContainer : MonoBehaviour {

	public enum SizeTypes { Unset = -1, Small = 0, Medium, Large, XL, Tall }

	[SerializeField]
	private string typeID;
	[SerializeField]
	private TextMeshPro titleTextMesh;
	[SerializeField]
	private TextMeshPro bodyTextMesh;
	[SerializeField]
	private Sprite spriteContent;
	[SerializeField]
	private Image imageContent;
	[SerializeField]
	private SizeTypes sizeType;

	/// <summary>
	/// Set once SetClippingInfo finishes, even when every field was empty and nothing changed.
	/// </summary>
	private bool isSetup = false;

	public bool IsSetup {
		get { return this.isSetup; }
	}

	public string TypeID {
		get { return this.typeID; }
	}

	public SizeTypes SizeType {
		get { return this.sizeType; }
	}

	public void SetClippingInfo(NewspaperClippingObject obj, StoryManager.StoryTypes storyType) {
		this.SetTitleText(DialogEntryObject.CustomTextOutputFormatting(obj.title));
		this.SetBodyText(DialogEntryObject.CustomTextOutputFormatting(obj.body));
		this.SetImageByImageID(obj.imageID, storyType);
		this.isSetup = true;
	}




	private void SetTitleText(string title) {

		// An empty title leaves the prefab's existing text in place.
		if(string.IsNullOrEmpty(title) == false) {
			if(this.titleTextMesh != null) {
				titleTextMesh.text = CleanupText(title);
				// Rebuilds the text mesh now, so its geometry is current without waiting for the
				// next frame.
				titleTextMesh.ForceMeshUpdate();
			}
			else {
				Debug.LogError("Can not set title in clipping type:" + this.typeID + ", invalid clipping title:" + title);
			}
		}



	}

	private void SetBodyText(string text) {

		if(string.IsNullOrEmpty(text) == false) {
			if(this.bodyTextMesh != null) {
				bodyTextMesh.text = CleanupText(text);
				bodyTextMesh.ForceMeshUpdate();
			}
			else {
				Debug.LogError("Can not set body in clipping type:" + this.typeID + ", invalid clipping title:" + text);
			}
		}

	}

	private void SetImageByImageID(string imageID, StoryManager.StoryTypes storyType) {

		if(string.IsNullOrEmpty(imageID) == false) {
			// For image ID 7 this loads Data/<story ID>/NewspaperClippingImages/news_7.
			// Resources.Load gives null when no such sprite exists, and that null clears the
			// image.
			Sprite sprite = Resources.Load<Sprite>("Data/" + StoryManager.GetStoryAsID(storyType) + "/NewspaperClippingImages/news_" + imageID);
			this.imageContent.sprite = sprite;
		}

	}

	public float GetWidth() {
		// sizeDelta equals the rect's size only when its anchors meet at one point.
		return transform.GetComponent<RectTransform>().sizeDelta.x;
	}

	public float GetHeight() {
		return this.GetComponent<RectTransform>().sizeDelta.y;
	}

	public void SetAnchorPos(float x, float y) {
		RectTransform rect = this.transform.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(x, y);
	}

	private string CleanupText(string str) {
		// Turns curly single quotes into ' and curly double quotes into ", so “It’s” becomes
		// "It's".
		return str.Replace('‘', '\'').Replace('‛', '\'').Replace('“', '"').Replace('”', '"').Replace('„', '"').Replace('’', '\'');
	}

	/// <summary>
	/// A rect turns around its pivot when drawn, so the clipping is moved back by as much as the
	/// rotation carries its centre. The rotation replaces any earlier angle rather than adding to it.
	/// </summary>
	public void RotateClipAroundCenter(float rotate) {
		RectTransform rect = this.GetComponent<RectTransform>();
		// The offset from the pivot to the centre in local units: a bottom-left pivot (0, 0) on a
		// 200 by 100 rect gives (100, 50).
		Vector3 pivotToCenter = Vector3.Scale(new Vector2(0.5f, 0.5f) - rect.pivot, rect.sizeDelta);
		Vector3 center = rect.TransformPoint(pivotToCenter);

		rect.localRotation = Quaternion.Euler(new Vector3(0, 0, rotate));
		rect.position += center - rect.TransformPoint(pivotToCenter);
	}
}
