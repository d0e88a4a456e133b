/*
 * Shows the achievement stamps earned so far and, two seconds after Awake, reports achievements
 * still pending submission. Loading comes first because both the stamp display and the report read
 * AchievementManager's data.
 */
using System.Collections;
using UnityEngine;

public class AchievementController : MonoBehaviour
{
    [SerializeField]
    private GameObject achievementStampContainer;
    [SerializeField]
    private AchievementPostcardBackground[] achievementPostcardBackground;

    private void Awake()
    {
        AchievementManager.LoadIfNotLoaded();
        this.ShowAchievementStamps();
        // Waits two seconds, then goes through SteamSetup to ReportPreviouslyFoundAchievements.
        base.StartCoroutine(this.WaitAndLoadAcheivements());
    }

    private IEnumerator WaitAndLoadAcheivements()
    {
        yield return new WaitForSeconds(2f);
        this.SteamSetup();
    }

    private void SteamSetup()
    {
        this.WaitAndReportAchievements();
    }

    private void WaitAndReportAchievements()
    {
        AchievementManager.ReportPreviouslyFoundAchievements();
    }

    private void ShowAchievementStamps()
    {
        // Disable all 
        for (int i = 0; i < achievementPostcardBackground.Length; i++)
        { // We'll show it if any of the stamps are showing
            // Backgrounds start hidden, so only those holding at least one earned stamp are shown
            // again by ActivateStamp below.
            achievementPostcardBackground[i].HideBackground();
        }

        // Show and enable which ever ones we've achieved
        AchievementStamp[] componentsInChildren = this.achievementStampContainer.GetComponentsInChildren<AchievementStamp>(true);

        // Inactive stamps are included by the search above, so a stamp hidden earlier can still be
        // activated.
        foreach (AchievementStamp stamp in componentsInChildren)
        {
            if (AchievementManager.HasAchievementBeenGotten(stamp.GetAchievementID()))
            { // activate it 
                stamp.ActivateStamp();
            }
            else
            { // deactivate it 
                stamp.DeactiveStamp();
            }
        }
    }
}
