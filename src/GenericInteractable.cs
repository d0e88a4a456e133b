/*
 * Turns the survivor toward the object, runs the base perform, then re-shows the arrow for a
 * player when repeat use is allowed.
 */
using UnityEngine;

public class GenericInteractable : Interactable {

	public bool allowRepeatedInteraction = true;

	public override void Perform(SurvivorController performedBy)
	{
		performedBy.LookAtPosition(transform.position);
		//fire perform
		base.Perform(performedBy);

		if(allowRepeatedInteraction && gameObject.activeInHierarchy && performedBy.IsPlayer) {
			UIManager.instance.SetInteractArrowState(this, true, false);
		}
	}
}
