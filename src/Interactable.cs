/*
 * Base for objects a player survivor can act on. Each frame, Update runs RangeUpdate, which calls
 * RangeCheck and tells UIManager to show or hide the interact arrow only when the in-range result
 * changes. LateUpdate forwards to ManualLateUpdate for subclasses. Perform hides the arrow and
 * raises OnPerform.
 */
using System;
using UnityEngine;

public abstract class Interactable : MonoBehaviour {

	public enum InteractionTypes {
		Interact,
		Inspect,
		Talk
	}
	#region members
	[SerializeField]
	private bool isDropInteract;
	[SerializeField]
	private InteractionTypes interactionType = InteractionTypes.Inspect;
	[SerializeField]
	private Collider interactableCollider;

	protected bool isInRange;

	public Transform focusPointTransform;
	[SerializeField]
	private Vector3 focusPositionOffset;

	public Action<Interactable, SurvivorController> OnPerform;
	#endregion

	#region properties
	public InteractionTypes InteractionType { get { return interactionType; } }
	public bool IsDropInteract { get { return isDropInteract; } }
	public Vector3 FocusPositionOffset { get { return focusPositionOffset; } }

	public bool IsInRange { get { return isInRange; } }
	
	protected float shortestDistance = Mathf.Infinity;
	public float ShortestDistance { get { return shortestDistance; } }

	protected bool isRangeCheckEnabled = true;
	#endregion

	/// <summary>
	/// Falls back to this object's Collider and its own transform when the inspector fields are
	/// empty; a subclass that overrides Awake must call it to get these defaults.
	/// </summary>
	public virtual void Awake()
	{
		//find the default collider
		if(interactableCollider == null) {
			//assumes mixed use. We only want the main collider, hence this is called 'regular collider/non-trigger'
			interactableCollider = GetComponent<Collider>();
		}
		if(focusPointTransform == null) {
			focusPointTransform = transform;
		}

	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
		// Clearing isInRange here means re-enabling starts out of range, so the next RangeUpdate
		// that finds the player close shows the arrow again.
		if(UIManager.instance != null) {
			isInRange = false;
			UIManager.instance.SetInteractArrowState(this, false, false);
		}
	}

	public virtual void Perform(SurvivorController performedBy)
	{
		UIManager.instance.SetInteractArrowState(this, false, false);

		if (OnPerform != null) {
			OnPerform(this, performedBy);
		}
	}

	// Update is called once per frame
	private void Update()
	{
		RangeUpdate();
	}

	private void LateUpdate()
	{
		ManualLateUpdate();
	}

	public virtual void ManualLateUpdate()
	{
		//default blank
	}

	public virtual void RangeUpdate()
	{
		// Comparing before and after limits UI calls to range transitions rather than every frame.
		if(isRangeCheckEnabled) {
			bool isInRangeBefore = isInRange;

			RangeCheck();

			if(isInRangeBefore != isInRange) {
					UIManager.instance.SetInteractArrowState(this, isInRange, false);
			}
		}
	}

	protected virtual void RangeCheck()
	{
		//default reset
		isInRange = false;
		SurvivorController survivor = GlobalStorage.Instance.WorldData.PlayerSurvivor;
		shortestDistance = Mathf.Infinity;

		// With no player survivor, isInRange and shortestDistance keep the reset values above.
		if (survivor != null) {
			if(survivor.IsInteractEnabled) {
				Vector3 survivorPosition = survivor.transform.position;
				Vector3 colliderPosition = interactableCollider.transform.position;
				float rangeToCheck = survivor.GeneralInteractionRange;
				//get position and range

				//Get the distance vectors from the character to the different points, and then find which distance is lower
				Vector3 closetPoint = interactableCollider.ClosestPointOnBounds(survivorPosition);
				float shortestDistancePointVec = Vector3.Distance(closetPoint, survivorPosition);
				float distancePointVec = Vector3.Distance(colliderPosition, 
				                                          survivorPosition);
				// Uses the nearer of the bounds surface point and the collider's pivot: a player 3
				// from the surface and 5 from the pivot, with range 4, gives distance 3 and is in
				// range.
				shortestDistance = Mathf.Min(shortestDistancePointVec, distancePointVec);

				//check if its closer than range
				isInRange = shortestDistance < rangeToCheck;
			} else {
				shortestDistance = Mathf.Infinity;
				isInRange = false;
			}
		}	
	}


}
