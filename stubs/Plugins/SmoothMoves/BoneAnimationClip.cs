// Stand-in for a SmoothMoves animation clip: plain data the start sets on a BoneAnimation (name, length, wrap mode, layer, user triggers).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	[Serializable]
	public class BoneAnimationClip
	{
		public string name;
		public float length = 1f;
		public WrapMode wrapMode = WrapMode.Once;
		// Playing a clip stops the others on its layer only.
		public int layer;
		public List<BoneAnimationUserTrigger> userTriggers = new List<BoneAnimationUserTrigger>();
	}

	[Serializable]
	public class BoneAnimationUserTrigger
	{
		public float time;
		public string tag;
	}
}
