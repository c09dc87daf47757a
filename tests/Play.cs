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

		/// <summary>Clicks through the talk on screen until it closes.</summary>
		public static void FinishTalk()
		{
			for (int i = 0; i < 60 && G.Talk.talkPanel.gameObject.activeSelf; i++) Do("click TalkScreenController.OnClickOnScreen", "wait 1.3");
			Do("wait 2.5");
		}

		/// <summary>Presses the in-game dialog's next button that many times.</summary>
		public static void Next(int times)
		{
			for (int i = 0; i < times; i++) Do("click IngameDialog.OnButtonClick", "wait 0.5");
		}

		/// <summary>Starts from a save at that level (tutorials done, "key=int" prefs added), past the startup message.</summary>
		public static void StartAt(int level, params string[] prefs)
		{
			Start(save: _ =>
			{
				Level(level, true, 3);
				foreach (string p in prefs) PlayerPrefs.SetInt(p.Split('=')[0], p.Contains('=') ? int.Parse(p.Split('=')[1]) : 0);
			});
			Do("wait 1");
			if (EtceteraAndroid.ShownAlert?[0] == "News") Do("alert Open");
		}

		/// <summary>A save at that level with the first tutorial done, written before the start.</summary>
		public static void Level(int level, bool tutorial2 = false, int exp = 0)
		{
			PlayerPrefs.SetInt("level", level);
			PlayerPrefs.SetInt("exp", exp);
			PlayerPrefs.SetInt("tutorial", 1);
			PlayerPrefs.SetInt("tutorial2", tutorial2 ? 1 : 0);
			PlayerPrefs.SetInt("first_spawn", 1);
		}
	}
}
