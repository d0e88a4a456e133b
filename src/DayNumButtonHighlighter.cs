using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Swaps a day button's image to its selected sprite while selected, using the sprites of the
/// DayRewindScreen above it, and plays the scroll sound once EnableAudio has been called.
/// </summary>
public class DayNumButtonHighlighter : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	public bool isTypeUp = true;

	private bool isAudioEnabled;

	public void EnableAudio()
	{
		isAudioEnabled = true;
	}

	public void OnSelect(BaseEventData eventData)
	{
		DayRewindScreen screen = GetComponentInParent<DayRewindScreen>();
		GetComponent<Image>().sprite = isTypeUp ? screen.upButtonSelected : screen.downButtonSelected;

		if (isAudioEnabled)
		{
			AudioManager.Instance.Play2D(MenuSounds.Instance.menuScroll);
		}
	}

	public void OnDeselect(BaseEventData eventData)
	{
		DayRewindScreen screen = GetComponentInParent<DayRewindScreen>();
		GetComponent<Image>().sprite = isTypeUp ? screen.upButton : screen.downButton;
	}
}
