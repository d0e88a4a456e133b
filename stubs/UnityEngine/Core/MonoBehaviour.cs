// Stand-in for Unity's MonoBehaviour (UnityEngine): the script base class, with coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool live;
		[NonSerialized] internal bool started;
		[NonSerialized] MessageTable m_Messages;

		internal MessageTable Messages { get { return m_Messages ??= MessageTable.For(GetType()); } }

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeCached)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Scheduler.Start(this, routine);
		}

		public void StopAllCoroutines()
		{
			Scheduler.Stop(this);
		}

		public void Invoke(string methodName, float time)
		{
			Scheduler.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvoke(this, methodName);
		}
	}
}
