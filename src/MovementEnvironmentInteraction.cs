/*
 * Shakes this object around its local Z axis when a collider whose rigidbody has a
 * MovementComplexController enters its trigger. It uses a GoKit tween for shakeTime seconds, then
 * tweens back to the rotation captured in Awake over half that time. isInteractionInProgress
 * blocks new shakes until the return tween completes.
 */
using UnityEngine;

public class MovementEnvironmentInteraction : MonoBehaviour
{
	[SerializeField]private float shakeTime;
	[SerializeField]private float zAxisRotShake;
	
	/// <summary>
	/// Rest rotation, captured once in Awake; every shake returns here.
	/// </summary>
	private Vector3 localEuler;
	
	private bool isInteractionInProgress;

	private void Awake(){

		localEuler = transform.localEulerAngles;
	}

	private void OnTriggerEnter(Collider c){
		
		if(c.attachedRigidbody != null && c.attachedRigidbody.GetComponent<MovementComplexController>() != null && !isInteractionInProgress){
			
			Interact();
		}
	}
	
	private void Interact(){
		
		isInteractionInProgress = true;
		
		if(shakeTime > 0.0f){
			GoTween tween = Go.to(transform, shakeTime,
			                      new GoTweenConfig().shake(new Vector3(0, 0, zAxisRotShake), GoShakeType.Eulers, 1, true));
			tween.setOnCompleteHandler(ShakeComplete);
		}
	}
	
	private void ShakeComplete(AbstractGoTween tween){
		
		if(shakeTime > 0.0f){
			Go.to(transform, shakeTime / 2.0f,
			      new GoTweenConfig().localRotation(localEuler).onComplete(t => isInteractionInProgress = false));
		}
		else{
			transform.localEulerAngles = localEuler;
			isInteractionInProgress = false;
		}
	}
}
