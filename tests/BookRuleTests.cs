/*
 * Checks the book rules that the browsing, completion and sharing code must keep. Each test starts
 * a save at a level with chosen unlocks through Play.StartAt, drives the screens with Play.Do
 * commands, and then reads labels, profile IDs or the last shown alert. The alert is read as an
 * array whose index 0 is the title, 1 the message and 2 the button pressed by "alert <button>".
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class BookRuleTests
	{
		/// <summary>
		/// Each row is type, start ID and the expected right and left neighbours. At level 3 with
		/// mc_1 and mc_16 unlocked, main characters (type 0) skip locked ones: from 1 the only
		/// other reachable one is 3 in both directions, and 16 is alone in book 2. Enemies (type 1)
		/// and generics (type 2) step through every ID and wrap inside their own book: 20 goes
		/// right to 1, 30 goes right to 21, and generic 7 goes both ways to 6.
		/// </summary>
		[Theory]
		[InlineData(0, 1, "3", "3")]
		[InlineData(0, 3, "1", "1")]
		[InlineData(0, 16, "16", "16")]
		[InlineData(1, 5, "6", "4")]
		[InlineData(1, 20, "1", "19")]
		[InlineData(1, 1, "2", "20")]
		[InlineData(1, 30, "21", "29")]
		[InlineData(1, 21, "22", "30")]
		[InlineData(2, 5, "1", "4")]
		[InlineData(2, 1, "2", "5")]
		[InlineData(2, 7, "6", "6")]
		[InlineData(2, 6, "7", "7")]
		public void BrowsingStaysInTheBookAndWraps(int type, int from, string right, string left)
		{
			Play.StartAt(3, "mc_1", "mc_16");

			Assert.Equal(right, G.Profile.NearestUnlockedCharacterToTheRight(type, from));
			Assert.Equal(left, G.Profile.NearestUnlockedCharacterToTheLeft(type, from));
		}

		[Fact]
		public void EnemiesWeighThreeInTheCompletionPercentages()
		{
			// The "=12" and "=1" suffixes are kill counts for those enemies.
			Play.StartAt(3, "mc_1", "mc_2", "enemy_3=12", "enemy_5=1");
			Play.Do("click UIController.OnOpenCollectionBook");

			Assert.Equal("20", G.UI.mcUnlockedLabel.text);
			Assert.Equal("7", G.UI.enemyUnlockedLabel.text);
			// The total label weighs each enemy three times as much as a main character, so it
			// differs from both per-type percentages.
			Assert.Equal("9", G.UI.totalUnlockedLabel.text);
		}

		[Fact]
		public void ExtrasOpenWithTheirCharactersAndSecretsWithEveryCondition()
		{
			// Only enemy_3 is unlocked, which is enough to open extra 2 but not extra 1.
			Play.StartAt(3, "enemy_3");
			Play.Do("click UIController.OnOpenStoryBook");
			GenericScrollItem[] items = Engine.FindAll<GenericScrollItem>().ToArray();
			GenericScrollItem Item(string id) => items.First(i => i.data1 == id);

			Assert.Equal("番外編2 Extra 2", Item("E2").Text);
			// A locked extra keeps its number but shows a masked title, and tapping it raises the
			// Story_E1 alert instead of playing it.
			Assert.Equal("番外編1        ？？？      ", Item("E1").Text);
			Item("E1").OnButtonClick();
			Play.Do("wait 0.1");
			Assert.Equal(Language.Get("Story_E1", "Alert"), EtceteraAndroid.ShownAlert[1]);
			// A secret that is not yet earned shows no text at all.
			Assert.Equal(string.Empty, Item("S1").Text);

			// A partial book 2 that scores as many as the book has characters.
			string[] mcs = Enumerable.Range(16, 9).Select(i => "mc_" + i).ToArray();
			// Nine main characters and eight enemies of book 2, so page 1's secret opens while
			// page 2's secret stays hidden.
			Play.StartAt(16, mcs.Concat(Enumerable.Range(21, 8).Select(i => "enemy_" + i)).ToArray());
			Play.Do("click UIController.OnOpenStoryBook");
			Assert.Equal("特別編1 Secret", Engine.FindAll<GenericScrollItem>().First(i => i.data1 == "S1").Text);
			Play.Do("click UIController.Story_GotoPage2");
			Assert.Equal(string.Empty, Engine.FindAll<GenericScrollItem>().First(i => i.data1 == "S2").Text);

			// Adding every book 2 enemy at ten kills and both book 2 generics meets every
			// condition of the second secret.
			Play.StartAt(16, mcs.Concat(Enumerable.Range(21, 10).Select(i => "enemy_" + i + "=10")).Concat(new[] { "generic_6", "generic_7" }).ToArray());
			Play.Do("click UIController.OnOpenStoryBook", "click UIController.Story_GotoPage2");
			Assert.Equal("特別編2 Secret two", Engine.FindAll<GenericScrollItem>().First(i => i.data1 == "S2").Text);
		}

		[Fact]
		public void ALockedEnemyOpensItsPageWithoutNameOrBonusPictures()
		{
			Play.StartAt(3);
			// Tab 2 is the enemy list, and item 6 is an enemy never met at level 3.
			Play.Do("click UIController.OnOpenCollectionBook", "click UIController.OnTab02Click", "click GenericScrollItem[6].OnButtonClick");
			ProfileScreen page = G.UI.profileScreenEnemy;

			Assert.True(page.container.activeSelf);
			Assert.Equal("???", page.nameLabel.text);
			Assert.False(page.unlock1.gameObject.activeSelf);
			// Tab 3 on a locked page raises an alert instead of opening bonus pictures.
			Play.Do("click UIController.OnTab03Click");
			Assert.NotNull(EtceteraAndroid.ShownAlert);
		}
	
		/// <summary>
		/// Enemy 4 is locked and gives a language-keyed alert, enemy 3 is unlocked but the sharing
		/// app is missing, and only with the app present is a post made.
		/// </summary>
		[Theory]
		[InlineData("4", false, "Enemy_CannotFB")]
		[InlineData("3", false, "Facebook app is not installed")]
		[InlineData("3", true, null)]
		public void AProfileIsSharedOnlyWhenUnlockedAndTheAppIsThere(string enemy, bool app, string alert)
		{
			// The fourth argument is the list of installed packages, empty when the app is absent.
			Play.Start(null, _ => { Play.Level(3, true, 3); PlayerPrefs.SetInt("enemy_3", 1); }, null, app ? new[] { "com.facebook.katana" } : new string[0]);
			// The opening alert has to be dismissed before the profile can be used.
			Play.Do("wait 1", "alert Open");
			// Cleared so that a post left by an earlier test cannot satisfy the last assertion.
			SocialConnector.LastPost = null;
			G.UI.profileScreenEnemy.ShowInfo(1, enemy);
			Play.Do("click ProfileScreen[1].OnFacebookClick", "wait 0.1");

			// Expected alerts that contain a space are literal messages, and the others are keys
			// looked up in the Alert table.
			Assert.Equal(alert == null ? null : alert.Contains(" ") ? alert : Language.Get(alert, "Alert"), EtceteraAndroid.ShownAlert?[1]);
			Assert.Equal(alert == null, SocialConnector.LastPost != null);
		}
	}
}
