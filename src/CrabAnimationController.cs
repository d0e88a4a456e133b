/*
 * Adds a crab attack-loop FSM event.
 */
using UnityEngine;

public class CrabAnimationController : CharacterAnimationController
{

	public void InitiateAttackLoop()
	{
		fsm.SendEvent("AttackLoop");
	}
}
