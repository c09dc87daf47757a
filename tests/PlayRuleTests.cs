/*
 * Checks the play rules behind experience, spawning, level wrapping, saving and daily gifts. Most
 * tests start a level 3 save through Play.Level, change one value or pref, and read the result
 * straight from G.Profile, G.GC or G.Spawn rather than through the screen. The clear-gift test
 * restarts from the data string returned by the first Play.Start, to prove the gift is not
 * repeated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class PlayRuleTests
	{
		[Fact]
		public void ExperienceIsMultipliedByTheBestBoostAndCappedAtTheThreshold()
		{
			Play.Start(save: _ => Play.Level(3, true, 3));
			int threshold = G.Profile.CurrentLevelUpExp;

			G.Profile.ClearExp();
			G.Profile.IncreaseExp();
			// The base gain is 3; EXPx2 adds 6 for 9, and EXPx3 replaces it rather than stacking,
			// adding 9 for 18.
			Assert.Equal(3, G.Profile.CurrentExp);
			G.Profile.UnlockExpx2();
			G.Profile.IncreaseExp();
			Assert.Equal(9, G.Profile.CurrentExp);
			G.Profile.UnlockExpx3();
			G.Profile.IncreaseExp();
			Assert.Equal(18, G.Profile.CurrentExp);
			for (int i = 0; i < 10; i++) G.Profile.IncreaseExp();
			// Ten more gains go past the level-up threshold but stop exactly at it.
			Assert.Equal(threshold, G.Profile.CurrentExp);
		}

		[Fact]
		public void LevelOneHoldsBackWhileTheEnemiesCoverTheExperienceLeft()
		{
			Play.Start(save: _ => Play.Level(1, true, 27));
			Assert.Equal(9, G.GC.EnemyList.Count);

			Play.Do("wait 56");

			// Level 1 keeps its nine enemies and spawns none in 56 seconds.
			Assert.Equal(9, G.GC.EnemyList.Count);
		}

		[Fact]
		public void TheFloorIsItsPolygonAndAWandererWithNoStepOnItStaysPut()
		{
			Play.Start(save: _ => { Play.Level(3, true, 3); PlayerPrefs.DeleteKey("first_spawn"); });
			Play.Do("wait 1.5");
			PolygonCollider2D floor = G.GC.floor.regionCollider;
			// Floor points are relative to the floor's transform, so IsInside checks world points
			// against the triangle after that offset.
			floor.points = new[] { new Vector2(-500, -400), new Vector2(500, -400), new Vector2(-500, 400) };
			Assert.True(G.GC.floor.IsInside(new Vector2(-400, -700)));
			Assert.False(G.GC.floor.IsInside(new Vector2(400, -100)));

			EnemyCharacter wanderer = G.GC.EnemyList[5];
			Vector3 p = wanderer.transform.position - floor.transform.position, start = Vector3.zero;
			// A triangle of 20 units around the wanderer leaves it no step that stays inside.
			floor.points = new[] { new Vector2(p.x - 10, p.y - 10), new Vector2(p.x + 10, p.y - 10), new Vector2(p.x, p.y + 10) };
			// The waits run on a task with a 30-second limit, so a hang fails the test instead of
			// blocking it.
			Assert.True(Task.Run(() => { Play.Do("wait 2"); start = wanderer.transform.position; Play.Do("wait 10"); }).Wait(30000));

			Assert.Equal(start, wanderer.transform.position);
		}

		/// <summary>
		/// The rows match display = (level − 1) % 15 + 1 and clears = level / 15, so 30 shows 15
		/// and counts 2 clears.
		/// </summary>
		[Theory]
		[InlineData(1, 1, 0)]
		[InlineData(15, 15, 1)]
		[InlineData(16, 1, 1)]
		[InlineData(30, 15, 2)]
		public void LevelsWrapForDisplayAndCountClears(int level, int display, int clears)
		{
			Play.Start(save: _ => Play.Level(3, true, 3));
			G.Profile._currentLevel = level;

			Assert.Equal(display, G.Profile.DisplayLevel);
			Assert.Equal(clears, G.Profile.GetClearTimes());
		}

		[Fact]
		public void AtMostTenEnemiesAreSavedAndTimersAreTakenInKeyOrder()
		{
			Play.Start(save: _ => Play.Level(3, true, 3));
			List<EnemyCharacter> twelve = Enumerable.Range(0, 12).Select(i => new GameObject("e" + i).AddComponent<EnemyCharacter>()).ToList();
			twelve.ForEach(e => e.enemyId = e.name);
			G.Profile.SaveEnemyOnScreen(twelve);
			// Only slots 0 to 9 are written, so the 11th and 12th enemies are dropped.
			Assert.Equal("e9", PlayerPrefs.GetString("enemy_onscreen_9"));
			Assert.False(PlayerPrefs.HasKey("enemy_onscreen_10"));
			G.Profile.SaveEnemyOnScreen(twelve.Take(2).ToList());
			// A shorter save removes keys left over from the longer one.
			Assert.False(PlayerPrefs.HasKey("enemy_onscreen_2"));

			G.Spawn.spawnedCharacter = new Character[10];
			PlayerPrefs.SetFloat("spawn_timer_7", 9f);
			PlayerPrefs.SetFloat("spawn_timer_3", 5f);
			G.Spawn.LoadSpawnTimer();
			// Timers are read in key order, so key 3 fills the first slot before key 7, and each
			// key is deleted once read.
			Assert.Equal(new[] { 5f, 9f }, G.Spawn.spawnTimer.Take(2));
			Assert.False(PlayerPrefs.HasKey("spawn_timer_3"));
		}

		[Theory]
		[InlineData(-1, true)]
		[InlineData(0, false)]
		[InlineData(null, false)]
		public void TheDailyPheromoneComesOnANewCalendarDayButNotToANewPlayer(int? lastSaveDaysAgo, bool daily)
		{
			Play.Start(save: _ =>
			{
				Play.Level(3, true, 3);
				PlayerPrefs.SetInt("daily", 0);
				if (lastSaveDaysAgo != null)
					PlayerPrefs.SetString("last_log_time", DateTime.Today.AddHours(12).AddDays(lastSaveDaysAgo.Value).ToFileTime().ToString());
				else PlayerPrefs.SetInt("daily", 1);
			});

			Assert.Equal(daily, G.Profile.DailyPheromone);
		}

		[Fact]
		public void PauseCatchesUpTheSpawnTimers()
		{
			Play.Start(save: _ => Play.Level(3, true, 3));
			Play.Do("wait 54", "pause", "wait 1");
			// At 54 seconds nothing has spawned yet.
			Assert.Empty(G.GC.EnemyList);
			Play.Do("resume", "wait 0.5");

			// The second spent paused is counted on resume, so all ten slots fill half a second
			// later.
			Assert.Equal(10, G.GC.EnemyList.Count);
		}

		/// <summary>
		/// Level 16 grants EXPx2 once, and level 31 grants Rare once.
		/// </summary>
		[Theory]
		[InlineData(16, "ClearOnce")]
		[InlineData(31, "ClearTwice")]
		public void TheClearGiftsComeOnlyOnce(int level, string alert)
		{
			string data = Play.Start(save: _ => Play.Level(level, true, 3));
			Assert.Contains(Language.Get(alert, "Alert"), AlertMessages().ToList());
			Play.Do("quit");

			Play.Start(data);

			// On the restart the gift alert is absent, but the granted item stays unlocked.
			Assert.DoesNotContain(Language.Get(alert, "Alert"), AlertMessages().ToList());
			Assert.True(level == 16 ? G.Profile.UnlockedExpx2 : G.Profile.UnlockedRare);
		}

		/// <summary>
		/// Presses each shown alert's own button and yields its message, stopping after five or
		/// when none is left; it is lazy, so callers must enumerate it fully.
		/// </summary>
		static IEnumerable<string> AlertMessages()
		{
			for (int i = 0; i < 5 && EtceteraAndroid.ShownAlert != null; i++)
			{
				string message = EtceteraAndroid.ShownAlert[1];
				Play.Do("alert " + EtceteraAndroid.ShownAlert[2]);
				yield return message;
			}
		}
	}
}
