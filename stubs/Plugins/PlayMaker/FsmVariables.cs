// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmVariables and FsmBool: an FSM's named bool variables (set by the start).
using System;

namespace HutongGames.PlayMaker
{
	[Serializable]
	public class FsmVariables
	{
		public FsmBool[] BoolVariables = new FsmBool[0];
	}

	[Serializable]
	public class FsmBool
	{
		public string Name;
		public bool Value;

		public FsmBool()
		{
		}

		public FsmBool(string name)
		{
			Name = name;
		}
	}
}
