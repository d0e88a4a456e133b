// Stand-in for Unity's MonoBehaviour (UnityEngine): the script base class, with coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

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
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = MessageTable.FindSend(GetType(), methodName, value);
			IEnumerator routine = m == null ? null : MessageTable.Call(this, m, MessageTable.Args(m, value)) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine(routine, methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!m_GameObject.activeCached)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.Stop(this, c => ReferenceEquals(c.routine, routine));
		}

		public void StopCoroutine(Coroutine routine)
		{
			Scheduler.Stop(this, c => ReferenceEquals(c, routine));
		}

		public void StopCoroutine(string methodName)
		{
			Scheduler.Stop(this, c => c.methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Scheduler.Stop(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			Scheduler.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Scheduler.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Scheduler.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Scheduler.IsInvoking(this, methodName);
		}
	}
}
