/*
 * Hooks each survivor's pick-up and drop events in Start, then forwards only those whose item lies
 * inside the collider's bounds on x and z, ignoring height. Only survivors in the list at Start
 * are hooked.
 */
using System;
using UnityEngine;

/// <summary>
/// Sits beside TriggerEvents on a trigger object and reports draggable items that a survivor
/// drops inside its collider's area (x and z) or picks up from it.
/// </summary>
public class DraggableItemDropZone : MonoBehaviour
{
	public Action<DraggableItemInteractable> OnDraggablePickedUp;
	public Action<DraggableItemInteractable> OnDraggableDropped;

	void Start()
	{
		if (GlobalStorage.Instance.WorldData.Survivors != null)
		{
			foreach (SurvivorController survivor in GlobalStorage.Instance.WorldData.Survivors)
			{
				survivor.OnPickedUpDraggable += DraggablePickedUp;
				survivor.OnDroppedDraggable += DraggableDropped;
			}
		}
	}

	void OnDestroy()
	{
		// no_instantiate_instance is read here so that teardown never creates a new storage
		// object.
		if (GlobalStorage.no_instantiate_instance != null && GlobalStorage.Instance.WorldData.Survivors != null)
		{
			foreach (SurvivorController survivor in GlobalStorage.Instance.WorldData.Survivors)
			{
				if (survivor != null)
				{
					survivor.OnPickedUpDraggable -= DraggablePickedUp;
					survivor.OnDroppedDraggable -= DraggableDropped;
				}
			}
		}
	}

	void DraggablePickedUp(DraggableItemInteractable item)
	{
		if (OnDraggablePickedUp != null && IsInZone(item))
		{
			OnDraggablePickedUp(item);
		}
	}

	void DraggableDropped(DraggableItemInteractable item)
	{
		if (OnDraggableDropped != null && IsInZone(item))
		{
			OnDraggableDropped(item);
		}
	}

	bool IsInZone(DraggableItemInteractable item)
	{
		Bounds bounds = GetComponent<Collider>().bounds;
		Vector3 pos = item.transform.position;
		// Edges count as inside. Example: with bounds x 0..4, z 0..2, an item at (4, 9, 1) is in
		// the zone.
		return pos.x >= bounds.min.x && pos.x <= bounds.max.x && pos.z >= bounds.min.z && pos.z <= bounds.max.z;
	}
}
