/*
 * An interactable that ignores range checks until its linked Attackable dies. When performed, it
 * drops each configured item near itself, optionally spawns a replacement object, and deactivates
 * itself. Each dropped item reports back when it is picked up, and once the list of outstanding
 * items is empty, OnLooted fires.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Creates a bunch of items (DroppedItemInteractable) when activated
/// </summary>
public class LootInteractable : Interactable
{
	[SerializeField]
	PickupableItem[] spawnWhenKilled;

	[SerializeField]
	Attackable	enableOnAttackableDeath;

	[SerializeField]
	GameObject replacementPrefab;

	List<DroppedItemInteractable>	droppedItems;

	// Delegate callback when item is looted
	public System.Action			OnLooted;

	public override void Awake()
	{
		base.Awake();

		if(enableOnAttackableDeath != null)
		{
			Debug.LogWarning("Find a better way to disable collider");
		}
		// With range checks off it cannot be reached for interaction until Death switches them
		// back on.
		isRangeCheckEnabled = false;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Requires enableOnAttackableDeath to be assigned. Pairing this with OnDisable keeps Death
		// attached only while the object is active.
		enableOnAttackableDeath.OnDeath += Death;
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		enableOnAttackableDeath.OnDeath -= Death;
	}

	void Death(Attackable item)
	{
		Debug.LogWarning("Find a better way to disable collider on death");
		isRangeCheckEnabled = true;
	}


	public override void Perform(SurvivorController performedBy)
	{
		base.Perform(performedBy);

		// Setup an instance in world
		GameObject itemPrefab = Resources.Load("Prefabs/Items/DroppedItem")as GameObject;

		// A fresh list for each Perform, which ItemLooted counts down as items are collected.
		droppedItems = new List<DroppedItemInteractable>();
		PickupableItem item;
		GameObject go;
		DroppedItemInteractable interactable;
		float spreadOut = 1;

		// Spawn the items
		foreach(PickupableItem is_ in spawnWhenKilled)
		{
			// Each drop sits half a unit further forward than the last (0.5, 1.0, 1.5…) and up to
			// one unit to either side, e.g. the third item is 1.5 units forward.
			go = Instantiate(itemPrefab, this.transform.position + Vector3.forward*spreadOut*.5f + Vector3.right*Random.Range(-1f,1f),Quaternion.identity) as GameObject;
			// A copy of the configured item is parented under the dropped-item object and centred
			// on it.
			item = Instantiate(is_, Vector3.zero, Quaternion.identity) as PickupableItem;
			item.transform.parent = go.transform;
			item.transform.localPosition = Vector3.zero;

			interactable = go.GetComponent<DroppedItemInteractable>();
			interactable.SetAndCreateItem(is_);
			interactable.OnPickedUp += ItemLooted;
			droppedItems.Add(interactable);
			spreadOut++;
		}


		if(replacementPrefab != null)
		{
			Instantiate(replacementPrefab, this.transform.position, Quaternion.identity);
		}
		
		
		// Deactivating triggers OnDisable, which detaches Death. The pickup callbacks on the
		// dropped items stay attached.
		gameObject.SetActive(false);
		
		
	}

	/// <summary>
	/// Callback on item pickup
	/// </summary>
	/// <param name="item"></param>
	void ItemLooted(DroppedItemInteractable item)
	{
		// Contains guards the removal, and the handler is detached from each item after its first
		// pickup report.
		if(droppedItems.Contains(item))
			droppedItems.Remove(item);
		
		item.OnPickedUp -= ItemLooted;

		if(droppedItems.Count == 0)
		{
			Debug.Log("All items picked up, firing OnLooted");
			if(OnLooted != null)
				OnLooted();
		}

	}
}
