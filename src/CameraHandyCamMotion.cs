/*
 * Gives this transform a hand-held camera wobble through its local rotation every LateUpdate. Sway
 * starts again from the rotation captured in Awake, smooths follow angles toward clamped pitch and
 * yaw targets with SmoothDamp, then adds Perlin-noise sway scaled by baseSwayAmount and by the
 * follow velocity. Shake raises the sway amount and speed for one real-time second through a
 * coroutine, then restores the values captured in Awake.
 */
using UnityEngine;
using System.Collections;

public class CameraHandyCamMotion : MonoBehaviour {

    public Vector3 adjustment;

    public  float   followSpeed = 1;
    public  float swaySpeed = 0.5f;
    public  float baseSwayAmount = 0.5f;
    public  float   trackingSwayAmount = 0.5f;
    public  Vector2 rotationRange;
    [Range(-1,1)]
    public  float trackingBias;

    /// <summary>
    /// Captured in Awake; the Reset methods return to these, so the values set before play are the
    /// baseline.
    /// </summary>
    float originalSwaySpeed;
    float originalBaseSwayAmount;

    Vector3 followAngles;
    protected Vector3 followVelocity;

    Quaternion originalRotation;

    void Awake()
    {
        originalRotation = transform.localRotation;
        originalSwaySpeed = swaySpeed;
        originalBaseSwayAmount = baseSwayAmount;
    }
    
    public void SetSwaySpeed(float newSwaySpeed) {
        swaySpeed = newSwaySpeed;
    }

    public void ResetSwaySpeed() {
        swaySpeed = originalSwaySpeed;
    }

    public void ResetBaseSwayAmount() {
        baseSwayAmount = originalBaseSwayAmount;
    }

    void LateUpdate()
    {
        Sway();

        if (doShake) {
            ShakeRoutine();
        }
    }

    void Sway() {
        // Reset first so each frame's rotation does not build on the previous frame's sway.
        transform.localRotation = originalRotation;

        // get the euler pitch and yaw of where the camera is pointing
        Vector3 localTarget = transform.InverseTransformPoint(transform.position);
        float yaw = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
        yaw = Mathf.Clamp(yaw, -rotationRange.y * 0.5f, rotationRange.y * 0.5f);

        transform.localRotation = originalRotation * Quaternion.Euler(0, yaw, 0);

        //update transform
        localTarget = transform.InverseTransformPoint(transform.position);
        float pitch = Mathf.Atan2(localTarget.y, localTarget.z) * Mathf.Rad2Deg;
        pitch = Mathf.Clamp(pitch, -rotationRange.x * 0.5f, rotationRange.x * 0.5f);

        // DeltaAngle keeps each target within 180 degrees of the current angle, so SmoothDamp
        // turns the short way instead of spinning through 360.
        Vector3 targetAngles = new Vector3(followAngles.x + Mathf.DeltaAngle(followAngles.x, pitch), followAngles.y + Mathf.DeltaAngle(followAngles.y, yaw));

        // smoothly interpolate the current angles to the target angles
        followAngles = Vector3.SmoothDamp(followAngles, targetAngles, ref followVelocity, followSpeed);

        // update the actual gameobject's rotation
        transform.localRotation = originalRotation * Quaternion.Euler(-followAngles.x, followAngles.y, 0);

        // get noise amounts
        float baseSwayX = Mathf.PerlinNoise(0, Time.time * swaySpeed) - 0.5f;
        // The +100 gives Y its own noise stream separate from X, and subtracting 0.5 centers the
        // noise on zero.
        float baseSwayY = Mathf.PerlinNoise(0, Time.time * swaySpeed + 100) - 0.5f;

        // account for base sway amount
        baseSwayX *= baseSwayAmount;
        baseSwayY *= baseSwayAmount;

        // get noise amounts
        float trackingSwayX = (Mathf.PerlinNoise(0, Time.time * swaySpeed) - 0.5f) + trackingBias;
        float trackingSwayY = (Mathf.PerlinNoise(0, Time.time * swaySpeed + 100) - 0.5f) + trackingBias;

        // account for tracking speed
        trackingSwayX *= -trackingSwayAmount * followVelocity.x;
        trackingSwayY *= trackingSwayAmount * followVelocity.y;

        // rotate the mesh around since it's too hard to do in editor
        transform.Rotate(baseSwayX + trackingSwayX + adjustment.x, baseSwayY + trackingSwayY + adjustment.y, 0f + adjustment.z);
    }

    bool doShake = false;
    float shakeStartTime;

    public void Shake() {
        doShake = true;
        // Real time is used, so the shake lasts one second even when Time.timeScale is slowed.
        shakeStartTime = Time.realtimeSinceStartup;
        StartCoroutine(ShakeRoutine());
    }

    /// <summary>
    /// Reasserts the raised sway values every frame for one second, then restores the Awake values.
    /// </summary>
    IEnumerator ShakeRoutine() {
        float shakeDuration = 1f;
        while (Time.realtimeSinceStartup - shakeStartTime < shakeDuration) {
            baseSwayAmount = 10f;
            swaySpeed = 0.7f;
            yield return null;
        }

        ResetSwaySpeed();
        ResetBaseSwayAmount();

        yield break;
    }
}
