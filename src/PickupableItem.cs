/*
 * Keeps its physics colliders disabled from Awake until EnableAllPhysicsColliders is called, and
 * derives an ID from the object's name.
 */
using UnityEngine;

/// <summary>
/// Base Pickupable Item Class
/// </summary>
public class PickupableItem : MonoBehaviour
{
	[SerializeField] Collider[] physicsColliders;
	[SerializeField] bool isPlayerPickable = true;

	public bool IsPlayerPickable
	{
		get{ return isPlayerPickable;}
	}

	public bool DoPhysicsCollidersExist()
	{
		return physicsColliders.Length > 0;
	}



	void Awake()
	{
		foreach(Collider c in physicsColliders)
		{
			c.enabled = false;
		}
	}

	public void EnableAllPhysicsColliders()
	{
		foreach(Collider c in physicsColliders)
		{
			c.enabled = true;
		}
	}


	//DERIVED
	public string ID
	{
		get
		{
			if(this.gameObject.name.EndsWith("Weapon"))
				return this.gameObject.name;
			
			// Names ending in "Weapon" are used whole. Any other name loses its last four
			// characters whatever they are, so "RopeItem" gives "Rope", and a name shorter than
			// four characters makes Remove throw.
			return this.gameObject.name.Remove(this.gameObject.name.Length-"Item".Length);
		}
	}
}
