/*
 * Toggles a postcard's background container; AchievementStamp shows it, and IsVisible reports the
 * container's own active flag.
 */
using UnityEngine;

public class AchievementPostcardBackground : MonoBehaviour
{
    [SerializeField]
    private GameObject bgContainer;

    public void HideBackground()
    {
        this.bgContainer.SetActive(false);
    }

    public void ActivePostcard()
    {
        this.bgContainer.SetActive(true);
    }

    public bool IsVisible
    {
        get
        {
            return this.bgContainer.activeSelf;
        }
    }
}
