/*
 * Keeps its object across scene loads and writes the fixed build number into a child TextMesh
 * label.
 */
using UnityEngine;
public class Watermark : MonoBehaviour {
	const int buildNum = 6535;
	TextMesh tm;
	void Awake() {
		DontDestroyOnLoad(gameObject);
		tm = transform.FindChild("WatermarkText").GetComponent<TextMesh>();
		tm.text = "PRE_RELEASE_BUILD_" + buildNum;
	}
}
