// Stand-in for 2D Toolkit's tk2dUICamera: marks a camera that casts UI input.
using UnityEngine;

public class tk2dUICamera : MonoBehaviour
{
	public Camera HostCamera
	{
		get { return GetComponent<Camera>(); }
	}
}
