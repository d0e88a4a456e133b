// Stand-in for Unity's LayerMask (UnityEngine): a layer bit mask and the project's layer names.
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

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
		}

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
