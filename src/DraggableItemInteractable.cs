using UnityEngine;

public class DraggableItemInteractable : Interactable {

	public Transform groundPoint;
	public Collider colliderToDisable;

	public bool isBeingHeld;
	public bool isBeingDragged;
	private Transform previousParent;
	private float heightWhenPickedUp;
	private SurvivorController currentHolder;
	public bool doPickupAnimation = true;


	/// <summary>
	/// Runs only when held and dragging agree: both false picks up, both true drops. While the
	/// delayed parenting is pending, held is true and dragged is false, so presses are ignored.
	/// </summary>
	public override void Perform(SurvivorController performedBy)
	{
		if((isBeingHeld && isBeingDragged) ||
		   (!isBeingHeld && !isBeingDragged)) {

			isBeingHeld = !isBeingHeld;
			//ignore collision for dragged item
			colliderToDisable.enabled = !isBeingHeld;

			AudioManager.Instance.Play(performedBy.transform, GameSounds.Instance.pickupItem, 1, 1, false);

			if(isBeingHeld) {
				performedBy.LookAtPosition(transform.position);
				if(doPickupAnimation) {
					performedBy.SurvivorAnimController.InitiatePickup();
				}
				currentHolder = performedBy;
				isBeingDragged = false;
				// Parenting waits 0.3 real seconds; isBeingDragged turns true only then.
				TimeManager.InvokeRealtime(DoParenting, 0.3f);
			} else {
				isBeingDragged = false;
				//set parent to our old parent
				transform.parent = previousParent;
				//move the object back to the height it had when picked up
				transform.localPosition = 
					new Vector3(transform.localPosition.x,
					            heightWhenPickedUp,
					            transform.localPosition.z);
				            	
				//put back the same scale as held version
				transform.localScale = performedBy.transform.localScale;
				transform.localEulerAngles = Vector3.zero;

				//fire drop change event
				currentHolder.DoDraggableEvent(this, false);
				currentHolder = null;
				isInRange = false;
				UIManager.instance.SetInteractArrowState(this, false, false);
			}
		}
	}

	/// <summary>
	/// While an NPC holds the item the player can never target it; while the player holds it, it is
	/// always in range at distance 0 so it can be dropped.
	/// </summary>
	public override void RangeUpdate()
	{
		if(isBeingHeld &&
		    currentHolder != GlobalStorage.Instance.WorldData.PlayerSurvivor) {
			//setting this to false because otherwise a bunch of weirdness happens.
			isInRange = false;
			shortestDistance = float.PositiveInfinity;
		} else if(!isBeingHeld) {
			base.RangeUpdate();
		} else {
			//default to true
			isInRange = true;
			shortestDistance = 0;
		}
	}

	private void DoParenting()
	{
		isBeingDragged = true;
		//set the parent to the character's hand
		previousParent = transform.parent;
		// Saved so the drop can put the item back at the height it had in its old parent.
		heightWhenPickedUp = transform.localPosition.y;

		transform.parent = currentHolder.DefaultMountTransform;
		transform.localPosition = Vector3.zero;

		//set scale back to default
		transform.localScale = Vector3.one;

		UIManager.instance.SetInteractArrowState(this, true, true);
		//fire drop change event
		currentHolder.DoDraggableEvent(this, true);
	}

	public override void ManualLateUpdate()
	{
		base.ManualLateUpdate();
		//only do this when actually dragging
		if(isBeingDragged) {


			//need to use realtimesincestartup to figure out where we are in real time
			bool isCorrectlyAligned = false;
			float timeEntered = Time.realtimeSinceStartup;

			// Tilts the item in 0.01 degree steps until its ground point is within 0.01 of world y
			// 0, giving up after 0.1 real seconds, so one frame can stall up to that long.
			while(!isCorrectlyAligned) {
				float yDist = transform.TransformPoint(groundPoint.localPosition).y;

				if(yDist < -0.01f) {
					transform.localEulerAngles += Vector3.forward * 0.01f;
				} else if(yDist > 0.01f) {
					transform.localEulerAngles -= Vector3.forward * 0.01f;
				} else {
					isCorrectlyAligned = true;
				}

				if((Time.realtimeSinceStartup - timeEntered) > .1f) {
					isCorrectlyAligned = true;
					Debug.LogError("DraggableItemInteractable timed out, the ground point is probably in a bad spot.");
				}
			}
		}
	}
}
