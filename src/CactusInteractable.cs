/*
 * Lets a survivor pick fruit one piece at a time. Perform plays the pick animation and counts the
 * click at once. Pick runs 0.3 seconds later through TimeManager, hides the next fruit and
 * advances its own index.
 */
using UnityEngine;

public class CactusInteractable : Interactable
{
	public Transform[] fruitTransforms;
	public int growDelayInGameHours = 5;
	private int pickedIndex = 0;
	private int clickedIndex = 0;

	public PickupableItem itemScript;
	public bool canGrowBack;
	public Animation animateWhenPicked;

	public override void Awake()
	{
	}

	public override void Perform(SurvivorController performedBy)
	{
		// clickedIndex counts clicks ahead of the delayed Pick, so once every fruit has a click
		// queued, further interactions do nothing.
		if(clickedIndex < fruitTransforms.Length) { 
			base.Perform(performedBy);
			performedBy.LookAtPosition(transform.position);

			performedBy.SurvivorAnimController.InitiatePick();

			//need to wait until 'amount of time into animation'
			TimeManager.Invoke(Pick, 0.3f);

			clickedIndex++;
			// After the last fruit is clicked, the arrow stays hidden because base.Perform already
			// turned it off.
			if(clickedIndex >= fruitTransforms.Length) {
				Debug.LogWarning("Find a better way to disable collider");
			} else {
				//reactivate the interact arrow since we can still pick
				UIManager.instance.SetInteractArrowState(this, true, false);
			}
		}
	}

	public void Pick()
	{
		if(animateWhenPicked != null) {
			animateWhenPicked.Play();
		}

		fruitTransforms[pickedIndex].gameObject.SetActive(false);

		pickedIndex++;
	}

	private void AddFruit()
	{
		if(pickedIndex > 0) {
			pickedIndex--;
			clickedIndex--;
			fruitTransforms[pickedIndex].gameObject.SetActive(true);

			Debug.LogWarning("Find a better way to enable/disable collider");
		}
	}
}
