/*
 * Walks through the story book and the collection book screen by screen. Every test here starts
 * from the same level 3 save, with two main characters and two enemies unlocked, then clicks
 * through lists built of GenericScrollItem objects. It checks titles, alerts, profile pages, a
 * saved picture, the truth door talk, and that closing a book gives touch control back to play.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class BookTests
	{
		/// <summary>
		/// Re-queried after each page change, since the list items are rebuilt.
		/// </summary>
		static GenericScrollItem[] Items() { return Engine.FindAll<GenericScrollItem>().ToArray(); }

		/// <summary>
		/// enemy_3 has 12 kills and enemy_5 has 1, which the collection test reads back as a kill
		/// count label.
		/// </summary>
		static void StartAtLevel3() { Play.StartAt(3, "mc_1", "mc_2", "enemy_3=12", "enemy_5=1"); }

		[Fact]
		public void TheStoryBookListsBothBooksAndReplaysAnUnlockedStory()
		{
			StartAtLevel3();
			Play.Do("click UIController.OnOpenStoryBook");
			GenericScrollItem[] items = Items();

			Assert.Equal(G.GM.storiesBook1.StorySequences.Length, items.Length);
			Assert.Equal("第2話 Second", items[1].Text);
			// Story 4 lies beyond level 3, so its title is masked and tapping it raises
			// StoryNotUnlock.
			Assert.Equal("第4話       ？？？      ", items[3].Text);
			Play.Do("click GenericScrollItem[3].OnButtonClick");
			Assert.Equal(Language.Get("StoryNotUnlock", "Alert"), EtceteraAndroid.ShownAlert[1]);
			Play.Do("alert Yes", "click GenericScrollItem[1].OnButtonClick");
			Assert.Equal("N2 step 0", G.Talk.frameText.text);
			// A replayed story returns to the open list, with gameplay touch still off until the
			// book closes.
			Play.FinishTalk();
			Assert.True(G.UI.IsStoryListMenuOpen);
			Assert.False(G.GC.EnableTouchGameplay);
			Assert.Contains("music: ", Play.Screen());

			Play.Do("click UIController.Story_GotoPage2");
			Assert.Equal(G.GM.storiesBook2.StorySequences.Length, Items().Length);
			// The same button toggles the book, so a second press closes it and gives touch back.
			Play.Do("click UIController.OnOpenStoryBook");
			Assert.False(G.UI.IsStoryListMenuOpen);
			Assert.True(G.GC.EnableTouchGameplay);
		}

		[Fact]
		public void TheCollectionBookOpensProfilesAndSavesABonusPicture()
		{
			StartAtLevel3();
			Play.Do("click UIController.OnOpenCollectionBook");
			// The main character tab lists exactly as many entries as book 1 has main characters.
			Assert.Equal(GameMaster.CurrentMaximumMCBook1, Items().Length);
			// Item 5 is main character 6, which is still locked at level 3.
			Play.Do("click GenericScrollItem[5].OnButtonClick");
			Assert.Equal(Language.Get("MC_CannotView", "Alert"), EtceteraAndroid.ShownAlert[1]);
			Play.Do("alert Yes", "click GenericScrollItem[1].OnButtonClick");
			Assert.Equal("MC 2", G.UI.profileScreenMC.nameLabel.text);
			Play.Do("click ProfileScreen[0].OnRightButtonClick");
			// The right button moves from main character 2 to 3, which is reachable at level 3.
			Assert.Equal("3", G.UI.profileScreenMC.id);
			Play.Do("click ProfileScreen[0].OnBackButtonClick", "click UIController.OnTab02Click");

			Assert.Equal(GameMaster.CurrentMaximumEnemyBook1, Items().Length);
			Play.Do("click GenericScrollItem[2].OnButtonClick");
			ProfileScreen enemy = G.UI.profileScreenEnemy;
			// The enemy at list index 2 is enemy 3, whose 12 kills also unlock its second bonus
			// picture.
			Assert.Equal("12", enemy.killCountLabel.text);
			Assert.False(enemy.unlock2.IsLock);
			Play.Do("click ProfileScreen[1].ShowUnlockPicture2", "click ProfileScreen[1].UnlockPicSaveButton_OnClick");
			// Saving writes a JPEG named from the type, enemy and picture numbers into the gallery
			// folder.
			Assert.True(File.Exists(Path.Combine(EtceteraAndroid.GalleryPath, "2_3_2.jpg")));
			Assert.Equal(Language.Get("SaveImage", "Alert"), EtceteraAndroid.ShownAlert[1]);
			// Going left from enemy 3 reaches locked enemy 2, whose name is masked.
			Play.Do("alert Yes", "click ProfileScreen[1].OnLeftButtonClick");
			Assert.Equal("???", enemy.nameLabel.text);
			Play.Do("click UIController.OnOpenCollectionBook");

			Assert.False(enemy.container.activeSelf);
			Assert.True(G.GC.EnableTouchGameplay);
		}

		[Fact]
		public void TheTruthDoorOpensOnlyWithTheFourthExtraAndASuperRare()
		{
			StartAtLevel3();
			Play.Do("click UIController.OnTruthDoorClick");
			// Without both flags the door only shows its title alert.
			Assert.Equal("真実の扉", EtceteraAndroid.ShownAlert[0]);
			Play.Do("alert OK");

			// Both the fourth extra report and a super rare find are needed before the door talk
			// plays.
			G.Profile._report_extra_4 = G.Profile._found_A_SuperRare = true;
			Play.Do("click UIController.OnTruthDoorClick", "click TalkScreenController.OnClickOnScreen", "wait 0.5");
			Assert.True(G.Talk.obj_truthDoor_enemy.activeSelf);
			// Four more taps move the talk to the man's picture, which the later three-second wait
			// hides again.
			Play.Do("click TalkScreenController.OnClickOnScreen", "click TalkScreenController.OnClickOnScreen", "click TalkScreenController.OnClickOnScreen",
				"click TalkScreenController.OnClickOnScreen", "wait 0.5");
			Assert.True(G.Talk.obj_truthDoor_man.activeSelf);
			Play.Do("wait 3");
			Assert.False(G.Talk.obj_truthDoor_man.activeSelf);
			Play.FinishTalk();

			Assert.False(G.Talk.talkPanel.gameObject.activeSelf);
			// After the door talk, the music returns to bgm3.
			Assert.Contains("music: bgm3", Play.Screen());
		}
	}
}
