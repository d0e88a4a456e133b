using UnityEngine;

/// <summary>
/// Opens the main menu on the title, or, when coming back from the end credits, marks the main
/// story completed and shows the day rewind unlock notice the first time.
/// </summary>
public class MainMenuPrimary : MonoBehaviour
{
	public static bool skipToDayRewindNotification;

	public MenuScreenManager msm;

	void Start()
	{
		bool showNotification = skipToDayRewindNotification && !SettingsManager.Settings.GetIsMainStoryCompleted();
		skipToDayRewindNotification = false;

		if (showNotification)
		{
			SettingsManager.Settings.SetIsMainStoryComplete(true);
			SettingsManager.SaveIfDirty();
			msm.dayRewindUnlockScreen.Show(msm);
		}
		else
		{
			msm.titleScreen.Show(msm);
		}
	}
}
