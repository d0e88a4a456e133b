/*
 * Moves a thrown item from where it was launched onto its target and lines its impact point up
 * with the target. It turns the item from its launch angle toward the target's angle as the flight
 * progresses. On arrival it sticks to the target or is dropped as a physics pickup. SetTarget must
 * run before the first Update, because MoveForward reads the target, start pose and progress it
 * stores. OnTargetReached fires once the item has been stuck or dropped.
 */
using UnityEngine; 
using System;
public class Projectile : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Optional child marking the point that should touch the target; when unset, the item's own
	/// pivot is used.
	/// </summary>
	[SerializeField] Transform projectileImpactPoint;

	private Transform target;
	[SerializeField] bool isSticky;

	private float speedToTarget = 30;
		
	private Attackable attackable;
	public Action<Projectile> OnTargetReached;

	/// <summary>
	/// Pulls the landing point 0.1 toward the camera on z so the item draws in front of the target.
	/// </summary>
	private Vector3 zOffset = new Vector3(0,0,-0.1f);

	private Vector3 flyingDir;

	private Vector3 startingPos;
	private Vector3 startingRot;
	/// <summary>
	/// Highest fraction of the flight covered so far; it keeps the rotation from turning back when
	/// the target moves away.
	/// </summary>
	private float prevPercentageToDest;
	
	#endregion

	#region Properties

	public Transform Target
	{
		get
		{
			return target;
		}
	}

	public Attackable Attackable
	{
		get
		{
			return attackable;
		}
	}
	
	#endregion

	#region Custom Functions

	/// <summary>
	/// Records the launch pose and direction and resets progress, so it must run when the item is
	/// released.
	/// </summary>
	public void SetTarget(Transform target, Attackable attackable)
	{
		this.target = target;
		this.attackable = attackable;

		flyingDir = (target.position - transform.position).normalized;

		startingPos = transform.position;
		startingRot = transform.eulerAngles;
		prevPercentageToDest = 0;
	}

	private void Update()
	{
	    MoveForward();
	}

	/// <summary>
	/// Multiplies local scales up the parent chain, component by component, ignoring rotation; for
	/// example, a child at scale 2 under a parent at 0.5 gives 1.
	/// </summary>
	public static Vector3 GetWorldScale(Transform transform)
	{
		Vector3 worldScale = transform.localScale;
		Transform parent = transform.parent;
		
		while(parent != null)
		{
			worldScale = Vector3.Scale(worldScale,parent.localScale);
			parent = parent.parent;
		}
		
		return worldScale;
	}

	/// <summary>
	/// Called every frame from Update; it recomputes the destination because the target may move.
	/// </summary>
	public void MoveForward()
	{
		var step = speedToTarget * Time.deltaTime;

		Vector3 destination;

		if(projectileImpactPoint!= null) {

			// Offset from impact point to pivot; adding it to the target's position puts the
			// impact point, not the pivot, on the target.
			Vector3 offset = transform.position - projectileImpactPoint.position + zOffset;
			if (attackable != null) {
				// A target mirrored by negative x scale flips which side the impact point sits on,
				// so the x offset is mirrored too.
				if (attackable.transform.localScale.x < 0) {
					offset.x = -offset.x;
				}
			}
			destination = target.position + offset;

		} else {
			destination = target.position +  zOffset;
		}


		// Steps at most 30 units per second without overshooting.
		transform.position = Vector3.MoveTowards(transform.position, destination, step);

		//rotation
		float distance = Vector3.Distance(transform.position, destination);
		float distanceStart = Vector3.Distance(startingPos, destination);
		// Fraction of the starting distance covered; for example, a start of 10 and a current
		// distance of 4 gives 0.6.
		float percentageToDest = (distanceStart - distance) / distanceStart;
		
		if(percentageToDest < prevPercentageToDest) {
			percentageToDest = prevPercentageToDest;
		} else {
			prevPercentageToDest = percentageToDest;
		}

		float newAngle = Mathf.LerpAngle(startingRot.z, target.eulerAngles.z, percentageToDest);		
		transform.eulerAngles = new Vector3(0, 0, newAngle);
		///rotation

		if (distance <= 0.01f)
		{
			// The destination is recomputed after the move so the final snap uses the target's
			// current position.
			if(projectileImpactPoint!= null) {

				Vector3 offset = transform.position - projectileImpactPoint.position + zOffset;
				if (attackable != null) {
					if (attackable.transform.localScale.x < 0) {
						offset.x = -offset.x;
					}
				}
				destination = target.position + offset;
				
			} else {
				destination = target.position +  zOffset;
			}

			transform.position = destination;
			TargetReached();
		}
	}
	
	/// <summary>
	/// Disabling the component stops Update, so arrival handling runs only once.
	/// </summary>
	private void TargetReached()
	{
		enabled = false;

		// Sticking needs all three checks: the item must be sticky, there must be an attackable
		// target, and that target must accept projectiles.
		if (isSticky && attackable != null && attackable.WillProjectilesStick)
			Stick();
		else
			DropItem(true);
		
		if (OnTargetReached != null)
		    OnTargetReached(this);

		
	}

	private void Stick()
	{
		for(Transform tar = target.transform; tar != null; tar = tar.parent)
			{
			}

		// Parenting makes the item follow the target; scale is then reset to 1 while keeping its x
		// sign, so the item keeps facing the same way.
		transform.parent = target;
		if(transform.localScale.x < 0)
		{
			transform.localScale = new Vector3(-1,1,1);
		}
		else
		{
			transform.localScale = new Vector3(1,1,1);

		}
		// After one second, the stuck item falls off without a bounce.
		TimeManager.Invoke(StickComplete, 1);
	}

	private void StickComplete()
	{
		DropItem(false);
	}

	private void DropItem(bool withBounce)
	{
		// The item is put under a new dropped-item object at its current pose, so the pickup holds
		// the item as its visual.
		GameObject obj = Instantiate(Resources.Load("Prefabs/Items/DroppedItem",typeof(GameObject)), transform.position, transform.rotation) as GameObject;
		transform.parent = obj.transform;
		if(transform.localScale.x < 0)
		{
			transform.localScale = new Vector3(-1,1,1);
		}
		else
		{
			transform.localScale = new Vector3(1,1,1);
			
		}
		
		DroppedItemInteractable droppedItem = obj.GetComponent<DroppedItemInteractable>();
		droppedItem.ManuallyCreateVisualObject(gameObject);
		droppedItem.SetAutoDestoryWhenPickedUp(true);

		// Set unique ID for weapons, or else they will spawn again on scene load
		Weapon weapon = GetComponent<Weapon>();
		if (weapon != null) {
			droppedItem.gameObject.name = weapon.ID + "Drop";
			droppedItem.gameObject.AddComponent<UniqueWorldElement>();
		}

		Rigidbody droppedBody = obj.GetComponent<Rigidbody>();
		var torque = 600;
		// A bounce spins the item and knocks it back against its flight with a force of 30 / 10 =
		// 3, but only when it hit an attackable; a fall from sticking only gets a small spin.
		if (withBounce)
		{
			if (attackable != null) {
				droppedBody.AddRelativeTorque(new Vector3(0, 0, torque * 0.4f), ForceMode.Impulse);
				droppedBody.AddForce(flyingDir * -speedToTarget / 10, ForceMode.Impulse);
			}
		}
		else
		{
			droppedBody.AddRelativeTorque(new Vector3(0, 0, torque * 0.01f), ForceMode.Impulse);
		}
	}

	#endregion
}
