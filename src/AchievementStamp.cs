/*
 * Shows or hides one stamp whose achievement ID is its GameObject name; showing it also reveals
 * the postcard background on its direct parent.
 */
using UnityEngine;

public class AchievementStamp : MonoBehaviour
{
    public string GetAchievementID()
    {
        return base.gameObject.name;
    }

    public void ActivateStamp()
    {
        base.gameObject.SetActive(true);
        var postcartBackground = this.transform.parent.GetComponent<AchievementPostcardBackground>();
        if (!postcartBackground.IsVisible)
        {
            postcartBackground.ActivePostcard();
        }
    }

    public void DeactiveStamp()
    {
        base.gameObject.SetActive(false);
    }
}
