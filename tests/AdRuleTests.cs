/*
 * Checks the ad and prompt rules through the running game: each test starts a session at a level
 * with Play, drives it with scripted steps such as clicks, waits and alert buttons, then reads the
 * controllers reached through G, the shown alert, PlayerPrefs and the requests the engine logged.
 * Some tests put their own ad lists on G.GM so the pick is known, and one reaches a private picker
 * by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class AdRuleTests
	{
		[Fact]
		public void AnAdIsPickedByCumulativeChanceAndNoneWhenTheRollIsLeftOver()
		{
			Play.StartAt(3);
			MethodInfo pick = typeof(AdController).GetMethod("pickAnAd", BindingFlags.NonPublic | BindingFlags.Instance);
			G.GM.listBannerAds = new List<GameAd> { new GameAd { url = "a", chance = 30 }, new GameAd { url = "b", chance = 20 } };
			// Calls the private picker a thousand times with argument 0; with chances 30 and 20,
			// about 300 picks should be a, 200 b and the other 500 an empty string, and each
			// window below allows 60 either way.
			string[] picks = Enumerable.Range(0, 1000).Select(_ => (string)pick.Invoke(G.Ad, new object[] { 0 })).ToArray();

			Assert.InRange(picks.Count(p => p == "a"), 240, 360);
			Assert.InRange(picks.Count(p => p == "b"), 140, 260);
			Assert.InRange(picks.Count(p => p == ""), 440, 560);
		}

		[Fact]
		public void AfterTheFirstInterstitialOneComesEveryFrequencyReturns()
		{
			Play.StartAt(3);
			int shown = 0;
			for (int i = 0; i < 8; i++)
			{
				Play.Do("click UIController.OnOpenStatusPanel", "wait 0.3", "click UIController.OnCloseStatusPanelAndEnableTouchGameplay", "wait 0.3");
				if (G.Ad.interAdContainer.activeSelf) { shown++; Play.Do("click AdController.InterAd_Back"); }
			}

			// Eight open-and-close rounds of the status panel bring the interstitial three times;
			// each one is closed before the next round.
			Assert.Equal(3, shown);
		}

		[Fact]
		public void BelowItsLevelReturningCountsNoInterstitial()
		{
			Play.StartAt(1);
			for (int i = 0; i < 4; i++) Play.Do("click UIController.OnOpenStoryBook", "click UIController.OnOpenStoryBook");

			Assert.False(G.Ad.interAdContainer.activeSelf);
		}

		[Fact]
		public void AnAlertButtonRunsOnlyItsOwnCallback()
		{
			Play.StartAt(3);
			int ok = 0, cancel = 0;
			NativeAlert.Show("T", "m", "Yes", "No", () => ok++, () => cancel++);
			Play.Do("wait 0.1");
			EtceteraAndroid.showAlert("T", "m", "Other");
			Play.Do("alert Other", "wait 0.1");

			Assert.Equal(0, ok + cancel);
			Language.Current = LanguageCode.EN;
			try
			{
				NativeAlert.Show("T", "m", "Yes", "No", () => ok++, () => cancel++);
				Play.Do("wait 0.1");
				// Skip(2) drops the title and message; in English the buttons come Yes then No.
				Assert.Equal(new[] { "Yes", "No" }, EtceteraAndroid.ShownAlert.Skip(2));
				Play.Do("alert Yes");
			}
			finally { Language.Current = LanguageCode.JA; }
			Assert.Equal(1, ok);
		}

		[Theory]
		[InlineData("reviewed", 3, "Share")]
		[InlineData("isLevelSocialSharing", 4, null)]
		public void EachPromptStaysAwayOnceItsKeyIsSet(string key, int level, string shown)
		{
			Play.Start(save: _ => { Play.Level(level, true); PlayerPrefs.SetInt(key, 1); }, installedApps: "com.twitter.android");
			Play.FinishTalk();
			Play.Do("alert Open", "wait 6");

			Assert.Equal(shown, EtceteraAndroid.ShownAlert?[0]);
		}

		[Fact]
		public void EachLevelAndExtraIsReportedUnderItsKeyWithTheCompanionAppsUrl()
		{
			Play.Start(save: _ =>
			{
				Play.Level(5, true, 3);
				PlayerPrefs.SetInt("first_log", 1);
				PlayerPrefs.SetInt("haveMyStalker", 1);
				PlayerPrefs.SetInt("report_level_2", 1);
				PlayerPrefs.SetInt("enemy_3", 1);
			});

			// Level 2 was already marked as reported in the save, so its address is absent, and
			// Distinct keeps each address once however often it was requested.
			Assert.Equal(new[] { "http://report.example/app/1", "http://report.example/app/3", "http://report.example/app/4", "http://report.example/app/5", "http://report.example/app/E2" },
				Engine.Requests.Where(r => r.StartsWith("http://report.example")).Distinct());
			Assert.Equal(1, PlayerPrefs.GetInt("report_extra_2"));
			Assert.False(PlayerPrefs.HasKey("report_level_6"));
		}
	}
}
