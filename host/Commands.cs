// The person at the terminal: runs frames and carries out typed commands the way a finger on the
// phone would (taps, UI buttons, the native alert's buttons, the back key, pausing the app), and
// prints what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace MyStalker.Host
{
	public static class Commands
	{
		public const string Help = "commands: wait S | tap enemy N | tap X Y | click Type[.N].Method [args] | alert TEXT | link VIEW URL | pause | resume | key escape | screen | quit";

		/// <summary>Between pause and resume the app runs no frames while real time passes.</summary>
		static bool paused;

		/// <summary>Carries out one command line; false once the game quits.</summary>
		public static bool Run(string line, Action<string> output)
		{
			try { return Do(line, output); }
			catch (Exception e) { output("cannot " + line + ": " + e.Message); return !Engine.Quitting; }
		}

		static bool Do(string line, Action<string> output)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return true;
			string rest = line.Trim().Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "wait":
					if (paused) Thread.Sleep(TimeSpan.FromSeconds(Num(words[1])));
					else Engine.RunSeconds(Num(words[1]));
					break;
				case "tap":
					Vector2 point = words[1] == "enemy" ? EnemyPoint(int.Parse(words[2])) : new Vector2(Num(words[1]), Num(words[2]));
					EasyTouch.Tap(point);
					Engine.RunFrame();
					break;
				case "click": Click(rest, output); Engine.RunFrame(); break;
				case "alert":
					if (!EtceteraAndroid.PressButton(rest)) output("no alert button " + rest);
					Engine.RunFrame();
					break;
				case "link":
					foreach (UniWebView view in Engine.FindAll<UniWebView>().Where(v => v.visible && v.gameObject.name == words[1])) view.TapLink(words[2]);
					Engine.RunFrame();
					break;
				case "pause": Engine.SendPause(paused = true); break;
				case "resume": Engine.SendPause(paused = false); Engine.RunFrame(); break;
				case "key": Back(); Engine.RunFrame(); break;
				case "screen": output(Screen()); break;
				case "quit": Application.Quit(); break;
				default: output(Help); break;
			}
			return !Engine.Quitting;
		}

		/// <summary>The Android back key: it dismisses a shown alert, else reaches the visible web views and the game.</summary>
		static void Back()
		{
			if (EtceteraAndroid.ShownAlert != null) { EtceteraAndroid.Cancel(); return; }
			foreach (UniWebView view in Engine.FindAll<UniWebView>().Where(v => v.visible)) view.PressKey(4);
			Engine.PressKey(KeyCode.Escape);
		}

		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>The enemies on the field (the tappable characters), in the order they came.</summary>
		public static List<EnemyCharacter> Enemies()
		{
			return Engine.FindAll<EnemyCharacter>().Where(e => e.gameObject.layer == Scenes.CharacterLayer).ToList();
		}

		/// <summary>A screen point where the Nth enemy on the field is the one a finger touches first.</summary>
		public static Vector2 EnemyPoint(int index)
		{
			Collider2D target = Enemies()[index].GetComponent<Collider2D>();
			Bounds box = target.bounds;
			RaycastHit2D[] hit = new RaycastHit2D[1];
			for (float fy = 0.5f; fy >= 0; fy -= 0.125f)
				for (float fx = 0.5f; fx >= 0; fx -= 0.125f)
					foreach (Vector3 p in new[] { new Vector3(box.min.x + box.size.x * fx, box.min.y + box.size.y * fy, 0), new Vector3(box.max.x - box.size.x * fx, box.max.y - box.size.y * fy, 0) })
					{
						Vector2 screen = G.GC.gameplayCamera.WorldToScreenPoint(p);
						if (Physics2D.GetRayIntersectionNonAlloc(G.GC.gameplayCamera.ScreenPointToRay(screen), hit, Mathf.Infinity, G.GC.pickLayer) > 0 && hit[0].collider == target)
							return screen;
					}
			return G.GC.gameplayCamera.WorldToScreenPoint(target.transform.position);
		}

		/// <summary>A UI button: calls that public method of the live component of that type (Type[N] picks the Nth).</summary>
		public static void Click(string target, Action<string> output)
		{
			string[] parts = target.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			int dot = parts[0].LastIndexOf('.');
			string typeName = parts[0].Substring(0, dot), method = parts[0].Substring(dot + 1);
			int index = 0;
			if (typeName.EndsWith("]"))
			{
				int open = typeName.IndexOf('[');
				index = int.Parse(typeName.Substring(open + 1, typeName.Length - open - 2));
				typeName = typeName.Substring(0, open);
			}
			Type type = typeof(G).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(MonoBehaviour).IsAssignableFrom(t));
			List<MonoBehaviour> live = type == null ? new List<MonoBehaviour>() : Engine.FindAll<MonoBehaviour>().Where(type.IsInstanceOfType).ToList();
			if (index >= live.Count) { output("nothing to click: " + target); return; }
			string[] args = parts.Length > 1 ? parts[1].Split(' ') : new string[0];
			MethodInfo m = type.GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) { output("no method " + target); return; }
			object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
			try { m.Invoke(live[index], values); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
		}

		/// <summary>What is on screen: labels, the alert, web views, music, the counters and the characters.</summary>
		public static string Screen()
		{
			StringBuilder s = new StringBuilder();
			foreach (UILabel label in Engine.FindAll<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)))
				s.AppendLine("label " + label.gameObject.name + ": " + label.text.Replace("\n", "\\n"));
			if (EtceteraAndroid.ShownAlert != null)
				s.AppendLine("alert: " + EtceteraAndroid.ShownAlert[0] + " / " + EtceteraAndroid.ShownAlert[1] + " [" + string.Join("] [", EtceteraAndroid.ShownAlert.Skip(2)) + "]");
			foreach (UniWebView view in Engine.FindAll<UniWebView>().Where(v => v.visible))
				s.AppendLine("web view " + view.gameObject.name + ": " + view.url);
			if (G.UI != null && G.UI.audio.isPlaying) s.AppendLine("music: " + G.UI.audio.clip.name);
			if (G.Profile != null)
				s.AppendLine(string.Format("level {0} (display {1}), exp {2}/{3}, colognes {4}", G.Profile.CurrentLevel, G.Profile.DisplayLevel,
					G.Profile.CurrentExp, G.Profile.CurrentLevelUpExp, G.Profile.pheromoneCologne));
			int n = 0;
			foreach (GenericScrollItem item in Engine.FindAll<GenericScrollItem>())
				s.AppendLine(string.Format("item {0}: {1} {2}", n++, item.data1, item.texture.mainTexture == null ? "" : item.texture.mainTexture.name));
			List<EnemyCharacter> enemies = Enemies();
			foreach (Character c in Engine.FindAll<Character>())
				s.AppendLine(string.Format("character {0} at {1}: {2}{3}", c.gameObject.name, c.transform.position,
					c.animator == null ? "" : c.animator.currentState, c is EnemyCharacter e && enemies.Contains(e) ? " (enemy " + enemies.IndexOf(e) + ")" : ""));
			return s.ToString().TrimEnd();
		}
	}
}
