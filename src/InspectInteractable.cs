using UnityEngine;

public class InspectInteractable : Interactable {

	[SerializeField]
	private bool canInspectMultipleTimes;

	public override void Perform(SurvivorController performedBy)
	{
		//fire perform
		base.Perform(performedBy);
	
		//only here instead of above, will do these actions since this is a 'playeronly conversation system'
		performedBy.LookAtPosition(transform.position);

		if(performedBy.IsPlayer) {
			// Key is "Interactable_" plus the current situation's group name, with the GameObject
			// name as the entry.
			bool conversationSuccess = GlobalStorage.Instance.PickupsConversationController.StartConversation("Interactable_" + SituationController.currBaseSituation.ConversationGroupName, gameObject.name);
			if(conversationSuccess) {
				//disable the player
				GlobalStorage.Instance.WorldData.PlayerSurvivor.IsMovementEnabled = false;
				//listen for the complete
				GlobalStorage.Instance.PickupsConversationController.GetActiveConversation().OnComplete += InteractableConversationComplete;
			}
		}

		//here we disable further usage
		if(!canInspectMultipleTimes) {
			// Disabling runs OnDisable, which hides the arrow; the pending conversation callback
			// still fires.
			enabled = false;
		}
	}

	/// <summary>
	/// Unsubscribes first so a reused conversation does not call this again.
	/// </summary>
	private void InteractableConversationComplete(ConversationObject convoObj) {
		convoObj.OnComplete -= InteractableConversationComplete;
		GlobalStorage.Instance.WorldData.PlayerSurvivor.IsMovementEnabled = true;
		if(canInspectMultipleTimes) {
			UIManager.instance.SetInteractArrowState(this, true, false);
		} else {
			UIManager.instance.SetInteractArrowState(this, false, false);
		}
	}
}
