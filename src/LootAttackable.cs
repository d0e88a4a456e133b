using UnityEngine;


/// <summary>
/// An Attackable that can be looted, with items to spawn and a skeleton for props and animals.
/// </summary>
public class LootAttackable : Attackable
{
	[SerializeField]
	private GameObject droppedItemPrefab = null;
	[SerializeField]
	private PickupableItem[] spawnWhenKilled = null;
	[SerializeField]
	private GameObject skeleton = null;
	[SerializeField]
	private MovementController movementController = null; //we need to cancel the moving now

	//for props and animals
	public Collider lootClickable;
	public tk2dUIUpDownHoverButton lootUiUpDownHoverItem;
	/// <summary>
	/// Raised once the loot has been taken.
	/// </summary>
	public System.Action OnLooted;
	
}
