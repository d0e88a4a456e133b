using UnityEngine;

/// <summary>
/// Choice bubble for action choices. With an auto-close time the timer bar shrinks over that many
/// real seconds; ConversationController makes the automatic choice when it runs out.
/// </summary>
public class ActionBubble : OptionsBubble
{
	public Transform timerBar;

	private float autoCloseTime;
	private float timeLeft;

	public void SetupActionBubble(float autoCloseTimer, int choiceCount)
	{
		autoCloseTime = autoCloseTimer;
		timeLeft = autoCloseTimer;
		timerBar.gameObject.SetActive(autoCloseTimer > 0f);
		SetTimerBar(1f);
	}

	public override void ChoiceSelected(DialogEntryObject choice)
	{
		timeLeft = 0f;
		base.ChoiceSelected(choice);
	}

	protected override void ExtraUpdate()
	{
		if (timeLeft > 0f)
		{
			timeLeft = Mathf.Max(0f, timeLeft - TimeManager.RealDeltaTime);
			SetTimerBar(timeLeft / autoCloseTime);
		}
	}

	private void SetTimerBar(float fraction)
	{
		Vector3 scale = timerBar.localScale;
		scale.x = fraction;
		timerBar.localScale = scale;
	}
}
