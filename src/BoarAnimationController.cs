/*
 * Adds boar-specific FSM events: pretzel start/end, snort and stun.
 */
using UnityEngine;

public class BoarAnimationController : CharacterAnimationController
{

	public void InitiatePretzelStart()
	{
		fsm.SendEvent("PretzelStart");
	}
	public void InitiatePretzelEnd()
	{
		fsm.SendEvent("PretzelEnd");
	}
	public void InitiateSnort()
	{
		fsm.SendEvent("Snort");
	}
	public void InitiateStun()
	{
		fsm.SendEvent("Stun");
	}
}
