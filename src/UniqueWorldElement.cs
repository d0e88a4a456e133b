using UnityEngine;

/// <summary>
/// Registers the GameObject under its lower-cased name in the world data used for saving. Names
/// that differ only in case collide.
/// </summary>
public class UniqueWorldElement : MonoBehaviour
{
	private string id;
	public string ID
	{
		get { return id; }
	}

	private bool isAddedToList = false;
	[SerializeField]
	private bool isManualListInclusion = false;
	public bool IsManualListInclusion
	{
		get { return isManualListInclusion; }
	}

	/// <summary>
	/// Must run before Awake. If it runs after, Awake will already have registered the element and
	/// an error is logged. A manual element is only registered through ManualAddToList.
	/// </summary>
	public void SetAsManualListInclusion()
	{
		id = gameObject.name.ToLower();
		if(wasAwakeCalled)
		{
			Debug.LogError("Execution order broken awake was fired first");
		}
		isManualListInclusion = true;
	}

	private bool wasAwakeCalled = false;
	void Awake()
	{
		wasAwakeCalled = true;

		if (!isManualListInclusion)
		{
			id = gameObject.name.ToLower();

			if (!isAddedToList)
			{
				AddToList();
			}
		}

		// Registration happens first, so elements that start disabled are still in the list.
		if (disableOnAwake)
		{
			gameObject.SetActive(false);
		}
	}

	public bool disableOnAwake = false;//Writing this so all the prefabs can be added at the start of the game before disabling them (this is important because of asset compile order) HACK ALERT

	public void ManualAddToList()
	{
		if(!isAddedToList)
		{
			AddToList();
		}
		else
		{
			Debug.LogError("Can't add to list, already added");
		}
	}

	public void ManualRemoveFromList()
	{
		if (isAddedToList)
		{
			RemoveFromList();
		}
		else
		{
			Debug.LogError("Can't remove from list already removed");
		}
	}

	private void AddToList()
	{
		bool success = GlobalStorage.Instance.WorldData.AddUniqueWorldElement(this);//Add this to the list of active world elements (used for serialization)

		if (success)
		{
			isAddedToList = true;
		}
		else
		{
			// On failure isAddedToList stays false, so a later ManualAddToList can retry.
			Debug.LogError("Unique World Element ID was not unique id:" + id + ", GameObject:" + name);
		}
	}

	private void RemoveFromList()
	{
		// When no storage instance exists, nothing is removed and isAddedToList stays true.
		if (GlobalStorage.no_instantiate_instance != null)
		{
			bool success = GlobalStorage.Instance.WorldData.RemoveUniqueWorldElement(this);//Remove this from the list of active world elements (used for serialization)

			if (success)
			{
				isAddedToList = false;
			}
			else
			{
				Debug.LogError("Could not find unique world element of id:" + id + " to remove");
			}
		}
	}

	/// <summary>
	/// Unregisters first and does not re-register. The ID changes only if the removal succeeded.
	/// </summary>
	public void ManuallySetID(string newID)
	{
		if(isAddedToList)
		{
			if (GlobalStorage.Instance.WorldData.RemoveUniqueWorldElement(this))
			{
				isAddedToList = false;
			}
		}

		if (!isAddedToList)
		{
			id = newID.ToLower();
		}
		else
		{
			Debug.LogError("ID has already been added to unique world element list");
		}
	}

	void OnDestroy()
	{
		if (isAddedToList && GlobalStorage.no_instantiate_instance != null)
		{
			RemoveFromList();
		} 
	}
}
