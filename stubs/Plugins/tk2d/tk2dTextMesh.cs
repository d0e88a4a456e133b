// Stand-in for 2D Toolkit's tk2dTextMesh: a text label; only its text and anchor are kept.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public TextAnchor anchor = TextAnchor.LowerLeft;

	// Rebuilds the mesh in 2D Toolkit; nothing is drawn here.
	public void Commit()
	{
	}
}
