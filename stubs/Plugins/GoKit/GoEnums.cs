// Stand-in for GoKit's enums and easing functions (only the eases the game names).
using System;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	QuadInOut,
	QuartIn
}

public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

[Flags]
public enum GoShakeType
{
	Position = 1,
	Scale = 2,
	Eulers = 4
}

public static class GoEase
{
	public static float apply(GoEaseType easeType, float t)
	{
		switch (easeType)
		{
			case GoEaseType.QuadInOut: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case GoEaseType.QuartIn: return t * t * t * t;
			default: return t;
		}
	}
}
