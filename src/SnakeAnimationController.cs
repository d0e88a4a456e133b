/*
 * Adds snake sink and rise FSM events.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class SnakeAnimationController : CharacterAnimationController
{
	public void InitiateSink()
	{
		fsm.SendEvent("Sink");
	}
	public void InitiateRise()
	{
		fsm.SendEvent("Rise");
	}
}
