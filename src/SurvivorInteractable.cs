/*
 * Makes a survivor talkable. SetConveration assigns a conversation group and ID, and a non-player
 * survivor counts as in range only while a conversation is available. Perform starts the
 * conversation on the main or pickups controller and stops the player's movement. It also turns
 * both characters toward each other, steps the player aside if too close, and marks the
 * conversation as used. SetFocusHeight positions the focus point from a height plus the survivor's
 * model height and remembers it so UpdateFocusHeight can reapply it.
 */
using UnityEngine;

public class SurvivorInteractable : Interactable 
{

	string conversationGroupName = string.Empty;
	/// <summary>
	/// -1 means no conversation is assigned.
	/// </summary>
	int conversationID = -1;
	bool hasHadConversation;

	bool useSecondaryConversationController;

	#region Init

	[SerializeField]
	SurvivorController survivorController;

	public SurvivorController SurvivorController
	{
		get{ return survivorController;}
	}

	#endregion

	#region Callbacks

	public override void OnEnable() 
	{
		base.OnEnable();
	}
	
	public override void OnDisable() 
	{
		base.OnDisable();
	}

	public override void RangeUpdate(){

		// Only non-player survivors are range checked here, and a player survivor's isInRange is
		// left untouched.
		if(!survivorController.IsPlayer)
		{
			RangeCheck();
			// Being near is not enough: the survivor only stays in range while a conversation can
			// actually start.
			if(IsInRange)
				isInRange = IsTalkAvailable;
		}


	}
	#endregion

	#region Conversation
	
	public int ConversationID
	{
		get{return conversationID;}
	}
	
	public string ConversationGroupName
	{
		get{ return conversationGroupName;}
	}
	
	public void SetConveration(string conversationGroupName, int conversationID, bool useSecondaryController)
	{
		this.conversationGroupName = conversationGroupName;
		this.conversationID = conversationID;
		useSecondaryConversationController = useSecondaryController;

		// The comparison ignores case, so any actor named "cat" gets a focus height of 1.
		if(survivorController.ActorObj.Name.ToLower() == "cat")
			SetFocusHeight(1);
	
	}
	
	public bool HasHadConversation
	{
		get{return hasHadConversation;}
		set{hasHadConversation = value;}
	}
	
	/// <summary>
	/// Is there a conversation triggered from this character - a playerGestureID, or is the convation in process?
	/// </summary>
	public bool IsTalkAvailable
	{
		get
		{
			ConversationController cc = GlobalStorage.Instance.ConversationController;
			
			if(useSecondaryConversationController)
				cc = GlobalStorage.Instance.PickupsConversationController;

			// Talk is refused while the chosen controller has this very conversation suspended.
			// Otherwise it needs an ID of 0 or more, no earlier conversation, and a survivor that
			// is not searching.
			if(cc.IsConversationSuspended && conversationID == cc.ActiveConvoObj.ID) 
				return false;

			if(conversationID >= 0 && !hasHadConversation && !survivorController.IsSearching)
			   return true;
		   
		   return false;
		}   
		   
	   // Assignments are discarded, and the getter always recomputes the value.
	   set{}
	}

	public void UpdateFocusHeight()
	{
		// Zero is treated as never set, so nothing is reapplied until a non-zero height has
		// arrived.
		if(lastIncomingFocusHeight != 0)
			SetFocusHeight(lastIncomingFocusHeight);
	}

	float lastIncomingFocusHeight;
	public void SetFocusHeight(float h)
	{
		if(focusPointTransform != null)
		{
			lastIncomingFocusHeight = h;

			float xMod = 0;
			// This name check is case-sensitive, unlike the one in SetConveration. E.g. h = 1.0
			// with modelAnimHeight 0.5 on a non-"Cat" object places the focus point at (1, 1.5,
			// z).
			if(h < 1.3f && this.gameObject.name != "Cat")
				xMod++;

			h += survivorController.modelAnimHeight;

			focusPointTransform.localPosition = new Vector3(xMod,h, focusPointTransform.localPosition.z);
		}
	}

	public override void Perform(SurvivorController performedBy)
	{
		base.Perform(performedBy);
		
		// Make sure actor can only be talked to when actually had a conversation

		if(IsTalkAvailable)
		{
			ConversationController cc = GlobalStorage.Instance.ConversationController;
			
			if(useSecondaryConversationController)
				cc = GlobalStorage.Instance.PickupsConversationController;

			cc.StartConversation(conversationGroupName, conversationID);

				
			// Disables movement on the world's player survivor whoever performed the action.
			GlobalStorage.Instance.WorldData.PlayerSurvivor.IsMovementEnabled = false;
			
			
			if(performedBy.IsPlayer)
			{
				survivorController.LookAtPosition(performedBy.transform.position);
				performedBy.LookAtPosition(this.transform.position);

					Debug.Log("Move Play out of the way, PlayerX:"+performedBy.transform.position.x+", Action on:"+this.transform.position.x);
					float distanceNeeded = 1.4f;
					// Worked example: player at x = 2.5 and survivor at x = 2 are 0.5 apart, under
					// 1.4. The player is on the right, so the target becomes x = 3.4.
					if(Mathf.Abs(performedBy.transform.position.x - this.transform.position.x) < distanceNeeded)
					{	
						Debug.Log("Move player out of the way");
						Vector3  playerPos = performedBy.transform.position;

						if(performedBy.transform.position.x > this.transform.position.x)
							playerPos.x = this.transform.position.x + distanceNeeded ;
						else
							playerPos.x = this.transform.position.x - distanceNeeded ;

						
						performedBy.SetlockCharacterFacingDelay(1);
						performedBy.SetTargetPos(playerPos);


					}
			}
			
			
			//// Don't auto-fire activation conversations anymore
			conversationID = -1;
			// With the ID cleared and hasHadConversation true, IsTalkAvailable stays false until
			// SetConveration gives a new ID and HasHadConversation is set back to false.
			hasHadConversation = true;
			
			UIManager.instance.SetInteractArrowState(this, false);
		}
		else
		{
            UIManager.instance.SetInteractArrowState(this, true);
		}
	}
	
	public void ClearConversation()
	{
		// Leaves the same end state as a successful Perform, without starting any conversation.
		conversationID = -1;
		hasHadConversation = true;
		UIManager.instance.SetInteractArrowState(this, false);
	}
	
	#endregion
}
