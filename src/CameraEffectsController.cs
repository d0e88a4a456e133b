/*
 * Drives a twirl image effect for a drunk look and toggles motion blur. While the drunk effect is
 * on, Update swings the twirl angle back and forth between -120 and 120 degrees.
 */
using UnityEngine;

public class CameraEffectsController : MonoBehaviour {
    private const float TWIRL_RANGE = 120f;
    private const float TWIRL_MAX_SPEED = 20f;

    bool isDrunkEffect = false;
    bool twirlForward = true;
    public TwirlEffect twirlEffect;
    float twirlSpeed = 0f;
    [SerializeField]
    private MotionBlur motionBlur;

	bool fadeCamera = false;

	public void BeginDrunkCameraEffect() {
		twirlEffect.enabled = true;
		isDrunkEffect = true;
		twirlSpeed = 0f;
		twirlEffect.angle = 0f;
	}

	public void EndDrunkCameraEffect() {
		twirlEffect.enabled = false;
		isDrunkEffect = false;
		twirlEffect.angle = 0f;
	}

    public void BeginMotionBlur(float blurAmount, bool addExtraMotionBlur) {
        motionBlur.blurAmount = blurAmount;
        motionBlur.extraBlur = addExtraMotionBlur;
        motionBlur.enabled = true;
    }

    public void EndMotionBlur() {
        motionBlur.enabled = false;
    }

    public void FadeCameraEffect() {
        
    }

    void Update() {
		if (isDrunkEffect) {
			float bonusTwirl = 0f;
			// Speed grows 10 per second and caps at 20 after two seconds; from then on bonusTwirl
			// adds half the angle's distance from the edge, so at angle 0 the rate is 20+60 = 80
			// degrees per second, slowing toward the ends.
			twirlSpeed += Time.deltaTime * 10f;
            if (twirlSpeed >= TWIRL_MAX_SPEED) {
                twirlSpeed = TWIRL_MAX_SPEED;
                bonusTwirl = (TWIRL_RANGE - Mathf.Abs(twirlEffect.angle)) / 2f;
            }
			if (twirlForward) {
				twirlEffect.angle += Time.deltaTime * (twirlSpeed + bonusTwirl);
				// On passing an edge the angle is clamped to it and the direction flips.
				if (twirlEffect.angle > TWIRL_RANGE) {
					twirlForward = false;
					twirlEffect.angle = TWIRL_RANGE;
				}
			} else {
                twirlEffect.angle -= Time.deltaTime * (twirlSpeed + bonusTwirl);
				if (twirlEffect.angle < -TWIRL_RANGE) {
					twirlForward = true;
					twirlEffect.angle = -TWIRL_RANGE;
				}
			}
		}
	}
}
