using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MyStalker.Host;
using UnityEngine;

namespace MyStalker.Tests
{
	/// <summary>Starts the game through the host's scenes in a fresh data folder and plays commands.</summary>
	public static class Play
	{
		public static readonly List<string> Log = new List<string>();
		static readonly string defaultServer = Engine.ServerRoot;

		public static string NewDataPath()
		{
			string path = Path.Combine(Path.GetTempPath(), "mystalker-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>Starts from the pre-launch scene; the save may be written first, as an earlier run would have left it.</summary>
		public static string Start(string dataPath = null, Action<string> save = null, string serverRoot = null, params string[] installedApps)
		{
			dataPath = dataPath ?? NewDataPath();
			Log.Clear();
			Engine.Output = Log.Add;
			Engine.ServerRoot = serverRoot ?? defaultServer;
			UnityEngine.Random.InitState(7);
			GoogleIAB.Paid = false;
			if (save != null)
			{
				Engine.PersistentDataPath = dataPath;
				PlayerPrefs.Reload();
				save(dataPath);
				PlayerPrefs.Save();
			}
			Scenes.Start(dataPath, installedApps);
			Engine.RunFrames(3);
			return dataPath;
		}

		public static void Do(params string[] commands)
		{
			foreach (string c in commands) Commands.Run(c, Log.Add);
		}

		public static string Screen() { return Commands.Screen(); }
	}
}
