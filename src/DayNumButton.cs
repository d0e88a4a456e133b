using UnityEngine;

/// <summary>
/// No behavior.
/// </summary>
public class DayNumButton : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
