/*
 * Holds the menu and intro audio clips, and publishes the most recently awoken instance through
 * the static Instance field so other code can reach them.
 */
using UnityEngine;

public class MenuSounds : MonoBehaviour
{
	public AudioClip menuClick;
	public AudioClip menuBack;
	public AudioClip menuScroll;
	
	public AudioClip planeCrash;
	public AudioClip planeEngine;

	public AudioClip suitcaseSwingOpen;
	public AudioClip suitcaseSwingClosed;


	public static MenuSounds Instance;
	void Awake()
	{
		 Instance = this;
	}
	
}
