// Stand-in for 2D Toolkit's tk2dUIManager: the UI singleton and its list of UI cameras.
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	private static tk2dUIManager instance;
	private static List<tk2dUICamera> allCameras = new List<tk2dUICamera>();

	public bool InputEnabled = true;

	// Finds the scene's manager or creates one.
	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(tk2dUIManager)) as tk2dUIManager;
				if (instance == null)
				{
					instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
				}
			}
			return instance;
		}
	}

	public static tk2dUIManager Instance__NoCreate
	{
		get { return instance; }
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(this);
		}
	}

	public static void RegisterCamera(tk2dUICamera cam)
	{
		allCameras.Add(cam);
	}

	public tk2dUICamera GetCameraByIndex(int index)
	{
		return allCameras[index];
	}

	public void ClearAllCameras()
	{
		allCameras.Clear();
	}
}
