/*
 * Uses the base controller unchanged.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class JaguarAnimationController : CharacterAnimationController
{
}
