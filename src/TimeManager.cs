using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One-shot timers ticked by GameLogic each frame it is not paused: Invoke counts scaled game
/// time, InvokeRealtime counts unscaled time.
/// </summary>
public static class TimeManager
{
	public delegate void DelegateTimeComplete();

	class Timer
	{
		public DelegateTimeComplete callback;
		public float timeRemaining;
		public bool isRealtime;
	}

	static List<Timer> timers = new List<Timer>();

	public static float RealDeltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}

	/// <summary>
	/// Drops every pending timer.
	/// </summary>
	public static void Init()
	{
		timers.Clear();
	}

	public static void ManualUpdate()
	{
		foreach (Timer timer in timers.ToArray())
		{
			// A callback run earlier in this loop may have cancelled it.
			if (!timers.Contains(timer))
			{
				continue;
			}
			timer.timeRemaining -= timer.isRealtime ? Time.unscaledDeltaTime : Time.deltaTime;
			if (timer.timeRemaining <= 0)
			{
				timers.Remove(timer);
				timer.callback();
			}
		}
	}

	public static void Invoke(DelegateTimeComplete callback, float seconds)
	{
		timers.Add(new Timer { callback = callback, timeRemaining = seconds, isRealtime = false });
	}

	public static void InvokeRealtime(DelegateTimeComplete callback, float seconds)
	{
		timers.Add(new Timer { callback = callback, timeRemaining = seconds, isRealtime = true });
	}

	/// <summary>
	/// Cancels the game-time timers with this callback; delegates compare by method and target.
	/// </summary>
	public static void CancelInvoke(DelegateTimeComplete callback)
	{
		timers.RemoveAll(t => !t.isRealtime && t.callback == callback);
	}

	public static void CancelInvokeRealtime(DelegateTimeComplete callback)
	{
		timers.RemoveAll(t => t.isRealtime && t.callback == callback);
	}
}
