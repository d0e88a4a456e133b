// Stand-in for GoKit's tween properties: each captures its start value when the tween starts and sets the eased value each tick.
using UnityEngine;

public abstract class AbstractTweenProperty
{
	internal abstract void prepare(object target);

	// eased runs from 0 (start value) to 1 (end value).
	internal abstract void tick(float eased);
}

public class Vector3TweenProperty : AbstractTweenProperty
{
	public enum Channel { Position, LocalPosition, Eulers, LocalEulers, Scale }

	private Channel channel;
	private Vector3 endValue;
	private bool isRelative;
	private Transform target;
	private Vector3 start;
	private Vector3 diff;

	public Vector3TweenProperty(Channel channel, Vector3 endValue, bool isRelative)
	{
		this.channel = channel;
		this.endValue = endValue;
		this.isRelative = isRelative;
	}

	internal override void prepare(object target)
	{
		this.target = (Transform)target;
		start = get();
		diff = isRelative ? endValue : endValue - start;
	}

	internal override void tick(float eased)
	{
		set(start + diff * eased);
	}

	private Vector3 get()
	{
		switch (channel)
		{
			case Channel.Position: return target.position;
			case Channel.LocalPosition: return target.localPosition;
			case Channel.Eulers: return target.eulerAngles;
			case Channel.LocalEulers: return target.localEulerAngles;
			default: return target.localScale;
		}
	}

	private void set(Vector3 value)
	{
		switch (channel)
		{
			case Channel.Position: target.position = value; break;
			case Channel.LocalPosition: target.localPosition = value; break;
			case Channel.Eulers: target.eulerAngles = value; break;
			case Channel.LocalEulers: target.localEulerAngles = value; break;
			default: target.localScale = value; break;
		}
	}
}

public class ScaleTweenProperty : Vector3TweenProperty
{
	public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(Channel.Scale, endValue, isRelative)
	{
	}
}

public class MaterialColorTweenProperty : AbstractTweenProperty
{
	private Color endValue;
	private string colorName;
	private bool isRelative;
	private Material target;
	private Color start;
	private Color diff;

	public MaterialColorTweenProperty(Color endValue, string colorName, bool isRelative)
	{
		this.endValue = endValue;
		this.colorName = colorName;
		this.isRelative = isRelative;
	}

	internal override void prepare(object target)
	{
		this.target = (Material)target;
		start = this.target.GetColor(colorName);
		diff = isRelative ? endValue : endValue - start;
	}

	internal override void tick(float eased)
	{
		target.SetColor(colorName, start + diff * eased);
	}
}

// Offsets the chosen properties randomly by up to the magnitude, falling off to nothing, so it ends at the start value.
public class ShakeTweenProperty : AbstractTweenProperty
{
	private Vector3 magnitude;
	private GoShakeType shakeType;
	private int frameMod;
	private bool useLocal;
	private int frameCount;
	private Transform target;
	private Vector3 startPosition;
	private Vector3 startEulers;
	private Vector3 startScale;

	public ShakeTweenProperty(Vector3 magnitude, GoShakeType shakeType, int frameMod, bool useLocalProperties)
	{
		this.magnitude = magnitude;
		this.shakeType = shakeType;
		this.frameMod = frameMod;
		useLocal = useLocalProperties;
	}

	internal override void prepare(object target)
	{
		this.target = (Transform)target;
		startPosition = useLocal ? this.target.localPosition : this.target.position;
		startEulers = useLocal ? this.target.localEulerAngles : this.target.eulerAngles;
		startScale = this.target.localScale;
	}

	internal override void tick(float eased)
	{
		float falloff = 1f - eased;
		if (falloff > 0f && frameMod > 1 && ++frameCount % frameMod != 0)
		{
			return;
		}
		if ((shakeType & GoShakeType.Position) != 0)
		{
			Vector3 value = startPosition + randomOffset(falloff);
			if (useLocal)
			{
				target.localPosition = value;
			}
			else
			{
				target.position = value;
			}
		}
		if ((shakeType & GoShakeType.Eulers) != 0)
		{
			Vector3 value = startEulers + randomOffset(falloff);
			if (useLocal)
			{
				target.localEulerAngles = value;
			}
			else
			{
				target.eulerAngles = value;
			}
		}
		if ((shakeType & GoShakeType.Scale) != 0)
		{
			target.localScale = startScale + randomOffset(falloff);
		}
	}

	private Vector3 randomOffset(float falloff)
	{
		return new Vector3(Random.Range(-magnitude.x, magnitude.x), Random.Range(-magnitude.y, magnitude.y), Random.Range(-magnitude.z, magnitude.z)) * falloff;
	}
}
