using UnityEngine;
using System.Collections.Generic;

namespace Situations
{
	/// <summary>
	/// Inventory status situation action object - checks the quantity of an item(s)
	/// </summary>
	public class InventoryStatusSituationActionObject : SituationActionObjectWithEvents
	{
		//Keyword for this action
		public const string SHORT_NAME = "inventoryStatus";
        //Event that triggers when we contain specified item
        private const string EVENT_ON_CONTAINS = "onContains";

        //Event that triggers when the inventory changes
		private const string EVENT_ON_INVENTORY_CHANGED = "onInventoryChanged";
	
		//List of items we are checking
		private List<InventoryStatusItemSituationObject> itemList;
		
		private List<InventoryStatusItemSituationObject> remainingItems = new List<InventoryStatusItemSituationObject>();
		
		public bool isRemoval = false;
		public bool isAdd = false;

        public string survivorName = string.Empty;
		/// <summary>
		/// Initializes a new instance of the <see cref="Situations.InventoryStatusSituationActionObject"/> class with a unique action ID.
		/// </summary>
		/// <param name='id'>
		/// unique ID
		/// </param>
		public InventoryStatusSituationActionObject(string id) : base(id)
		{
			//nothing
		}
		
		/// <summary>
		/// Sets the list of items to check.
		/// </summary>
		/// <param name='itemList'>
		/// List of items to check.
		/// </param>
		public void SetItemList(List<InventoryStatusItemSituationObject> itemList)
		{
			this.itemList = itemList;
		}
		
		/// <summary>
		/// Execute this action with the arg1 value retreived from the last action's output.
		/// </summary>
		/// <param name='arg1Value'>
		/// Value to use for macro replacement
		/// </param>
        public override void ExecuteAction(string arg1Value)
        {
            Debug.Log("NO LONGER EXISTS");
        }
        protected override void SetupEvents(string eventType, bool addListener, object evaluatedTarget)
        {
            Debug.Log("NO LONGER EXISTS");
        }

        private void ItemWasGained(PickupableItem item, int quantity)
        {
            Debug.Log("NO LONGER EXISTS");
        }

        /// <summary>
        /// Would raise onInventoryChanged, but nothing subscribes it.
        /// </summary>
        private void GotChange()
        {
            HandleEventOccurring(EVENT_ON_INVENTORY_CHANGED, string.Empty);
        }
		
		private void InventoryWasChanged()
		{
            Debug.Log("NO LONGER EXISTS");
		}
		
		/// <summary>
		/// Searches remainingItems, which nothing fills, so this returns null; first match
		/// wins on duplicate IDs.
		/// </summary>
		private InventoryStatusItemSituationObject GetItemObject(string id)
		{
			foreach(InventoryStatusItemSituationObject obj in remainingItems)
			{
				if (obj.ID == id)
				{
					return obj;				
				}
			}
			return null;
		}
		
		/// <summary>
		/// Gets the short name of the action.
		/// </summary>
		/// <returns>
		/// The short action name.
		/// </returns>
		public override string GetShortActionName()
		{
			return SHORT_NAME;
		}
	  
		
	}
}
