using UnityEngine;

namespace Situations
{
	/// <summary>
	/// Inventory status item situation object - holds item quantity and ID used for Situations - specifically for inventory status goal.
	/// </summary>
	public class InventoryStatusItemSituationObject
	{
		//Unique ID of this item
		public string ID{get; private set;}
		//Desired quantity of this item
		public int Quantity{get; private set;}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Situations.InventoryStatusItemSituationObject"/> class with an ID and quantity.
		/// </summary>
		/// <param name='id'>
		/// Unique item ID.
		/// </param>
		/// <param name='quanity'>
		/// Item quantity.
		/// </param>
		public InventoryStatusItemSituationObject(string id, int quanity)
		{
			ID = id;
			Quantity = quanity;
		}
		
		/// <summary>
		/// Sets the quantity.
		/// </summary>
		/// <param name='quantity'>
		/// Quantity level of item.
		/// </param>
		public void SetQuantity(int quantity)
		{
			Quantity = quantity;
		}
	}
}
