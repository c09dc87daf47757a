/*
 * Plays the level story screen, both tutorials and the in-game dialog through scripted Play.Do
 * steps (clicks, waits, enemy taps, alert answers), then asserts on the shared G objects and
 * PlayerPrefs flags. Play.FinishTalk closes the story so the tutorial that follows can begin.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class TalkAndTutorialTests
	{
		[Fact]
		public void TheLevelStoryShowsEachStepThenHandsOverOnce()
		{
			Play.Start();
			UILabel text = G.Talk.frameText;

			// The opening step has its own size and color. Later steps switch to size 41.
			Assert.Equal("Day 3 begins." + System.Environment.NewLine + "A new story.", text.text);
			Assert.Equal(36, text.fontSize);
			Assert.Equal(Color.red, text.color);
			Play.Do("click TalkScreenController.OnClickOnScreen", "wait 0.1");
			Assert.Equal("N1 step 1", text.text);
			Assert.Equal(41, text.fontSize);
			// Two clicks with no wait between them advance only one step, and step 2 puts exactly
			// one item under obj_items_root.
			Play.Do("click TalkScreenController.OnClickOnScreen", "click TalkScreenController.OnClickOnScreen");
			Assert.Equal("N1 step 2", text.text);
			Assert.Single(G.Talk.obj_items_root.transform.Cast<Transform>());
			Play.Do("wait 1", "click TalkScreenController.OnClickOnScreen", "click TalkScreenController.OnClickOnScreen");
			Assert.Equal("N1 step 3", text.text);
			Assert.Null(G.Talk.manSprite.sprite2D);
			Assert.Equal(120, G.Talk.manSprite.transform.localPosition.x);
			Assert.Empty(G.Talk.obj_items_root.transform.Cast<Transform>());
			// Past the last step, a click leaves the text unchanged. Only FinishTalk closes the
			// panel and starts the tutorial.
			Play.Do("wait 0.6", "click TalkScreenController.OnClickOnScreen");
			Assert.Equal("N1 step 3", text.text);

			Play.FinishTalk();

			Assert.False(G.Talk.talkPanel.gameObject.activeSelf);
			Assert.True(G.UI.isTutorialRunning);
			Assert.Equal(G.GM.tutorialTalks.Items[0].Text, G.UI.ingameDialog.frameText.text);
		}

		[Fact]
		public void TheFirstTutorialTeachesAttackAndDisposeThenStartsPlay()
		{
			Play.Start();
			Play.FinishTalk();
			Play.Do("wait 4");
			Play.Next(2);
			Play.Do("wait 3", "tap enemy 0", "wait 2");
			// A tap during the tutorial knocks the enemy unconscious.
			Assert.True(Host.Commands.Enemies()[0].IsUnconcious);
			Play.Next(3);
			Play.Do("tap enemy 0", "wait 2");
			Play.Next(7);
			Play.Do("wait 4");

			// Finishing tutorial 1 stores its flag, leaves nine enemies and turns touch gameplay
			// on.
			Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
			Assert.False(G.UI.isTutorialRunning);
			Assert.Equal(9, G.GC.EnemyList.Count);
			Assert.True(G.GC.EnableTouchGameplay);
		}

		[Fact]
		public void TheSecondTutorialLeadsToThePheromoneAndTenEnemies()
		{
			Play.Start(save: _ => Play.Level(2));
			Play.FinishTalk();
			Play.Do("wait 6");
			Assert.True(G.UI.isTutorial2Running);
			Play.Next(1);
			Play.Do("click UIController.OnOpenStatusPanel", "wait 0.5");
			// Two close clicks in a row still leave the status panel open, and no interstitial ad
			// appears.
			Play.Do("click UIController.OnCloseStatusPanelAndEnableTouchGameplay", "click UIController.OnCloseStatusPanelAndEnableTouchGameplay");
			Assert.True(G.UI.statusPanel.gameObject.activeSelf);
			Assert.False(G.Ad.interAdContainer.activeSelf);
			Play.Next(1);
			// Answering No to the pheromone alert moves the dialog to item 4 of tutorialTalks2.
			// Answering Use later brings the enemy count to ten.
			Play.Do("click StatusPanel.UsePheromone", "wait 0.5", "alert No", "wait 0.5");
			Assert.Equal(G.GM.tutorialTalks2.Items[4].Text, G.UI.ingameDialog.frameText.text);
			Play.Do("wait 1", "click StatusPanel.UsePheromone", "wait 0.5", "alert Use", "wait 8");
			Assert.Equal(10, G.GC.EnemyList.Count);
			Play.Next(4);

			Assert.Equal(1, PlayerPrefs.GetInt("tutorial2"));
			Assert.False(G.UI.isTutorial2Running);
			Assert.True(G.GC.EnableTouchGameplay);
		}
	
		/// <summary>
		/// The columns are level, tutorial done, tutorial2 done, exp and expected. For example,
		/// level 2 with only tutorial 1 done runs tutorial 2, and level 1 with tutorial 1 done runs
		/// nothing.
		/// </summary>
		[Theory]
		[InlineData(1, false, false, 0, true)]
		[InlineData(1, true, false, 0, false)]
		[InlineData(2, true, false, 0, true)]
		[InlineData(2, true, true, 0, false)]
		[InlineData(2, true, false, 6, true)]
		[InlineData(1, true, false, 6, false)]
		public void ATutorialRunsOnlyAtItsLevelUntilDone(int level, bool tutorial, bool tutorial2, int exp, bool runs)
		{
			Play.Start(save: _ =>
			{
				Play.Level(level, tutorial2, exp);
				PlayerPrefs.SetInt("tutorial", tutorial ? 1 : 0);
			});
			// With nonzero exp the test closes no talk before checking.
			if (exp == 0) Play.FinishTalk();

			Assert.Equal(runs, G.GC.tutorial.container.activeSelf);
			Assert.NotNull(G.GC.mc);
		}

		[Fact]
		public void TheDialogFitsLongTextAndHoldsTheNextClickWhenAsked()
		{
			Play.Start();
			IngameDialog dialog = G.UI.ingameDialog;
			int clicks = 0;

			// At 45 characters the font shrinks to 28, while 44 keeps 32. IsDisablePressNext makes
			// the next click skip the callback.
			dialog.ShowTut(new IngameSequence { Text = new string('x', 45), IsDisablePressNext = true }, () => clicks++);
			Assert.Equal(28, dialog.frameText.fontSize);
			dialog.OnButtonClick();
			Assert.Equal(0, clicks);

			dialog.ShowTut(new IngameSequence { Text = new string('x', 44) }, () => clicks++);
			Assert.Equal(32, dialog.frameText.fontSize);
			dialog.OnButtonClick();
			dialog.OnButtonClick();
			Assert.Equal(1, clicks);
		}

		[Fact]
		public void OnlyTheNewestTalkCallbackRunsAndOnlyOnce()
		{
			Play.Start(save: _ => Play.Level(3, true));
			Play.FinishTalk();
			int first = 0, second = 0;

			// The second call replaces the first callback, so after closing only the N3 callback
			// runs, and it runs once.
			G.Talk.StartTalkScreen("N2", () => first++);
			G.Talk.StartTalkScreen("N3", () => second++);
			Play.FinishTalk();
			Play.Do("click TalkScreenController.OnClickOnScreen", "wait 3");

			Assert.Equal(0, first);
			Assert.Equal(1, second);
		}
	}
}
