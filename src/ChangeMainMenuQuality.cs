/*
 * Switches the menu camera's vignetting and dust particles together according to
 * QualityManager.GetRenderingMode, in Awake and again whenever UpdateQuality is called.
 */
using UnityEngine;

public class ChangeMainMenuQuality : MonoBehaviour {
    [SerializeField]
    private Vignetting camVignetting;
    [SerializeField]
    private GameObject dustParticles;

    void Awake() {
        UpdateQuality();
    }

    public void UpdateQuality() {
        bool isActive = QualityManager.GetRenderingMode();
        camVignetting.enabled = isActive;
        dustParticles.SetActive(isActive);
    }
}
