using UnityEngine;

public class GlobeTimer : MonoBehaviour {
	public Transform globeDial;
	
	void Update() {
		//0 + (-60) so that PI piece is at 12 at the start of the day
		float rotationOffset = 0.0f;

		//at night, angle is 0
		float dialRotation = 0;
		if(GameTimeManager.DayPhase == GameTimeManager.DayPhases.Day) {
			// Sweeps from -60 at day start to -360 at day end, which matches the 0 used at night.
			dialRotation = -60 + rotationOffset + (GameTimeManager.PercentageThroughDayPhase * -300);
		}
		else {
			dialRotation = rotationOffset + 0;
		}

		globeDial.eulerAngles = new Vector3(0, 0, dialRotation);
	}
}
