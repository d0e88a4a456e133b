/*
 * Moves the camera rig and switches its screen effects. Planned moves go through Tween, which
 * drives this object's transform with a Go tween and flags a movement in progress. While shift is
 * on and no tween runs, LateUpdate eases the child shiftTransform toward a point worked out from
 * where the player sits inside the camera's ground-plane view rectangle. That rectangle is built
 * from the field of view and shiftTransform's Euler angles, projected down to the player's height.
 * The shift center is a snapshot taken by SetupShiftLocation, so it has to be taken again whenever
 * the base moves or an offset changes.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    /// <summary>
    /// Per-second factor for the LateUpdate lerp; at 60 fps each frame closes about 4/60, roughly
    /// 6.7 percent, of the remaining gap to the target shift.
    /// </summary>
    private const float SHIFT_LERP_SPEED = 4f;

    [SerializeField]
    private Camera cam;
    [SerializeField]
    private Transform shiftTransform;
    /// <summary>
    /// Scale of the view rectangle the player can cross before the shift saturates; 1 gives no
    /// shift at all, because the shiftable range width*(m-1) becomes zero. The setters clamp to at
    /// least 1, but direct field writes do not.
    /// </summary>
    public float xAxisShiftMultiplier = 1f;
    public float zAxisShiftMultiplier = 1f;

    bool useShift = false;
    /// <summary>
    /// World point the shift is measured from, with the X/Z center offsets already added; only
    /// SetupShiftLocation writes it.
    /// </summary>
    Vector3 shiftCenterPos = Vector3.zero;

    bool isSlowMotion = false;

    GoTween activeMovementTween;
    /// <summary>
    /// True from the start of a timed Tween until MovementTweenComplete; while set, LateUpdate does
    /// no shifting and SetupShiftLocation takes tweenDestination as the center.
    /// </summary>
    bool isMovementTweenInProgress = false;

    Vector3 tweenDestination;

    float shiftCenterOffsetX = 0f;
    float shiftCenterOffsetZ = 0f;

    /// <summary>
    /// Added to the Z gap between rectangle center and player in CalculateNewShiftPos, which moves
    /// the player Z at which the Z shift is zero.
    /// </summary>
    float zAxisWorldPosCenterMagicShiftOffset = 0f;

    public Camera Cam {
        get {
            return cam;
        }
    }

    public bool IsShiftFullyEnabled {
        get {
            return useShift && !isMovementTweenInProgress;
        }
    }

    public bool IsSlowMotion {
        get {
            return isSlowMotion;
        }
    }

    /// <summary>
    /// Invoked each time a movement ends, including an instant move with time &lt;= 0 and a running
    /// tween cut short by a newer one.
    /// </summary>
    public System.Action OnCameraTweenComplete;

    /// <summary>
    /// Enabling snapshots the center; disabling moves the base to where the shifted child is and
    /// zeroes the child, so the view stays put.
    /// </summary>
    public void SetUseShift(bool val) {
        useShift = val;
        if (useShift) {
            SetupShiftLocation();
        } else {
            PassUpshiftValues();
        }
    }

    /// <summary>
    /// Values below 1 are logged and raised to 1, e.g. 0.5 is stored as 1.
    /// </summary>
    public void SetXAxisShiftMultipler(float val) {
        if (val < 1f) {
            Debug.LogWarning("xAxisShiftMultipier can not be less than 1");
            val = 1f;
        }
        xAxisShiftMultiplier = val;
    }

    public void SetZAxisShiftMultipler(float val) {
        if (val < 1f) {
            Debug.LogWarning("zAxisShiftMultipier can not be less than 1");
            val = 1f;
        }
        zAxisShiftMultiplier = val;
    }

    /// <summary>
    /// Re-snapshots at once while shift is on; otherwise the value takes effect at the next
    /// SetUseShift(true).
    /// </summary>
    public void SetShiftCenterOffsetX(float val) {
        shiftCenterOffsetX = val;
        if (useShift) {
            SetupShiftLocation();
        }
    }

    public void SetShiftCenterOffsetZ(float val) {
        shiftCenterOffsetZ = val;
        if (useShift) {
            SetupShiftLocation();
        }
    }

    public void SetZAxisWorldPosCenterMagicShiftOffset(float val) {
        zAxisWorldPosCenterMagicShiftOffset = val;
        if (useShift) {
            SetupShiftLocation();
        }
    }

    /// <summary>
    /// Read only in SetupShiftLocation and only when running in the editor, where it makes that
    /// method search for and log center offsets.
    /// </summary>
    bool editorBruteForceCalcOffset = false;
    public void SetEditorBruteForceCalcOffset(bool val) {
        editorBruteForceCalcOffset = val;
    }

    /// <summary>
    /// Folds the child's shift into the base so turning shift off does not jump the view.
    /// </summary>
    void PassUpshiftValues() {
        this.transform.position = shiftTransform.position;
        shiftTransform.localPosition = Vector3.zero;
    }

    void SetupShiftLocation() {
        if (!isMovementTweenInProgress) {
            // The base, not the shifted child, so a shift already made does not add up.
            shiftCenterPos = this.transform.position;
        } else {
            // Mid-tween the transform is still moving, so the point the tween will end at is used
            // as the center.
            shiftCenterPos = tweenDestination;
        }

        //this code tries to position the shift center at the center offset, it appears to be correct but it is not good enough for adding offsets (may need the lerp magnitude included)
        if (Application.isEditor && editorBruteForceCalcOffset) {
            // Steps a guess center until the shift computed for it matches the current shifted
            // position (or the tween destination) within 0.001 in X and Z, giving up after 100
            // steps, then logs guess minus center as X and Z offsets to feed to the setters; the
            // result is only logged.
            Vector3 playerPos = GlobalStorage.Instance.WorldData.PlayerSurvivor.transform.position;
            Vector3 newShift;
            Vector3 shiftDiff;
            Vector3 highGuess = shiftCenterPos;
            int count = 0;
            bool tooFarAway = true;
            while (tooFarAway && count < 100) {
                count++;
                newShift = CalculateNewShiftPos(highGuess, playerPos);
                if (!isMovementTweenInProgress) {
                    shiftDiff = newShift - shiftTransform.position;
                } else {
                    shiftDiff = newShift - tweenDestination;
                }
                if (System.Math.Abs(shiftDiff.x) < 0.001f && Mathf.Abs(shiftDiff.z) < 0.001f) {
                    //this is close enough
                    tooFarAway = false;
                } else {
                    highGuess -= shiftDiff;
                }
            }
            if (tooFarAway) {
                Debug.LogError("Unable to find close enough shift position, look into fix this algorthm, talk to Sam");
            } else {
                Debug.Log("ShiftCenterOffsetX:" + (highGuess.x - shiftCenterPos.x) + ", ShiftCenterOffsetZ:" + (highGuess.z - shiftCenterPos.z));
            }
        }
        // The offsets are added after the snapshot, and each call starts again from the transform
        // or destination, so repeated calls do not stack them.
        shiftCenterPos.x += shiftCenterOffsetX;
        shiftCenterPos.z += shiftCenterOffsetZ;
    }

    /// <summary>
    /// Shakes this transform's Euler rotation about the forward axis for one second, scaled by
    /// amount.
    /// </summary>
    public void Shake(float amount) {
        Go.to(this.transform, 1f, new GoTweenConfig().shake(Vector3.forward * amount, GoShakeType.Eulers, 0, true));
    }

    /// <summary>
    /// time &lt;= 0 moves at once and goes through the same completion path, so
    /// OnCameraTweenComplete fires before this returns. A tween already running is ended through
    /// MovementTweenComplete first, which destroys it and fires the callback before the new tween
    /// starts.
    /// </summary>
    public void Tween(float time, Vector3 pos) {
        tweenDestination = pos;
        if (time <= 0f) {
            this.transform.position = tweenDestination;
            MovementTweenComplete(null);
        } else {
            if (isMovementTweenInProgress) {
                Debug.LogWarning("Camera was already tweening but is being interrupted by a new tween to " + pos.ToString() + " over " + time + " seconds.");
                MovementTweenComplete(null);
            }

            isMovementTweenInProgress = true;
            activeMovementTween = Go.to(this.transform, time, new GoTweenConfig()
                .position(tweenDestination, false)
                .setEaseType(GoEaseType.QuadInOut)
                .onComplete(MovementTweenComplete)
            );
        }
    }

    /// <summary>
    /// Serves both as the Go tween's onComplete handler and as a manual end, where it is called
    /// with null.
    /// </summary>
    void MovementTweenComplete(AbstractGoTween tween) {
        if (activeMovementTween != null) {
            activeMovementTween.destroy();
        }
        isMovementTweenInProgress = false;

        if (OnCameraTweenComplete != null) {
            OnCameraTweenComplete();
        }
    }

    /// <summary>
    /// Uses the camera's world position, so the result includes the current shift.
    /// </summary>
    public Rect GetCollisionCameraAreaBounds(Vector3 playerPos) {
        return GetCameraAreaBoundsCorrected(cam.transform.position, playerPos);
    }

    /// <summary>
    /// Returns the ground rectangle seen at the player's height, with world X in Rect.x and world Z
    /// in Rect.y. Depths come from shiftTransform's pitch plus or minus half the vertical FOV: with
    /// the camera 10 above the player, pitch 60 and vFOV 30, the near edge is tan(15°)*10 ≈ 2.68
    /// ahead and the far edge tan(45°)*10 = 10, so the height is about 7.32. Width is measured at
    /// the near edge, using the straight-line camera-to-edge distance as the depth.
    /// </summary>
    Rect GetCameraAreaBounds(Vector3 camPos, Vector3 playerPos) {
        float playerPosY = playerPos.y;
        float vFOV = cam.fieldOfView;
        float hFOV = GetHFOV();

        float depthDiff = camPos.y - playerPosY;
        float upperDepth = DepthFromCamera(-vFOV * 0.5f, depthDiff);
        float lowerDepth = DepthFromCamera(vFOV * 0.5f, depthDiff);

        //upperleft, lowerleft, lowerright
        Vector3 ul = new Vector3(camPos.x, playerPosY, camPos.z + upperDepth);
        Vector3 ll = new Vector3(camPos.x, playerPosY, camPos.z + lowerDepth);        
        float lowerDepthCalculatedDepth = Vector3.Distance(camPos, ll);
        Vector3 lowerLeftHorizontal = new Vector3(camPos.x + HorizontalFromCamera(-hFOV * 0.5f, lowerDepthCalculatedDepth), playerPosY, camPos.z + lowerDepth);
        Vector3 lowerRightHorizontal = new Vector3(camPos.x + HorizontalFromCamera(hFOV * 0.5f, lowerDepthCalculatedDepth), playerPosY, camPos.z + lowerDepth);

        float width = lowerRightHorizontal.x - lowerLeftHorizontal.x;
        float height = ul.z - ll.z;
        Rect r = new Rect(lowerLeftHorizontal.x, ll.z, width, height);

        return r;
    }

    /// <summary>
    /// Same as GetCameraAreaBounds except that the width uses the distance from the camera to the
    /// point level with the player and at the player's Z, so the width follows the player's row
    /// instead of the near edge.
    /// </summary>
    Rect GetCameraAreaBoundsCorrected(Vector3 camPos, Vector3 playerPos) {
        float playerPosY = playerPos.y;
        float vFOV = cam.fieldOfView;
        float hFOV = GetHFOV();

        float depthDiff = camPos.y - playerPosY;
        float upperDepth = DepthFromCamera(-vFOV * 0.5f, depthDiff);
        float lowerDepth = DepthFromCamera(vFOV * 0.5f, depthDiff);

        //upperleft, lowerleft, lowerright
        Vector3 ul = new Vector3(camPos.x, playerPosY, camPos.z + upperDepth);
        Vector3 ll = new Vector3(camPos.x, playerPosY, camPos.z + lowerDepth);
        Vector3 closestVectorForCorrection = new Vector3(camPos.x, playerPosY, playerPos.z);
        float lowerDepthCalculatedDepth = Vector3.Distance(camPos, closestVectorForCorrection);
        Vector3 lowerLeftHorizontal = new Vector3(camPos.x + HorizontalFromCamera(-hFOV * 0.5f, lowerDepthCalculatedDepth), playerPosY, camPos.z + lowerDepth);
        Vector3 lowerRightHorizontal = new Vector3(camPos.x + HorizontalFromCamera(hFOV * 0.5f, lowerDepthCalculatedDepth), playerPosY, camPos.z + lowerDepth);

        float width = lowerRightHorizontal.x - lowerLeftHorizontal.x;
        float height = ul.z - ll.z;
        Rect r = new Rect(lowerLeftHorizontal.x, ll.z, width, height);

        return r;
    }

    /// <summary>
    /// Example: vFOV 60 and aspect 16/9 give tan(30°)*1.778 ≈ 1.026, atan ≈ 45.7°, so hFOV ≈ 91.5°.
    /// </summary>
    public float GetHFOV() {
        float vFOV = cam.fieldOfView;
        //degrees to radians = angle * (pi / 180). 180 = PI
        float vFOVInRads = vFOV * Mathf.Deg2Rad;

        //h = 2 * arctan ( tan(v/2) * aspect)
        float hFOVInRads = 2 * Mathf.Atan(Mathf.Tan(vFOVInRads * 0.5f) * cam.aspect);
        float hFOV = hFOVInRads * Mathf.Rad2Deg;

        return hFOV;
    }

    //don't pass in 90 degree looking directly down angles
    float DepthFromCamera(float offsetAngle, float heightFromPoint) {
        // 90 minus (pitch + offset) is the ray's angle from straight down; its tangent times the
        // height is the forward ground distance.
        float offset = 90f - (shiftTransform.eulerAngles.x + offsetAngle);
        return Mathf.Tan(Mathf.Deg2Rad * offset) * heightFromPoint;
    }

    //don't pass in 90 degree looking directly side angles
    float HorizontalFromCamera(float offsetAngle, float depthFromPoint) {
        // Yaw plus the half-angle; its tangent times the depth is the sideways distance, e.g. yaw
        // 0 and a 45° half-angle put each edge one depth to the side.
        float offset = shiftTransform.eulerAngles.y + offsetAngle;
        return Mathf.Tan(Mathf.Deg2Rad * offset) * depthFromPoint;
    }

    [SerializeField]
    private Vignetting vig;
    [SerializeField]
    private ColorCorrectionCurves sat;
    [SerializeField]
    private GrayscaleEffect grayscale;

    /// <summary>
    /// Acts only on a change of state, so repeated calls with the same value do not replay the
    /// entry sound or re-enter slow-motion audio.
    /// </summary>
    public void SlowMotionCameraEffect(bool isEnabled) {
        if (isEnabled != isSlowMotion) {
            Debug.LogWarning("Put Slow Motion Camera Effect Here");
            vig.enabled = isEnabled;
            sat.enabled = isEnabled;
            isSlowMotion = isEnabled;
            if (isEnabled) {
                AudioManager.Instance.Play2D(GameSounds.Instance.slowMoEnter, 0.1f, 1f, false);
                AudioManager.Instance.EnterSlowMo();
            } else {
                AudioManager.Instance.Stop2D(GameSounds.Instance.slowMoEnter);
                AudioManager.Instance.ExitSlowMo();
            }
        }
    }

    public void GrayscaleEffect(bool isEnabled) {
        grayscale.enabled = isEnabled;
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the shift sees this frame's player position.
    /// </summary>
    void LateUpdate() {
        if (!IsShiftFullyEnabled) {
            return;
        }

        Vector3 newShift = CalculateNewShiftPos(shiftCenterPos, GlobalStorage.Instance.WorldData.PlayerSurvivor.transform.position);
        shiftTransform.position = Vector3.Lerp(shiftTransform.position, newShift, Time.deltaTime * SHIFT_LERP_SPEED);
    }

    /// <summary>
    /// Turns the player's signed offset from the rectangle center into a fraction clamped to -1..1,
    /// eases it, and scales it by half the extra range. With width 20 and xAxisShiftMultiplier 1.5,
    /// the X fraction reaches 1 at 15 minus the buffer from center, and full saturation moves the
    /// center by 20*0.5/2 = 5.
    /// </summary>
    Vector3 CalculateNewShiftPos(Vector3 centerPos, Vector3 playerPos) {
        Rect a = GetCameraAreaBounds(centerPos, playerPos);

        float offsetX = a.center.x - playerPos.x;
        // Rect.center.y holds the world Z center, since the rectangle's y is world Z.
        float offsetZ = (a.center.y - playerPos.z) + zAxisWorldPosCenterMagicShiftOffset;

        //-1,1 where 1 = playerPosX == focusCenter.x
        //-1 = player pos on the far left of camera, 1 is far right
        float percentageOfDistanceX = -offsetX / ((a.width * xAxisShiftMultiplier / 2f) - SurvivorController.AREA_BOUND_RIGHT_LEFT_BUFFER);

        //-1,1 where player pos equals center of the z Axis = 0
        //1 = top of the screen
        float percentageOfDistanceZ = 0f;
        percentageOfDistanceX = Mathf.Clamp(percentageOfDistanceX, -1f, 1f);
        // The sign of offsetZ picks which buffer shrinks the half-height, so the two sides of the
        // center can saturate at different distances.
        if (offsetZ <= 0f) {
            percentageOfDistanceZ = -offsetZ / ((a.height * zAxisShiftMultiplier / 2f) - SurvivorController.AREA_BOUND_BOTTOM_BUFFER);
        } else {
            percentageOfDistanceZ = -offsetZ / ((a.height * zAxisShiftMultiplier / 2f) - SurvivorController.AREA_BOUND_TOP_BUFFER);
        }
        percentageOfDistanceZ = Mathf.Clamp(percentageOfDistanceZ, -1f, 1f);

        EasingType easeToUse = EasingType.Sine;
        float px = Easing.EaseOut(percentageOfDistanceX, easeToUse);
        float pz = Easing.EaseOut(percentageOfDistanceZ, easeToUse);

        // Only the range beyond the base view can be shifted; a multiplier of 1 makes it zero and
        // leaves the center untouched.
        float shiftableMaxX = a.width * (xAxisShiftMultiplier - 1f);
        float shiftableMaxZ = a.height * (zAxisShiftMultiplier - 1f);

        float xAxisAdjust = px * (shiftableMaxX / 2f);
        float zAxisAdjust = pz * (shiftableMaxZ / 2f);

        Vector3 newPos = centerPos;
        newPos.x += xAxisAdjust;
        newPos.z += zAxisAdjust;
        return newPos;
    }

    /// <summary>
    /// Works out, from the base half-width and the extended half-width, a center X for the player's
    /// current X, logs the intermediate values, and returns camActiveCenter with only X replaced.
    /// </summary>
    Vector3 CalculateCenterBasedOnPlayerPos(Vector3 camActiveCenter, Vector3 playerPos) {
        Rect a = GetCameraAreaBounds(camActiveCenter, playerPos);

        float offsetX = -(a.center.x - playerPos.x);

        float halfWidth = (a.width / 2f) - SurvivorController.AREA_BOUND_RIGHT_LEFT_BUFFER;
        float halfAddedWidth = (a.width * xAxisShiftMultiplier / 2f) - SurvivorController.AREA_BOUND_RIGHT_LEFT_BUFFER;

        float distFromCenter = halfWidth + offsetX;

        float aboveOriginal = halfAddedWidth - distFromCenter;

        float percentageOfDistanceX = aboveOriginal / halfAddedWidth;

        float larger = Easing.EaseOutInverse(percentageOfDistanceX, EasingType.Sine);
        float smaller = Easing.EaseOut(percentageOfDistanceX, EasingType.Sine);
        float diffPercent = percentageOfDistanceX - larger;
        float diffPercent2 = larger / percentageOfDistanceX;

        aboveOriginal *= -smaller;

        Debug.Log("originalCamXOffset:" + offsetX + ", CamXOffset:" + aboveOriginal + ", percentageOfDistanceX:" + percentageOfDistanceX + ", uneased:" + larger
            + ", eased:" + smaller + ", percentDiff:" + diffPercent + ", percentDiffPercent:" + diffPercent2);

        Vector3 newPos = camActiveCenter;
        newPos.x = playerPos.x - aboveOriginal;

        return newPos;
    }
}
