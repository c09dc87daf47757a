// The start: stands in for the Unity player on a phone. It starts the game from the pre-launch
// scene, runs its frames and reads commands from standard input, one a line.
using System;
using System.IO;
using UnityEngine;

namespace MyStalker.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Environment.GetEnvironmentVariable("MYSTALKER_DATA") ?? Path.Combine(Environment.CurrentDirectory, "mystalker-data");
			string[] apps = new string[0];
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--data") data = args[i + 1];
				if (args[i] == "--server") Engine.ServerRoot = Path.GetFullPath(args[i + 1]);
				if (args[i] == "--apps") apps = args[i + 1].Split(',');
				if (args[i] == "--screen")
				{
					string[] size = args[i + 1].Split('x');
					Engine.ScreenWidth = int.Parse(size[0]);
					Engine.ScreenHeight = int.Parse(size[1]);
				}
			}
			Scenes.Start(data, apps);
			Engine.RunFrames(3);
			Console.WriteLine(Commands.Help);
			string line;
			while ((line = Console.ReadLine()) != null)
				if (!Commands.Run(line, Console.WriteLine)) break;
			PlayerPrefs.Save();
			return 0;
		}
	}
}
