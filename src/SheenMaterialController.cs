using UnityEngine;

public class SheenMaterialController : MonoBehaviour {

	const string SHEEN_MAT_TIME_REAL_VAR_NAME = "_TimeReal";

	[SerializeField] private Material originalSheenMat;
	private Material sheenMat;

	public Material SheenMat
	{
		get { return sheenMat; }
	}

	public static SheenMaterialController instance;	// quick and dirty reference to the script

	// Use this for initialization
	void Awake () 
	{
		// Works on a copy so that setting _TimeReal never changes the shared material asset.
		sheenMat = Instantiate( originalSheenMat );

		// The first instance stays in the static field; later ones still animate their own copy.
		if (instance == null)
		    instance = this;
	}

	void OnDestroy () 
	{
		// The copy is this controller's own, so it goes with it.
		Destroy( sheenMat );
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Real time ignores timeScale, so the sheen keeps moving while paused; 3 s of real time
		// advances it by about 1.
		sheenMat.SetFloat( SHEEN_MAT_TIME_REAL_VAR_NAME, Time.realtimeSinceStartup * 0.333f );
	}
}
