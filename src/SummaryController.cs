using UnityEngine;

/// <summary>
/// Scrolls the summary board left and right once the camera has zoomed out, and then lets the
/// player continue to the credits.
/// </summary>
public class SummaryController : MonoBehaviour
{
	// The credits scene comes after the loader, MainMenu, Game and Summary scenes.
	private const int CREDITS_SCENE_INDEX = 4;

	[SerializeField]
	private RectTransform scrollContainer;
	[SerializeField]
	private GameObject continueButton;
	[SerializeField]
	private float scrollSpeed = 600f;

	/// <summary>
	/// The furthest (negative) x the board may move to.
	/// </summary>
	private float maxScrollXPos;
	private bool isZoomOutComplete;

	private void Awake()
	{
		continueButton.SetActive(false);
	}

	public void SetMaxScrollXPos(float minX)
	{
		maxScrollXPos = minX;
	}

	public void SetZoomOutComplete()
	{
		isZoomOutComplete = true;
		continueButton.SetActive(true);
	}

	private void Update()
	{
		if (!isZoomOutComplete)
		{
			return;
		}
		float direction = 0f;
		if (InputManagerGlobal.Instance.IsLeftPressed)
		{
			direction += 1f;
		}
		if (InputManagerGlobal.Instance.IsRightPressed)
		{
			direction -= 1f;
		}
		Vector2 pos = scrollContainer.anchoredPosition;
		// A board narrower than the view gives a positive limit; it then stays at 0.
		pos.x = Mathf.Clamp(pos.x + direction * scrollSpeed * Time.deltaTime, Mathf.Min(maxScrollXPos, 0f), 0f);
		scrollContainer.anchoredPosition = pos;
		if (InputManagerGlobal.Instance.IsActionPressed)
		{
			Continue();
		}
	}

	/// <summary>
	/// Called by the continue button and the action key.
	/// </summary>
	public void Continue()
	{
		if (isZoomOutComplete)
		{
			Application.LoadLevel(CREDITS_SCENE_INDEX);
		}
	}
}
