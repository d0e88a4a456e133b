/*
 * A plain holder pairing a pickupable item with a quantity.
 */
using UnityEngine;

public class StoredItem
{
	public int quantity;
	public PickupableItem item;

	public StoredItem(PickupableItem _item, int _quantity)
	{
		item = _item;
		quantity = _quantity;
	}
}
