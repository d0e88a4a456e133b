// Stand-in for 2D Toolkit's tk2dUIUpDownHoverButton: a button with a hover state; no pointer hovers here.
using UnityEngine;

public class tk2dUIUpDownHoverButton : MonoBehaviour
{
	public tk2dUIItem uiItem;

	public bool IsOver { get; private set; }
}
