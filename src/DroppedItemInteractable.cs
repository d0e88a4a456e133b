using System;
using UnityEngine;

/// <summary>
/// Ground pickup that wraps a PickupableItem; the visual is cloned from the assigned item unless
/// one is supplied by hand.
/// </summary>
public class DroppedItemInteractable : Interactable {

	[SerializeField]
	private PickupableItem item;
	public PickupableItem Item { get { return item; }}

	public Action<DroppedItemInteractable> OnPickedUp;

	private GameObject visualObject;

	[SerializeField]
	private bool autoCreateItem = true;
	[SerializeField]
	private bool destroyWhenPickedUp = true;

	private void Start()
	{
		if(item != null && autoCreateItem) {
			AutoCreateVisualObject();
		}
	}

	public void SetAutoDestoryWhenPickedUp(bool val)
	{
		destroyWhenPickedUp = val;
	}

	public void SetAndCreateItem(PickupableItem item)
	{
		this.item = item;
		// Stops Start from cloning a second visual on top of this one.
		autoCreateItem = false;
		AutoCreateVisualObject();
	}

	private void AutoCreateVisualObject()
	{
		// After cloning, item points to the copy, not the original prefab.
		visualObject = Instantiate(item.gameObject, transform.position, transform.rotation) as GameObject;

		//put it under us
		visualObject.transform.parent = transform;
		//put it directly on us
		visualObject.transform.localPosition = Vector3.zero;
		//set it to our rotation
		visualObject.transform.localEulerAngles = Vector3.zero;

		item = visualObject.GetComponent<PickupableItem>();

		// The wrapper collider is switched off only when the item has its own physics colliders;
		// otherwise it stays on to keep the pickup reachable.
		if(item.DoPhysicsCollidersExist()) {
			//disable our collider, unless the object we dropped has no physics collider
			GetComponent<Collider>().enabled = false;
			//re-enable item physics collider after we just downshifted its
			item.EnableAllPhysicsColliders();
		}
	}

	public void ManuallyCreateVisualObject(GameObject visualObject)
	{
		this.visualObject = visualObject;

		// Stops Start from cloning a second visual on top of the supplied one.
		autoCreateItem = false;
		item = visualObject.GetComponent<PickupableItem>();

		if(item.DoPhysicsCollidersExist()) {
			//disable our collider, unless the object we dropped has no physics collider
			GetComponent<Collider>().enabled = false;
			//re-enable item physics collider after we just downshifted its
			item.EnableAllPhysicsColliders();
		}
	}

	protected override void RangeCheck()
	{
		// Items that cannot be picked by the player are never in range.
		if(item.IsPlayerPickable) {
			base.RangeCheck();
		} else {
			isInRange = false;
		}
	}

	public override void Perform(SurvivorController performedBy)
	{
		performedBy.LookAtPosition(transform.position);
		performedBy.SurvivorAnimController.InitiatePickup();

		//fire perform
		base.Perform(performedBy);
		//grab weapon stuff
			//only if we have a valid weapon script in our child and the attacker doesnt have a weapon
		Weapon weapon = GetComponentInChildren<Weapon>();
		if(weapon != null) {
			Debug.Log("picked up a weapon");
			Attacker attack = performedBy.GetComponent<Attacker>();
			// An attacker that already has a weapon keeps it; the picked weapon is not set up.
			if(!attack.DoesHaveWeapon) {
				//set the weapon on as well
				performedBy.SetupWeapon();
			}
		}
		AudioManager.Instance.Play(transform.position, GameSounds.Instance.pickupItem, 1, 1, false);

		// Listeners run before the object is disabled or destroyed, so they can still read Item.
		if(OnPickedUp != null) {
			OnPickedUp(this);
		}

		if(!destroyWhenPickedUp) {
			gameObject.SetActive(false);
		} else {
			Destroy(gameObject);
		}

	}
}
