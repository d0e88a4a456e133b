// Stand-in for Unity's legacy Animation and the Animator (UnityEngine): played states advance their time each frame; no pose is applied.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		// Unity derives the length from the clip's curves; here the start or a test sets it.
		public float length { get; set; }
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public float weight;
		public bool enabled;
		public WrapMode wrapMode;

		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		// Replaced, never changed in place, so a field-by-field copy keeps its own list.
		[SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];
		[SerializeField] private string[] m_ClipNames = new string[0];
		[NonSerialized] private Dictionary<string, AnimationState> states;
		[NonSerialized] private bool started;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return States.TryGetValue(name, out s) ? s : null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States.Values)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		// As in Unity, a state that is already playing is not rewound.
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState s in States.Values)
				if (s != state && s.enabled)
					StopState(s);
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values)
				StopState(s);
		}

		/// <summary>
		/// Does nothing here; in Unity, Sample applies the animation states as they stand to the
		/// object at once.
		/// </summary>
		public void Sample() { }

		public void AddClip(AnimationClip clip, string newName)
		{
			m_Clips = Append(m_Clips, clip);
			m_ClipNames = Append(m_ClipNames, newName);
			if (states != null)
				states[newName] = NewState(newName, clip);
		}

		internal override void EngineUpdate()
		{
			if (!started)
			{
				started = true;
				if (playAutomatically && !isPlaying)
					Play();
			}
			foreach (AnimationState s in States.Values)
			{
				if (!s.enabled)
					continue;
				s.time += Time.deltaTime * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
				{
					if (s.length > 0f)
						s.time = ((s.time % s.length) + s.length) % s.length;
				}
				else if (mode == WrapMode.ClampForever)
					s.time = Mathf.Clamp(s.time, 0f, s.length);
				else if (s.time >= s.length || s.time < 0f)
					StopState(s);
			}
		}

		private static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		private Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					if (clip != null)
						states[clip.name] = NewState(clip.name, clip);
					for (int i = 0; i < m_Clips.Length; i++)
						states[m_ClipNames[i]] = NewState(m_ClipNames[i], m_Clips[i]);
				}
				return states;
			}
		}

		private static AnimationState NewState(string name, AnimationClip clip)
		{
			AnimationState s = new AnimationState();
			s.name = name;
			s.clip = clip;
			s.wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
			return s;
		}

		private static T[] Append<T>(T[] array, T item)
		{
			T[] a = new T[array.Length + 1];
			Array.Copy(array, a, array.Length);
			a[array.Length] = item;
			return a;
		}
	}

	/// <summary>
	/// Triggers are only recorded; unlike Unity, no controller reads them, so no state or
	/// transition ever follows.
	/// </summary>
	public class Animator : Behaviour
	{
		[NonSerialized] private Dictionary<string, object> parameters;

		private Dictionary<string, object> Params { get { return parameters ?? (parameters = new Dictionary<string, object>()); } }

		public void SetTrigger(string name) { Params[name] = true; }
	}
}
