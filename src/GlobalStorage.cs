using UnityEngine;

/// <summary>
/// Keeps the world data and the conversation and situation controllers across scene loads.
/// Instance creates the storage object on first use; no_instantiate_instance never does.
/// </summary>
public class GlobalStorage : MonoBehaviour
{
	private static GlobalStorage instance;

	private WorldData worldData = new WorldData();

	public static GlobalStorage Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject storageObj = new GameObject("GlobalStorage");
				DontDestroyOnLoad(storageObj);
				instance = storageObj.AddComponent<GlobalStorage>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Compares equal to null when there is no storage object or it has been destroyed.
	/// </summary>
	public static GlobalStorage no_instantiate_instance
	{
		get { return instance; }
	}

	public WorldData WorldData
	{
		get { return worldData; }
	}

	public ConversationController ConversationController { get; private set; }
	public ConversationController PickupsConversationController { get; private set; }
	// The spelling is the one every caller uses.
	public SituationController SitutationController { get; private set; }

	public void SetConversationController(ConversationController conversationController)
	{
		ConversationController = conversationController;
	}

	public void SetPickupsConversationController(ConversationController conversationController)
	{
		PickupsConversationController = conversationController;
	}

	public void SetSitutationController(SituationController situationController)
	{
		SitutationController = situationController;
	}
}
