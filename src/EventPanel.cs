/*
 * Holds inspector-assigned references to a panel's layout rectangles, text fields and icon images,
 * with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventPanel : MonoBehaviour {

	public RectTransform TextBox;
	public RectTransform Graphic;
	public RectTransform DayBox;

	public Text DayText;
	public Text EventText;

	public Image EventIcon;
	public Image TextBoxIcon;
	
	/// <summary>
	/// The empty constructor does no setup; all fields keep their assigned references.
	/// </summary>
	public EventPanel() {
	}

}
