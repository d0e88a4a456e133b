/*
 * Makes the camera sort transparent objects orthographically rather than by perspective distance.
 */
using UnityEngine;

public class CameraFlatPersp : MonoBehaviour
{
	private void Awake()
	{
		this.GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
	}
}
