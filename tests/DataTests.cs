/*
 * Checks that the game data and served settings load and stay consistent with each other. The
 * tests start the main scene, then read values through G.GM and G.Profile. They call the private
 * ad parser through reflection, and they sample the random enemy picker with a fixed seed so the
 * counts repeat.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace MyStalker.Tests
{
	public class DataTests
	{
		[Fact]
		public void TheMainSceneLoadsTheGameDataAndTheServedSettings()
		{
			Play.Start();

			// 30 seconds and the per-level interstitial modes come from the served settings.
			Assert.Equal(30, G.Profile.AdReloadSeconds);
			Assert.Equal("a", G.Profile.GetInterAdModeForLevel(3));
			Assert.Equal("n", G.Profile.GetInterAdModeForLevel(2));
			// every character a random table names is in the character data
			foreach (RandomLevel level in G.GM.randomTable.Levels)
				foreach (string id in level.Pairs.Select(p => p.EnemyType).Append(level.GenericType))
					Assert.NotNull(G.Profile.GetNonMainCharacterDataByResourceId(id));
		}

		[Fact]
		public void CharactersAreCountedPerTypeAndBook()
		{
			Play.Start();
			CharacterData[] all = G.GM.characterData.Characters;
			// The first character of Book tells which book and type it is: 1 and 4 for main
			// characters, 2 and 5 for enemies, 3 and 6 for generics.
			int Count(int type, char book) => all.Count(c => c.Type == type && c.Book[0] == book);

			Assert.Equal(all.Count(c => c.Type == 0), GameMaster.CurrentMaximumMCCharacter);
			Assert.Equal(Count(0, '1'), GameMaster.CurrentMaximumMCBook1);
			Assert.Equal(Count(0, '4'), GameMaster.CurrentMaximumMCBook2);
			Assert.Equal(Count(1, '2'), GameMaster.CurrentMaximumEnemyBook1);
			Assert.Equal(Count(1, '5'), GameMaster.CurrentMaximumEnemyBook2);
			Assert.Equal(Count(2, '3'), GameMaster.CurrentMaximumGenericBook1);
			Assert.Equal(Count(2, '6'), GameMaster.CurrentMaximumGenericBook2);
		}

		[Fact]
		public void LevelsAboveFifteenWrapAndStoriesAreFoundInEitherBook()
		{
			Play.Start();

			Assert.Equal(15, G.GM.GetLevelSequences(15).Level);
			// Level 16 reuses the sequences of level 1.
			Assert.Equal(1, G.GM.GetLevelSequences(16).Level);
			Assert.Equal(16, G.GM.GetLevelSequences(30).Level);
			Assert.Contains(G.GM.GetStoryByLevel(20), G.GM.storiesBook2.StorySequences);
			// A story key is found whichever book holds it.
			Assert.Equal("①", G.GM.GetStory("E①").Order);
		}

		[Fact]
		public void AdChancesShareABudgetOfAHundred()
		{
			Play.Start();
			// ParseAdData is private, so it is fetched through reflection and called on the live
			// GameMaster.
			MethodInfo parse = typeof(GameMaster).GetMethod("ParseAdData", BindingFlags.NonPublic | BindingFlags.Instance);
			// Each line is order, URL and chance, and the lines are split on newlines.
			List<GameAd> ads = (List<GameAd>)parse.Invoke(G.GM, new object[] { "1,a,70\nbad line\n2,b,0\n3,c,50\n4,d,10" });

			// 70, a malformed line, a zero chance, then 50 which only 30 are left for
			Assert.Equal(new[] { 70f, 30f }, ads.Select(a => a.chance));
			// The banner list comes from the served settings, which are loaded by Play.Start.
			Assert.Equal(new[] { "admob", "http://ads.example/pre/ad/banner.html" }, G.GM.listBannerAds.Select(a => a.url));
			Assert.Equal(new[] { 60f, 40f }, G.GM.listBannerAds.Select(a => a.chance));
		}

		[Fact]
		public void ThePheromonesShiftTheEnemyPickToTheRarerEntries()
		{
			Play.Start();
			RandomLevel table = G.GM.GetNormalRandomLevel(3);
			// A fixed seed makes both 400-draw samples repeatable.
			UnityEngine.Random.InitState(1);
			string[] plain = Enumerable.Range(0, 400).Select(_ => GetRandomEnemyId.Get(false, false, false, 3)).ToArray();
			// With all three pheromone flags set, the first pair must never be picked and pair 3
			// must come up more often than in the plain sample.
			string[] shifted = Enumerable.Range(0, 400).Select(_ => GetRandomEnemyId.Get(true, true, true, 3)).ToArray();

			Assert.Contains(table.Pairs[0].EnemyType, plain);
			Assert.Contains(table.GenericType, plain);
			Assert.DoesNotContain(table.Pairs[0].EnemyType, shifted);
			Assert.True(shifted.Count(id => id == table.Pairs[3].EnemyType) > plain.Count(id => id == table.Pairs[3].EnemyType));
		}
	}
}
