/*
 * Adds survivor equip and unequip-weapon FSM events.
 */
using UnityEngine;

public class SurvivorAnimationController : CharacterAnimationController
{
	public void InitiateEquipWeapon()
	{
		fsm.SendEvent("EquipWeapon");
	}
	public void InitiateUnequipWeapon()
	{
		fsm.SendEvent("UnequipWeapon");
	}
}
