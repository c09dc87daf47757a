/*
 * Plays through the core loop: spawning, knocking out and disposing of enemies, level ends, the
 * ending, and restoring a save. Each test starts a save through Play.Level, waits for the spawner
 * to fill the field, and drives taps and waits through Play.Do. The last test feeds the data
 * string returned by Play.Start back into a second start to check what was saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class PlayTests
	{
		/// <summary>
		/// Names of the main character prefabs loaded from Prefabs/MC.
		/// </summary>
		public static TheoryData<string> Heroes()
		{
			TheoryData<string> data = new TheoryData<string>();
			foreach (string n in new[] { "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12", "13", "14", "15", "16", "17", "18", "20", "21" }) data.Add(n);
			return data;
		}

		[Theory]
		[MemberData(nameof(Heroes))]
		public void EachHeroKnocksOutThenDisposesAnEnemy(string hero)
		{
			Play.Start(save: _ => Play.Level(3, true, 3));
			Play.Do("wait 1");
			// The running main character is destroyed and replaced with the chosen hero, placed at
			// the same spot for every row.
			Object.Destroy(G.GC.mc.gameObject);
			G.GC.mc = NGUITools.AddChild(G.GC.gameplayRoot, Resources.Load<GameObject>("Prefabs/MC/MC_" + hero)).GetComponent<PlayerCharacter>();
			G.GC.mc.transform.position = new Vector3(0, -300, 0);
			Play.Do("wait 56");
			int before = G.GC.EnemyList.Count;
			EnemyCharacter enemy = G.GC.EnemyList[0];

			// The first tap knocks the enemy out and the second disposes of it; the assertion
			// message carries the last log line.
			Play.Do("tap enemy 0", "wait 4");
			Assert.True(enemy.IsUnconcious, Play.Log.LastOrDefault());
			Play.Do("tap enemy 0", "wait 8");

			Assert.True(enemy == null, string.Join("\n", Play.Log.Where(l => l.StartsWith("Error"))));
			Assert.Equal(before - 1, G.GC.EnemyList.Count);
			// One disposal leaves 6 experience, the same as in the restore test.
			Assert.Equal(6, G.Profile.CurrentExp);
		}
	
		/// <summary>
		/// Two taps with waits, enough for the enemy to be knocked out and then disposed of.
		/// </summary>
		static void Kill(int enemy)
		{
			Play.Do("tap enemy " + enemy, "wait 4", "tap enemy " + enemy, "wait 6");
		}

		[Fact]
		public void EnemiesFillTheSlotsWanderOnTheFloorAndAFreedSlotRefills()
		{
			// Deleting first_spawn makes all ten slots spawn right away instead of on their
			// timers.
			Play.Start(save: _ => { Play.Level(3, true, 3); PlayerPrefs.DeleteKey("first_spawn"); });
			Play.Do("wait 1.5");
			Assert.Equal(10, G.Spawn.spawnedCharacter.Count(c => c != null));
			EnemyCharacter wanderer = G.GC.EnemyList[5];
			Vector3 start = wanderer.transform.position;

			Play.Do("wait 10");
			Assert.NotEqual(start, wanderer.transform.position);
			Assert.True(G.GC.floor.IsInside(wanderer.transform.position));
			Kill(0);
			Assert.Equal(9, G.Spawn.spawnedCharacter.Count(c => c != null));
			Play.Do("wait 56");
			Assert.Equal(10, G.Spawn.spawnedCharacter.Count(c => c != null));
		}

		[Fact]
		public void ReachingTheThresholdEndsTheLevelAndTheNextOneBegins()
		{
			// The save is set up so that one more kill reaches the level-up threshold.
			Play.Start(save: _ => Play.Level(3, true, 33));
			Play.Do("wait 56");
			Kill(0);
			Assert.True(G.GC.IsLevelEnd);
			Play.Do("wait 4");

			Assert.Equal(4, PlayerPrefs.GetInt("level"));
			Assert.Equal("N4 step 0", G.Talk.frameText.text);
			Play.FinishTalk();
			Play.Do("wait 6");
			// Level 4 brings its own main character, MC_04.
			Assert.StartsWith("MC_04", G.GC.mc.name);
			Assert.True(G.GC.EnableTouchGameplay);
			Assert.False(G.GC.IsLevelEnd);
		}

		[Fact]
		public void TheFifteenthLevelEndsWithTheEndingAndPlayGoesOnFromTheFirst()
		{
			// Level 15 ends with the ending cutscene instead of the next level's story.
			Play.Start(save: _ => Play.Level(15, true, 69));
			Play.Do("alert Open", "wait 56");
			Kill(0);
			Play.Do("wait 3");
			Assert.True(G.GC.endingCutscene.container.activeSelf, Play.Screen() + string.Join("\n", Play.Log.TakeLast(30)));
			// Seven dialog steps lead into the ending talk, which is then advanced once per talk
			// item.
			for (int i = 0; i < 7; i++) Play.Do("click IngameDialog.OnButtonClick", "wait 1.5");
			Assert.True(G.GC.endingCutscene.obj_talkContainer.activeSelf);
			for (int i = 0; i < G.GM.endingTalks.Items.Length; i++) Play.Do("click EndingCutscene.NextSequence");
			Play.Do("wait 3");
			Assert.Equal("N16 step 0", G.Talk.frameText.text);
			Play.FinishTalk();
			Assert.Equal("真実の扉", EtceteraAndroid.ShownAlert[0]);
			Play.Do("alert OK");
			Play.FinishTalk();

			Assert.Equal(16, G.Profile.CurrentLevel);
			Assert.Equal(1, G.Profile.DisplayLevel);
			// Play goes on at level 16, shown as 1, with MC_01 again; enemy 25 already has one
			// kill recorded.
			Assert.Equal(1, G.Profile.GetKillCount(1, "25"));
			Assert.StartsWith("MC_01", G.GC.mc.name);
		}

		[Fact]
		public void QuittingAndStartingAgainRestoresThePlay()
		{
			// The returned data string is the saved state that the second Play.Start resumes from.
			string data = Play.Start(save: _ => Play.Level(3, true, 3));
			Play.Do("wait 56");
			CharacterData killed = G.GC.EnemyList[0].characterData;
			Kill(0);
			// Read after the kill, so the list shows the field that is saved on quit.
			string[] onField = G.GC.EnemyList.Select(e => e.enemyId).ToArray();
			Play.Do("wait 6", "quit");

			Play.Start(data);

			Assert.Equal(3, G.Profile.CurrentLevel);
			Assert.Equal(6, G.Profile.CurrentExp);
			Assert.Equal(onField, G.GC.EnemyList.Select(e => e.enemyId));
			// The kill count is checked as at least 1, since the killed enemy may already have had
			// kills.
			Assert.True(G.Profile.GetKillCount(killed.Type, killed.ID) >= 1);
		}
	}
}
