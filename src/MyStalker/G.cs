/*
 * Static registry through which scripts reach the game's controllers; each field stays null until
 * something assigns it, and GameMaster sets GM in Awake.
 */
using UnityEngine;

namespace MyStalker
{
	public class G 
	{
		public static GameMaster 		GM;
		public static GameController 	GC;
		public static UIController		UI;
		public static TalkScreenController Talk;
		public static Profile			Profile;
		public static AdController		Ad;
		public static PreLaunchScript	PreLaunch;
		public static EnemySpawning		Spawn;
		public static IAPController 	IAP;
	}
}
