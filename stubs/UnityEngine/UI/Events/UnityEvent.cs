// Stand-in for Unity's UnityEvent family (UnityEngine.Events): runtime listeners that Invoke calls in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not serialized, so Instantiate does not copy them (as in Unity).
		[NonSerialized]
		private List<Delegate> m_Calls;

		private List<Delegate> Calls
		{
			get { return m_Calls ?? (m_Calls = new List<Delegate>()); }
		}

		protected void AddCall(Delegate call) { Calls.Add(call); }
		protected Delegate[] GetCalls() { return Calls.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }

		public void Invoke()
		{
			foreach (Delegate call in GetCalls())
			{
				((UnityAction)call)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in GetCalls())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}
}
