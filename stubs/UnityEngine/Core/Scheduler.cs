// Stand-in for Unity's coroutine and Invoke scheduling (UnityEngine), run by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scheduler
	{
		const int NextFrame = 0, Seconds = 1, EndOfFrame = 2, Custom = 3, Child = 4, Fixed = 5;

		sealed class InvokeTimer
		{
			internal MonoBehaviour owner;
			internal string name;
			internal MethodInfo method;
			internal double due;
			internal float rate;
			internal bool cancelled;
		}

		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		static bool inEndOfFrame;

		// Runs the routine up to its first yield, as StartCoroutine does.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			running.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, co.owner);
				more = false;
			}
			if (!more || co.done)
			{
				co.done = true;
				// A coroutine waiting on this one goes on at once, as in Unity.
				foreach (Coroutine waiter in running.ToArray())
				{
					if (!waiter.done && waiter.wait == Child && ReferenceEquals(waiter.waitOn, co) && !waiter.owner.destroyed)
					{
						Step(waiter);
					}
				}
				return;
			}
			object y = co.routine.Current;
			co.waitOn = y;
			co.readyFrame = Time.frameCount + 1;
			if (y is WaitForSeconds w)
			{
				co.wait = Seconds;
				co.resumeAt = Time.exactTime + w.m_Seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				co.wait = EndOfFrame;
				co.readyFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
			}
			else if (y is WaitForFixedUpdate)
			{
				co.wait = Fixed;
			}
			else if (y is Coroutine)
			{
				co.wait = Child;
			}
			else if (y is CustomYieldInstruction)
			{
				co.wait = Custom;
			}
			else if (y is IEnumerator nested)
			{
				co.wait = Child;
				co.waitOn = Start(co.owner, nested);
			}
			else
			{
				// Any other value, an AsyncOperation included, resumes next frame here, while
				// Unity waits for an AsyncOperation to finish.
				co.wait = NextFrame;
			}
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done)
				{
					continue;
				}
				if (co.owner.destroyed)
				{
					co.done = true;
					continue;
				}
				if (ready(co))
				{
					Step(co);
				}
			}
			running.RemoveAll(c => c.done);
		}

		internal static void ResumeAfterUpdate()
		{
			int frame = Time.frameCount;
			Resume(co =>
			{
				switch (co.wait)
				{
					case NextFrame: return frame >= co.readyFrame;
					case Seconds: return frame >= co.readyFrame && Time.exactTime >= co.resumeAt - 1e-6;
					case Custom: return frame >= co.readyFrame && !((CustomYieldInstruction)co.waitOn).keepWaiting;
					case Child: return co.waitOn == null || ((Coroutine)co.waitOn).done;
					default: return false;
				}
			});
		}

		internal static void ResumeEndOfFrame()
		{
			inEndOfFrame = true;
			Resume(co => co.wait == EndOfFrame && Time.frameCount >= co.readyFrame);
			inEndOfFrame = false;
		}

		internal static void ResumeFixed()
		{
			Resume(co => co.wait == Fixed);
		}

		internal static void Stop(MonoBehaviour owner)
		{
			foreach (Coroutine co in running)
			{
				if (ReferenceEquals(co.owner, owner))
				{
					co.done = true;
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			MethodInfo m = MessageTable.Find(owner.GetType(), name);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			invokes.Add(new InvokeTimer { owner = owner, name = name, method = m, due = Time.exactTime + time, rate = rate });
		}

		internal static void RunInvokes()
		{
			foreach (InvokeTimer iv in invokes.ToArray())
			{
				if (iv.cancelled || iv.owner.destroyed || Time.exactTime < iv.due - 1e-6)
				{
					iv.cancelled |= iv.owner.destroyed;
					continue;
				}
				if (iv.rate > 0f)
				{
					iv.due += iv.rate;
				}
				else
				{
					iv.cancelled = true;
				}
				MessageTable.Call(iv.owner, iv.method);
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			foreach (InvokeTimer iv in invokes)
			{
				if (ReferenceEquals(iv.owner, owner) && (name == null || iv.name == name))
				{
					iv.cancelled = true;
				}
			}
		}

		internal static void Reset()
		{
			running.Clear();
			invokes.Clear();
			inEndOfFrame = false;
		}
	}
}
