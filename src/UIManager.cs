/*
 * Scene-wide UI hub, reachable through the static instance set in Awake. It drives the
 * WorldUIOverlayManager by hand, calling ManualUpdate in Update and ManualLateUpdate in
 * LateUpdate. It hands out a fixed pool of guide arrows keyed by target ID, and it keeps the
 * interact arrows fetched from the overlay manager. Each frame, only the arrow nearest its
 * interactable is enabled, plus a drop-off arrow in one case. InteractWithClosestArrow acts on
 * that nearest arrow. ReadyForButton is a cooldown other UI uses to debounce action presses.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIManager : MonoBehaviour {
    #region Unity Callbacks
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () 
	{
		fullscreenMessage.gameObject.SetActive(false);
		this.WorldUIOverlayManager.Setup(uiCamera, GlobalStorage.Instance.WorldData.MainCameraController.Cam);
	}
	
	// Update is called once per frame
	void Update () 
	{		
		if(buttonTimer>0)
		{
			// The cooldown counts down with TimeManager.RealDeltaTime.
			buttonTimer -= TimeManager.RealDeltaTime;
		}
		this.WorldUIOverlayManager.ManualUpdate();
		// Runs after ManualUpdate each frame, so enabled states follow the current distances.
		RefreshClosestInteractArrow();


	}
	void LateUpdate()
	{
		this.WorldUIOverlayManager.ManualLateUpdate();
	}
    #endregion

	public WorldUIOverlayManager WorldUIOverlayManager
	{
		get{ return worldUIOverlayManager;}
	}

	public GuideArrow AddGuideArrow(string addTo)
	{
		// Only one guide per target ID; a duplicate only logs a warning and returns null.
		if(!GuideArrowExistsOnTarget(addTo))
		{
			GameObject target = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(addTo);
			GuideArrow guide = GetUnusedGuideArrow();
			if(guide != null)
			{
				// If the lookup found nothing, the null GameObject clears the guide, so it stays
				// available.
				guide.SetTargetFromGameobject(target);
				return guide;
			}
			else
			{
				Debug.LogError("Can't add guide arrow to "+addTo+", there are no arrows available!");
			}
		}
		else
		{
			Debug.LogWarning("Guide arrow already exists on "+addTo+", doing nothing.");
		}
		return null;
	}
	private bool GuideArrowExistsOnTarget(string target)
	{
		foreach(GuideArrow arrow in guideArrows)
		{
			if(arrow.TargetName == target)
			{
				return true;
			}
		}
		return false;
	}
	public void RemoveGuideArrow(string removeFrom)
	{		
		foreach(GuideArrow arrow in guideArrows)
		{
			// Every guide with a matching name is cleared, not just the first.
			if(arrow.TargetName == removeFrom)
			{
				arrow.SetTarget((Transform)null);

			}
			
		}
	}
	public void ClearAllGuideArrows()
	{
		foreach(GuideArrow arrow in guideArrows)
		{
			arrow.SetTarget((Transform)null);		
		}
	}
	private GuideArrow GetUnusedGuideArrow()
	{
		foreach(GuideArrow arrow in guideArrows)
		{
			if(arrow.IsAvailable())
			{
				return arrow;
			}
		}
		return null;
	}
	public void SetInteractArrowState(Interactable interactable,bool state, bool invisible=false)
	{
	
		InteractArrow arrow = GetActiveArrowForInteractable(interactable);
		if(state == true)
		{			
			if(arrow!= null)
			{
				arrow.SetInvisible(invisible);
			}
			else
			{
				arrow = worldUIOverlayManager.FetchInteractArrow();
				arrow.AttachTo(interactable,invisible);
			}	
			// Keeps each arrow in the list at most once.
			if(!activeArrows.Contains(arrow))
			{
				activeArrows.Add(arrow);
			}
		}
		else if(arrow!=null)
		{
			arrow.Detach();
			if(activeArrows.Contains(arrow))
			{
				activeArrows.Remove(arrow);
			}
			// The detached arrow goes back to the overlay manager's pool.
			worldUIOverlayManager.ReleaseInteractArrow(arrow);
		}
	}

	private InteractArrow GetActiveArrowForInteractable(Interactable interactable)
	{
		for(int i = 0; i < activeArrows.Count;i++)
		{
			if(activeArrows[i].AttachedTo == interactable)
			{
				return activeArrows[i];
			}
		}
		return null;
	}
	private void RefreshClosestInteractArrow()
	{
		InteractArrow closest = null;
		float shortestRange = Mathf.Infinity;
		InteractArrow closestDropOff = null;
		for(int i = 0; i < activeArrows.Count; i++)
		{
			InteractArrow current = activeArrows[i];
			// Strict less-than keeps the earliest arrow among equal distances; an arrow at
			// Infinity never becomes closest.
			if(current.AttachedTo.ShortestDistance < shortestRange)
			{
				closest = current;
				shortestRange = current.AttachedTo.ShortestDistance;
			}
		}
		closestInteractArrow = closest;

        
        // When the nearest arrow is an invisible Interact, the nearest drop interactable other
        // than it is enabled as well, so two arrows can be lit at once.
        if(closestInteractArrow !=null && closestInteractArrow.IsInvisible && closestInteractArrow.AttachedTo.InteractionType == Interactable.InteractionTypes.Interact)
		{
			shortestRange = Mathf.Infinity;
			for(int i = 0; i < activeArrows.Count; i++)
			{
				InteractArrow current = activeArrows[i];

				if(current.AttachedTo.IsDropInteract && current.AttachedTo.ShortestDistance < shortestRange
				   && current != closestInteractArrow)
				{
					closestDropOff = current;
					shortestRange = current.AttachedTo.ShortestDistance;
				}
			}
		}

		for(int i = 0; i < activeArrows.Count; i++)			
		{
			activeArrows[i].SetEnabledState(activeArrows[i] == closest || activeArrows[i]==closestDropOff);		

		}		
	}

	public void InteractWithClosestArrow()
	{
		if(closestInteractArrow != null)
		{
			if(closestInteractArrow.AttachedTo != null)
			{
				// Interaction starts only when the nearest interactable is in range.
				if(closestInteractArrow.AttachedTo.IsInRange)
				{
					GlobalStorage.Instance.WorldData.PlayerSurvivor.InitiateInteract(closestInteractArrow.AttachedTo);
				}
			}
		}
	}
	public void AdjustBubbleTimescale(float t)
	{
		// A speed of 1/t means t = 2 plays the pop-in animations at half speed; t = 0 gives an
		// infinite speed through float division.
		worldUIOverlayManager.actionBubble.GetComponent<Animation>()["ActionBubbleAppear"].speed = 1/t;
		worldUIOverlayManager.dialogBubble.popInAnimation.GetComponent<Animation>()["DialogBubblePopIn"].speed = 1/t;
		worldUIOverlayManager.optionsBubble.GetComponent<Animation>()["OptionsBubblePopIn"].speed = 1/t;
	}
	#region Private Variables -------------------------------------->
	[SerializeField]
	private WorldUIOverlayManager worldUIOverlayManager;
	private InteractArrow closestInteractArrow;
	List<InteractArrow> activeArrows = new List<InteractArrow>();
	private Camera gameCamera;
	private float buttonTimer;
	#endregion Private Variables ----------------------------------->
	#region Public Variables --------------------------------------->
	public GuideArrow[] guideArrows;	
	public Camera uiCamera;
	public static UIManager instance;
	public bool ReadyForButton
	{
		get { return buttonTimer <=0;}
		// false starts a 0.6 s cooldown during which ReadyForButton reads false; true ends it at
		// once.
		set { if(value){ buttonTimer = 0;} else{ buttonTimer = 0.6f;} }
	}
	[SerializeField]
	private FullscreenMessage fullscreenMessage;
	public FullscreenMessage FullscreenMessage
	{
		get{ return fullscreenMessage;}
	}
	#endregion Public Variables ------------------------------------>
}
