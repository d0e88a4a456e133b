/*
 * Each frame eases the attached Light's intensity toward a random value between the minimum and
 * maximum brightness. It also places the light between its start position and a randomly jittered
 * copy of its current position. The two effects can be switched off separately.
 */
using UnityEngine;

public class LightFlickerCinematic : MonoBehaviour
{
	private Vector3 startPos;
	public float xRange;
	public float yRange;
	public float zRange;
	public float moveSpeed;
	
	public bool doFlicker = true;
	public float minBrightness = 0.5f;
    public float maxBrightness = 1.2f;
    public float flickerLevel = 10.0f;
	
	public bool doMoveJitter = true;
	
	
	void Start()
	{
		startPos = GetComponent<Light>().transform.position;
	}
	
	void Update ()
	{
		if(!GetComponent<Light>())
			return;
		
		if(doFlicker)
			GetComponent<Light>().intensity = Mathf.Lerp(GetComponent<Light>().intensity, Random.Range(minBrightness, maxBrightness), Time.deltaTime * flickerLevel);
		
		if(doMoveJitter)
		{
			Vector3 desiredPos = GetComponent<Light>().transform.position;
			
			desiredPos += new Vector3(Random.Range(-xRange, xRange), Random.Range(-yRange, yRange), Random.Range(-zRange, zRange));
			
			// Lerp clamps moveSpeed to 0–1. At 0 the light stays at startPos, and at 1 it takes
			// the jittered point, so offsets build up from frame to frame.
			GetComponent<Light>().transform.position = Vector3.Lerp(startPos, desiredPos,  moveSpeed);
		}
	}
}
