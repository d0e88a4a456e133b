// Stand-in for SmoothMoves' UserTriggerEvent, what a clip's user trigger passes to its listeners.
// Global namespace: the game names it both with and without `using SmoothMoves`, so the game must not declare its own.
using UnityEngine;

public class UserTriggerEvent
{
	public string tag;
	public Transform spriteTransform;
}
