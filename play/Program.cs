using System;
using UnityEngine;

namespace Play
{
	/// <summary>
	/// The start: does Unity's part for the game. Registers the scenes and prefabs, loads the first scene and
	/// runs the loop between the commands read from standard input (see README.md).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.Register();
			PlayerLoop.LoadFirstScene();
			Commands commands = new Commands(Console.Out);
			string line;
			while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (!commands.Execute(line))
				{
					break;
				}
			}
			if (PlayerLoop.QuitRequested)
			{
				Console.Out.WriteLine("The game quit.");
			}
			return 0;
		}
	}
}
