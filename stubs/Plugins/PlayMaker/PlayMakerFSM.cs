// Stand-in for PlayMaker's PlayMakerFSM: holds the FSM's bool variables, and sends each event on to the clip its prefab maps it to.
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using SmoothMoves;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	[Serializable]
	public class EventClip
	{
		public string eventName;
		public string clipName;
	}

	public FsmVariables FsmVariables = new FsmVariables();

	// Set by the start: which clip each event plays.
	public List<EventClip> eventClips = new List<EventClip>();

	// Plays the mapped clip on the BoneAnimation on this object or below, else on this object's Animation.
	public void SendEvent(string eventName)
	{
		foreach (EventClip map in eventClips)
		{
			if (map.eventName != eventName)
			{
				continue;
			}
			BoneAnimation boneAnimation = GetComponentInChildren<BoneAnimation>();
			if (boneAnimation != null)
			{
				boneAnimation.Play(map.clipName);
			}
			else if (GetComponent<Animation>() != null)
			{
				GetComponent<Animation>().Play(map.clipName);
			}
		}
	}
}
