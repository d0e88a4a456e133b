// Stand-in for the AlienFX lighting plug-in: a few lights whose colours are kept; no hardware is driven.
using System.Collections.Generic;
using UnityEngine;

public static class AlienFX
{
	private static readonly List<Alienware.FXLight> lights = new List<Alienware.FXLight>();

	public static bool isLoaded;

	public static void Startup()
	{
		if (!isLoaded)
		{
			lights.Add(new Alienware.FXLight(AlienFXManagedWrapper.LFX_Position.LFX_FRONT));
			lights.Add(new Alienware.FXLight(AlienFXManagedWrapper.LFX_Position.LFX_REAR));
			lights.Add(new Alienware.FXLight(AlienFXManagedWrapper.LFX_Position.LFX_LEFT));
			lights.Add(new Alienware.FXLight(AlienFXManagedWrapper.LFX_Position.LFX_RIGHT));
			isLoaded = true;
		}
	}

	public static List<Alienware.FXLight> GetLightsByPosition(AlienFXManagedWrapper.LFX_Position position)
	{
		return lights.FindAll(light => position == AlienFXManagedWrapper.LFX_Position.LFX_ALL || light.Position == position);
	}
}

public static class AlienFXManagedWrapper
{
	public enum LFX_Position
	{
		LFX_FRONT,
		LFX_REAR,
		LFX_LEFT,
		LFX_RIGHT,
		LFX_ALL,
	}
}

namespace Alienware
{
	public class FXLight
	{
		public readonly AlienFXManagedWrapper.LFX_Position Position;

		public FXLight(AlienFXManagedWrapper.LFX_Position position)
		{
			Position = position;
			color = Color.black;
		}

		public Color color { get; set; }
	}
}
