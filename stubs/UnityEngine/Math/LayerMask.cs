// Stand-in for Unity's LayerMask (UnityEngine): the project's layer names.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		// Unity's builtin layers, plus the named layers the game's code asks for.
		static readonly string[] s_Names = MakeNames();

		static string[] MakeNames()
		{
			var names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "DirectInteraction";
			return names;
		}

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
		}
	}
}
