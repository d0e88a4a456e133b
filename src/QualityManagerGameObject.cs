/*
 * Keeps its object alive when new scenes load.
 */
using UnityEngine;

public class QualityManagerGameObject : MonoBehaviour {
	void Awake () {
		DontDestroyOnLoad (gameObject);
	}
}
