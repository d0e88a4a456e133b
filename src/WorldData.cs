/*
 * Holds shared state for the loaded world. This includes the survivors and the player among them,
 * references to the conversation, situation and variable systems, the weather manager, the main
 * camera and the active scene. It also holds a registry of unique world elements keyed by string
 * ID and a list of sheen updaters. The systems are injected through setter methods rather than
 * found by this class. The survivor lookups depend on SetSurvivors having been called first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class WorldData
{
    int playerSurvivorID;
	SurvivorController playerSurvivor;
	Dictionary<int, SurvivorController> survivorsLookup;
	/// <summary>
	/// Keyed by each element's ID as given; the first element registered for an ID wins.
	/// </summary>
	Dictionary<string, UniqueWorldElement> uniqueWorldElements = new Dictionary<string, UniqueWorldElement>();
    List<SheenUpdater> sheens = new List<SheenUpdater>();
    /// <summary>
    /// Starts at -1, meaning no day has been saved yet.
    /// </summary>
    public int LastSavedDay = -1;
    public List<SaveDayStartVariableState> DayStartVariableStates = new List<SaveDayStartVariableState>();
    #region Properties
    public SurvivorController PlayerSurvivor
	{
		get
		{
			return this.playerSurvivor;
		}
	}
	
	public List<SurvivorController> Survivors
	{
		get;
		private set;
	}
	
	public List<WorldUnit> WorldUnits
	{
		get;
		private set;
	}
	
	public ConversationSystem ConversationSystem
	{
		get;
		private set;
	}
	
	public SituationSystem SituationSystem
	{
		get;
		private set;
	}
	
	public VariableSystem VariableSystem
	{
		get;
		private set;
	}
	
	public WeatherManager WeatherManager
	{
		get;
		private set;
	}
	
	public CameraController MainCameraController
	{
		get;
		private set;
	}

	public WorldScene ActiveWorldScene
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Rebuilds the actor ID lookup from the new list. The first survivor marked as player becomes
	/// the player, and later ones are only logged. A duplicate actor ID makes Dictionary.Add throw.
	/// If no survivor is marked as player, the final lookup of -1 throws KeyNotFoundException.
	/// </summary>
	public void SetSurvivors(List<SurvivorController> survivors)
	{
		this.Survivors = survivors;
        this.playerSurvivorID = -1;
        this.survivorsLookup = new Dictionary<int, SurvivorController>();
        for (int i = 0; i < this.Survivors.Count; i++)
        {
            ActorObject actorObject = this.Survivors[i].ActorObj;
            if (actorObject.IsPlayer)
            {
                if (this.playerSurvivorID < 0)
                {
                    this.playerSurvivorID = actorObject.ID;
                }
                else
                {
                    Debug.LogError("Can not have more than one actor marked as player");
                }
            }
            this.survivorsLookup.Add(actorObject.ID, this.Survivors[i]);
        }
        this.playerSurvivor = this.survivorsLookup[this.playerSurvivorID];
    }
	
	public Transform SurvivorContainer
	{
		get;
		private set;
	}
	
	public void SetSurvivorContainer(Transform container)
	{
		this.SurvivorContainer = container;
	}
	
	public void SetWeatherManager(WeatherManager weatherManager)
	{
		this.WeatherManager = weatherManager;
	}
	
	public void SetConversationSystem(ConversationSystem conversationSystem)
	{
		this.ConversationSystem = conversationSystem;
	}
	
	public void SetSituationSystem(SituationSystem situationSystem)
	{
		this.SituationSystem = situationSystem;
	}
	
	public void SetVariableSystem(VariableSystem variableSystem)
	{
		this.VariableSystem = variableSystem;
	}
	
	public void SetMainCameraController(CameraController mainCameraController)
	{
		this.MainCameraController = mainCameraController;
	}
	
    public void SetActiveWorldScene(WorldScene worldScene)
    {
        this.ActiveWorldScene = worldScene;
    }

    public void AddSheenUpdater(SheenUpdater sheen)
    {
        if (!sheens.Contains(sheen))
        {
            sheens.Add(sheen);
        }
    }

    /// <summary>
    /// Applies the state to every live sheen. Destroyed entries, which compare equal to null, are
    /// gathered and removed after the loop so the indices do not shift during it.
    /// </summary>
    public void SetSheenState(bool state)
    {
        List<SheenUpdater> toRemove = new List<SheenUpdater>();

        if (sheens.Count > 0)
        {
            for (int i = 0; i < sheens.Count; i++)
            {
                if (sheens[i] != null)
                {
                    sheens[i].SetState(state);
                }
                else
                {
                    toRemove.Add(sheens[i]);
                }
            }
        }

        if (toRemove.Count > 0)
        {
            for (int i = 0; i < toRemove.Count; i++)
            {
                sheens.Remove(toRemove[i]);
            }
        }
    }

	#endregion

    #region UniqueWorldElements
	/// <summary>
	/// Returns false and keeps the existing entry when the ID is already registered.
	/// </summary>
	public bool AddUniqueWorldElement(UniqueWorldElement uniqueWorldElement)
	{
		if (uniqueWorldElements.ContainsKey(uniqueWorldElement.ID))
			return false;
		uniqueWorldElements.Add(uniqueWorldElement.ID, uniqueWorldElement);
		return true;
	}
	
	/// <summary>
	/// Removes an entry only if this exact instance is the one registered. It returns false, and
	/// logs an error, when a different element holds the ID.
	/// </summary>
	public bool RemoveUniqueWorldElement(UniqueWorldElement uniqueWorldElement)
	{
		if (uniqueWorldElements.ContainsKey(uniqueWorldElement.ID))
		{
			if (uniqueWorldElements[uniqueWorldElement.ID] == uniqueWorldElement)
				uniqueWorldElements.Remove(uniqueWorldElement.ID);
			else
			{
				Debug.LogError("Something really wrong has happened trying to remove an item that shares the same key/id");
				return false;
			}
		}
		else 
		{
			return false;
		}
		return true;
	}
	
	public UniqueWorldElement GetUniqueWorldElementByID(string id, bool isResultExpected = true)
	{
		UniqueWorldElement result = null;
		// The query is lowercased, so it only matches elements registered under a lowercase ID. A
		// miss logs only when a result is expected and then returns null.
		if(!uniqueWorldElements.TryGetValue(id.ToLower(), out result)) {
			if (isResultExpected)
				Debug.LogError("Unique World Element ID:" + id + ", could not be found");
		}
		return result;
	}

	/// <summary>
	/// When the element is missing, an error is logged here as well as in
	/// GetUniqueWorldElementByID, and null is returned.
	/// </summary>
	public GameObject GetGameObjectByUniqueWorldElementID(string id)
	{
		GameObject gameObject = null;
		UniqueWorldElement uniqueWorldElement = GetUniqueWorldElementByID(id);
		if (uniqueWorldElement != null)
			gameObject = uniqueWorldElement.gameObject;
		else
			Debug.LogError("Unique World Element:" + id + " could not be found");
		return gameObject;
	}
	
	/// <summary>
	/// Expects the element to exist, because GetComponent is called on the returned object
	/// directly.
	/// </summary>
	public SurvivorController GetSurvivorControllerByUniqueWorldElementID(string id)
	{
		return GetGameObjectByUniqueWorldElementID(id).GetComponent<SurvivorController>();
	}
	
	public SurvivorInteractable GetSurvivorInteractableByUniqueWorldElementID(string id)
	{
		return GetGameObjectByUniqueWorldElementID(id).GetComponent<SurvivorInteractable>();
	}
	
	
	/// <summary>
	/// Throws KeyNotFoundException for an actor ID that SetSurvivors did not register.
	/// </summary>
	public SurvivorController GetSurvivorControllerByActorID(int actorID)
	{
		return survivorsLookup[actorID];
	}
	
	/// <summary>
	/// Linear scan that returns the first survivor whose actor name matches exactly, or null if
	/// none matches.
	/// </summary>
	public SurvivorController GetSurvivorControllerByActorName(string actorName) {
		for(int i = 0; i < Survivors.Count; i++) {
			if(Survivors[i].ActorObj.Name == actorName) {
				return Survivors[i];
			}
		}
		return null;
	}
    #endregion
}
