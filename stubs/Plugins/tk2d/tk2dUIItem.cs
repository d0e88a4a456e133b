// Stand-in for 2D Toolkit's tk2dUIItem: a clickable UI item. The start's `click NAME` calls SimulateClick.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;
	public event Action<tk2dUIItem> OnDownUIItem;

	// Raises what a press and release over the item raise: down, then click.
	public void SimulateClick()
	{
		if (OnDownUIItem != null)
		{
			OnDownUIItem(this);
		}
		if (OnClick != null)
		{
			OnClick();
		}
	}
}
