/*
 * Turns off shadows on a light when the quality level is Lowest or ShadowsLow, using this object's
 * own Light if none is assigned.
 */
using UnityEngine;

public class ChangeShadowsOnQuality : MonoBehaviour {
    [SerializeField]
    private Light modifyLight;

    void Awake() {
        if (modifyLight == null) {
            modifyLight = GetComponent<Light>();
        }
    }

    /// <summary>
    /// Runs after Awake has filled modifyLight; every other level leaves the light's shadows as
    /// they were.
    /// </summary>
    void Start() {
        int qualityInt = QualityManager.GetQualityLevelInt();
        if (qualityInt == (int)QualityManager.Qualities.Lowest || qualityInt == (int)QualityManager.Qualities.ShadowsLow) {
            modifyLight.shadows = LightShadows.None;
        }
    }
}
