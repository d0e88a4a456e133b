// Stand-in for GoKit's Go: the tween runner, a hidden object (made on first use) whose Update ticks every tween.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	private static Go _instance;
	private List<GoTween> _tweens = new List<GoTween>();

	private static Go instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("GoKit").AddComponent<Go>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static void addTween(GoTween tween)
	{
		instance._tweens.Add(tween);
	}

	internal static void removeTween(GoTween tween)
	{
		if (_instance != null)
		{
			_instance._tweens.Remove(tween);
		}
	}

	public static void removeAllTweens()
	{
		if (_instance != null)
		{
			_instance._tweens.Clear();
		}
	}

	void Update()
	{
		// A copy, because completion handlers add and destroy tweens.
		foreach (GoTween tween in _tweens.ToArray())
		{
			if (_tweens.Contains(tween) && tween.update(Time.deltaTime))
			{
				_tweens.Remove(tween);
			}
		}
	}
}
