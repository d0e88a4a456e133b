// Stand-in for GoKit's AbstractGoTween and GoTween: moves its target's properties over time, then calls its completion handler once.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTween
{
	protected bool isPaused;
	protected Action<AbstractGoTween> onCompleteHandler;

	public void play()
	{
		isPaused = false;
	}

	public void pause()
	{
		isPaused = true;
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
	}

	// Removes the tween without completing it.
	public void destroy()
	{
		Go.removeTween(this as GoTween);
	}
}

public class GoTween : AbstractGoTween
{
	private object target;
	private float duration;
	private float delay;
	private int iterations;
	private GoLoopType loopType;
	private GoEaseType easeType;
	private List<AbstractTweenProperty> properties;
	private bool didInit;
	private float elapsed;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		easeType = config.easeType;
		properties = config.properties;
		onCompleteHandler = config.onCompleteHandler;
	}

	// Advances by deltaTime; true once the tween is done (or its target destroyed) and is to be removed.
	internal bool update(float deltaTime)
	{
		if (target is UnityEngine.Object unityTarget && unityTarget == null)
		{
			return true;
		}
		if (isPaused)
		{
			return false;
		}
		if (delay > 0f)
		{
			delay -= deltaTime;
			if (delay > 0f)
			{
				return false;
			}
			deltaTime = -delay;
		}
		if (!didInit)
		{
			didInit = true;
			foreach (AbstractTweenProperty property in properties)
			{
				property.prepare(target);
			}
		}
		elapsed += deltaTime;
		bool done = iterations >= 0 && (duration <= 0f || elapsed >= duration * iterations);
		int iteration;
		float t;
		if (done)
		{
			iteration = Math.Max(iterations - 1, 0);
			t = 1f;
		}
		else
		{
			iteration = (int)(elapsed / duration);
			t = elapsed / duration - iteration;
		}
		if (loopType == GoLoopType.PingPong && iteration % 2 == 1)
		{
			t = 1f - t;
		}
		float eased = GoEase.apply(easeType, t);
		foreach (AbstractTweenProperty property in properties)
		{
			property.tick(eased);
		}
		if (done && onCompleteHandler != null)
		{
			onCompleteHandler(this);
		}
		return done;
	}
}
