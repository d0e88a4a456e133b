// Stand-in for GoKit's GoTweenConfig: the chained description of a tween.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	internal float delay;
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new Vector3TweenProperty(Vector3TweenProperty.Channel.Position, endValue, isRelative));
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new Vector3TweenProperty(Vector3TweenProperty.Channel.LocalPosition, endValue, isRelative));
	}

	public GoTweenConfig rotation(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new Vector3TweenProperty(Vector3TweenProperty.Channel.Eulers, endValue, isRelative));
	}

	public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new Vector3TweenProperty(Vector3TweenProperty.Channel.LocalEulers, endValue, isRelative));
	}

	public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new Vector3TweenProperty(Vector3TweenProperty.Channel.LocalEulers, endValue, isRelative));
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new ScaleTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return addTweenProperty(new ScaleTweenProperty(new Vector3(endValue, endValue, endValue), isRelative));
	}

	public GoTweenConfig materialColor(Color endValue, string colorName = "_Color", bool isRelative = false)
	{
		return addTweenProperty(new MaterialColorTweenProperty(endValue, colorName, isRelative));
	}

	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		return addTweenProperty(new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
	}

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
	{
		properties.Add(tweenProp);
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	// -1 loops forever. A ping-pong there and back counts as two iterations.
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}
