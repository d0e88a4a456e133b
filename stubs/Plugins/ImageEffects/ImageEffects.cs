// Stand-ins for the Standard Assets camera image effects the camera code switches on and off: state only.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
}

public class ColorCorrectionCurves : MonoBehaviour
{
}

public class GrayscaleEffect : MonoBehaviour
{
}

public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
	public bool extraBlur = false;
}

public class TwirlEffect : MonoBehaviour
{
	public float angle = 50f;
}
