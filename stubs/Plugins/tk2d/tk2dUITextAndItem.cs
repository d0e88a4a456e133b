// Stand-in for 2D Toolkit's tk2dUITextAndItem: a UI item paired with its text label.
using UnityEngine;

public class tk2dUITextAndItem : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public tk2dTextMesh textMesh;

	public void SetText(string text)
	{
		textMesh.text = text;
		textMesh.Commit();
	}
}
