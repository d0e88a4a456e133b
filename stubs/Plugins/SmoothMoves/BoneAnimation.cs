// Stand-in for SmoothMoves' BoneAnimation: plays its clips by name, advances them each frame and fires each
// user trigger once per loop at its time; keeps which texture each swap shows. The start fills `clips`; Awake also lists them on the object's Animation.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);

	public class BoneAnimation : MonoBehaviour
	{
		public List<BoneAnimationClip> clips = new List<BoneAnimationClip>();

		private Dictionary<string, AnimationStateSM> states;
		private UserTriggerDelegate userTriggerDelegates;

		private Dictionary<string, AnimationStateSM> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationStateSM>();
					foreach (BoneAnimationClip clip in clips)
					{
						states[clip.name] = new AnimationStateSM { clip = clip };
					}
				}
				return states;
			}
		}

		// Null when there is no such clip.
		public AnimationStateSM this[string name]
		{
			get
			{
				AnimationStateSM state;
				States.TryGetValue(name, out state);
				return state;
			}
		}

		void Awake()
		{
			// The clips live in the Animation component in SmoothMoves, and the game checks them there.
			Animation animation = GetComponent<Animation>();
			if (animation == null)
			{
				animation = gameObject.AddComponent<Animation>();
			}
			foreach (BoneAnimationClip clip in clips)
			{
				if (animation[clip.name] == null)
				{
					animation.AddClip(new AnimationClip { name = clip.name, length = clip.length, wrapMode = clip.wrapMode }, clip.name);
				}
			}
		}

		public bool AnimationClipExists(string name)
		{
			return this[name] != null;
		}

		// Stops the other clips on its layer; a clip already playing goes on without rewinding.
		public void Play(string name)
		{
			AnimationStateSM state = this[name];
			if (state == null)
			{
				return;
			}
			foreach (AnimationStateSM other in States.Values)
			{
				if (other != state && other.clip.layer == state.clip.layer)
				{
					other.enabled = false;
				}
			}
			if (!state.enabled)
			{
				state.time = 0f;
				state.enabled = true;
			}
		}

		public void Stop(string name)
		{
			AnimationStateSM state = this[name];
			if (state != null)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void RegisterUserTriggerDelegate(UserTriggerDelegate userTriggerDelegate)
		{
			userTriggerDelegates += userTriggerDelegate;
		}

		public void UnregisterUserTriggerDelegate(UserTriggerDelegate userTriggerDelegate)
		{
			userTriggerDelegates -= userTriggerDelegate;
		}

		// What is drawn in place of each swapped texture (texture name → new texture name); the host reads it.
		public Dictionary<string, string> swappedTextures = new Dictionary<string, string>();

		// Swapping a texture back to itself shows the original again.
		public void SwapTexture(string atlasName, string textureName, string newAtlasName, string newTextureName)
		{
			if (atlasName == newAtlasName && textureName == newTextureName)
			{
				swappedTextures.Remove(textureName);
			}
			else
			{
				swappedTextures[textureName] = newTextureName;
			}
		}

		// The textures are named "<actor>_<bone>_<variant>" in lower case, so a bone shows those holding its name.
		public void RestoreBoneTexture(string boneName)
		{
			foreach (string textureName in new List<string>(swappedTextures.Keys))
			{
				if (textureName.Contains(boneName.ToLower()))
				{
					swappedTextures.Remove(textureName);
				}
			}
		}

		void Update()
		{
			foreach (AnimationStateSM state in new List<AnimationStateSM>(States.Values))
			{
				if (state.enabled)
				{
					Advance(state, Time.deltaTime * state.speed);
				}
			}
		}

		private void Advance(AnimationStateSM state, float deltaTime)
		{
			float length = state.clip.length;
			float from = state.time;
			float to = from + deltaTime;
			if (state.clip.wrapMode != WrapMode.Loop)
			{
				state.time = Mathf.Min(to, length);
				if (to >= length)
				{
					state.enabled = false;
				}
				FireTriggers(state.clip, from, state.time, to >= length);
				return;
			}
			while (length > 0f && to >= length)
			{
				FireTriggers(state.clip, from, length, true);
				from = 0f;
				to -= length;
			}
			state.time = to;
			FireTriggers(state.clip, from, to, false);
		}

		// Fires the triggers in [from, to), and at `to` itself when the clip reached its end.
		private void FireTriggers(BoneAnimationClip clip, float from, float to, bool includeEnd)
		{
			foreach (BoneAnimationUserTrigger trigger in clip.userTriggers)
			{
				if (trigger.time >= from && (trigger.time < to || (includeEnd && trigger.time <= to)) && userTriggerDelegates != null)
				{
					userTriggerDelegates(new UserTriggerEvent { tag = trigger.tag, spriteTransform = transform });
				}
			}
		}
	}
}
