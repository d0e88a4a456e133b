using UnityEngine;

/// <summary>
/// Base of every menu screen. Show and Hide only track isScreenActive; each subclass sets the
/// current screen and activates its own objects, so Show leaves currentScreen as it was.
/// </summary>
public class MenuScreen : MonoBehaviour
{
	public HUDRequirement hudRequirement = new HUDRequirement();

	protected bool isScreenActive;

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void Show(ScreenManager s)
	{
		isScreenActive = true;
	}

	public virtual void Hide(ScreenManager s)
	{
		isScreenActive = false;
	}

	public virtual void Back(ScreenManager s)
	{
	}

	/// <summary>
	/// Called by ScreenManager.SetCurrentScreen when this screen becomes current.
	/// </summary>
	public virtual void Reset(ScreenManager s)
	{
		s.SelectDefaultButton();
	}
}
