/*
 * Steers this rigidbody toward the SurvivorController found in Start. When the short forward ray
 * is clear it pushes along followTargeting's forward, re-aiming at the target once the turn delay
 * expires. When the ray is blocked it turns and resets that delay. It does nothing while the
 * player is directly ahead.
 */
using UnityEngine;

public class PathFind : MonoBehaviour
{
	public Transform target;
	public Transform followTargeting;
	
	private float timeUntilFollow;
	public float speed = 20f;
	public float rotateSpeed = 10f;
	
	private float frontRayDist = 1f;
	private float sideRayDist = 2f;
	private int direction = -1;
	
	private void Start(){
		
		Debug.Log("PathFind is being used");
		SurvivorController sc = GameObject.FindObjectOfType(typeof(SurvivorController)) as SurvivorController;
		target = sc.transform;
	}
	
	private void LateUpdate(){
		
		timeUntilFollow -= Time.deltaTime;
		
		if(IsPlayerAhead()){
			return;
		}
		
		if(IsClearAhead()){
			
			if(timeUntilFollow <= 0f){
				followTargeting.LookAt(target);
			}
			
			// With speed 20 and a 0.02 s frame, the force is 20 × 0.02 × 500 = 200.
			GetComponent<Rigidbody>().AddForce(followTargeting.forward * speed * Time.deltaTime * 500);
		}
		else{
			
			if(Physics.Raycast(transform.position, followTargeting.right, sideRayDist)){
				
				// Integer Random.Range excludes the max, so direction becomes -1, 0 or 1; 0 stops
				// the turn.
				direction = Random.Range(-1, 2);
			}
			
			if(Physics.Raycast(transform.position, -followTargeting.right, sideRayDist)){
				
				direction = Random.Range(-1, 2);
			}
			
			followTargeting.Rotate(Vector3.up, 90 * rotateSpeed * Time.smoothDeltaTime * direction);
			
			timeUntilFollow = 1.3f;
		}
	}
	
	private bool IsClearAhead(){
		
		return !Physics.Raycast(transform.position, followTargeting.forward, frontRayDist);
	}
	
	private bool IsPlayerAhead(){
		
		RaycastHit hit;
		if(Physics.Raycast(transform.position, followTargeting.forward, out hit, frontRayDist)){
			if(hit.collider.attachedRigidbody && hit.collider.attachedRigidbody.gameObject.name == "PlayerSurvivor"){
				return true;
			}
		}
		return false;
	}
}
