/*
 * Exercises the ad, alert, prompt, sharing and reporting behaviour end to end. StartAt opens a
 * saved game at a level, optionally with installed apps, and waits a second; most tests then press
 * Open on the alert shown at start. Tests put their own ad lists on G.GM, drive clicks, keys, link
 * taps, waits and alert buttons through Play, and read banner clients, web views, PlayerPrefs,
 * files and the URLs the engine recorded as opened or requested.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class AdTests
	{
		/// <summary>
		/// Reads a private BannerView field of the ad controller by reflection and returns its
		/// client, whose Shown flag tells whether that banner is up.
		/// </summary>
		static BannerClient Banner(string field)
		{
			BannerView view = (BannerView)typeof(AdController).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(G.Ad);
			return (BannerClient)view.client;
		}

		static void StartAt(int level, params string[] apps)
		{
			Play.Start(null, _ => Play.Level(level, true, 3), null, apps);
			Play.Do("wait 1");
		}

		[Fact]
		public void TheAdsLoadFromTheServedConfigurationAndReloadOnTheirTimers()
		{
			StartAt(3);
			// Presses Open on the news alert that comes up at start; the prompt test further down
			// shows this also opens the news page.
			Play.Do("alert Open");
			G.GM.listBannerAds = new List<GameAd> { new GameAd { order = 1, url = "admob", chance = 100 } };
			Play.Do("wait 10");

			Assert.True(Banner("admobBanner").Shown);
			Assert.False(G.Ad.bottomWebviewBannerAd.visible);
			Assert.True(G.Ad.topWebviewIconAd.visible);
			Assert.Equal("http://ads.example/pre/ad/iconTop.html", G.Ad.topWebviewIconAd.url);
			// Counts the top icon loads logged so far; thirty more seconds must add exactly one.
			int loads = Play.Log.Count(l => l.StartsWith("top icon ad:"));
			Play.Do("wait 30");
			Assert.Equal(loads + 1, Play.Log.Count(l => l.StartsWith("top icon ad:")));
			Play.Do("wait 20");
			// About 61 seconds have now passed since start (1 + 10 + 30 + 20), and the
			// configuration file must have been requested twice in that time.
			Assert.Equal(2, Engine.Requests.Count(r => r.EndsWith("adConfJapanese.txt")));
		}

		[Fact]
		public void ReturningToPlayFromMenusBringsTheInterstitialOnItsCount()
		{
			StartAt(3);
			Play.Do("alert Open");
			G.GM.listInterAds = new List<GameAd> { new GameAd { order = 1, url = "http://ads.example/pre/ad/interAd.html", chance = 100 } };
			// Each open-and-close of the story book is one return to play; after the first pair no
			// interstitial is up, after the second it is.
			Play.Do("click UIController.OnOpenStoryBook", "click UIController.OnOpenStoryBook");
			Assert.False(G.Ad.interAdContainer.activeSelf);
			Play.Do("click UIController.OnOpenStoryBook", "click UIController.OnOpenStoryBook");

			Assert.True(G.Ad.interAdContainer.activeSelf);
			Assert.True(G.Ad.interAd.visible);
			Assert.False(G.GC.EnableTouchGameplay);
			Assert.NotEmpty(G.Ad.interAdController.quoteLabel.text);
			Play.Do("click AdController.InterAd_Back");
			Assert.False(G.Ad.interAdContainer.activeSelf);
			Assert.DoesNotContain("quoteLabel", Play.Screen());
			Assert.True(G.GC.EnableTouchGameplay);
		}

		[Fact]
		public void ATappedInterstitialLinkOpensOnceAfterTwoInterstitials()
		{
			StartAt(3);
			Play.Do("alert Open");
			G.GM.listInterAds = new List<GameAd> { new GameAd { order = 1, url = "http://ads.example/pre/ad/interAd.html", chance = 100 } };
			G.Ad.ShowInterAd();
			Play.Do("click AdController.InterAd_Back");
			G.Ad.ShowInterAd();
			Play.Do("link interAd http://shop.example/interAd", "wait 0.1");

			// Assert.Single with a value checks that exactly one opened URL equals it, so the
			// tapped link opened once across both interstitials.
			Assert.Single(Engine.OpenedUrls, "http://shop.example/interAd");
		}

		[Fact]
		public void EachAdMobInterstitialShowsTheCentreRectangle()
		{
			StartAt(3);
			Play.Do("alert Open");
			G.GM.listInterAds = new List<GameAd> { new GameAd { order = 1, url = "admob", chance = 100 } };
			G.Ad.ShowInterAd();
			Assert.True(Banner("admobBannerC").Shown);
			Play.Do("click AdController.InterAd_Back");
			Assert.False(Banner("admobBannerC").Shown);
			G.Ad.ShowInterAd();
			Assert.True(Banner("admobBannerC").Shown);
		}

		[Fact]
		public void TheWallAndSpecialAdsOpenAndTheBackKeyClosesThem()
		{
			StartAt(3);
			Play.Do("alert Open", "click UIController.OnOpenWallAd");
			Assert.True(G.UI.wallAd.activeSelf);
			Assert.True(G.UI.uniWebView.visible);
			Assert.StartsWith("http://ads.example/pre/ad/wallAd", G.UI.uniWebView.url);
			Play.Do("key escape");
			Assert.False(G.UI.wallAd.activeSelf);

			G.Ad.ShowSpecialAd("http://ads.example/pre/ad/interAd.html");
			Assert.True(G.Ad.specialAd.visible);
			Play.Do("key escape");
			Assert.False(G.Ad.specialAdContainer.activeSelf);
			Assert.True(G.GC.EnableTouchGameplay);
			G.Ad.ShowSpecialAd("http://ads.example/pre/ad/interAd.html");
			Play.Do("link specialAd http://shop.example/special", "wait 0.1");
			Assert.Single(Engine.OpenedUrls, "http://shop.example/special");
		}

		[Fact]
		public void ATappedAdLinkOpensOutsideOnlyForWebAndStoreLinks()
		{
			StartAt(3);
			Play.Do("alert Open");
			// Of the four taps in this test, only the close link must not open outside.
			G.Ad.bottomWebviewBannerAd.TapLink("http://shop.example/item");
			G.Ad.bottomWebviewBannerAd.TapLink("uniwebview://close");
			Play.Do("click UIController.OnOpenWallAd");
			G.UI.uniWebView.TapLink("market://details?id=x");
			G.UI.uniWebView.TapLink("uniwebview://play.google.com/x");
			Play.Do("wait 0.1");

			// Skip(1) passes over the news page opened by the start alert.
			Assert.Equal(new[] { "http://shop.example/item", "market://details?id=x", "uniwebview://play.google.com/x" }, Engine.OpenedUrls.Skip(1));
		}

		[Fact]
		public void AlertsShowOneAtATimeHidingTheWebAdsAndRunTheirButton()
		{
			StartAt(3);
			Play.Do("alert Open");
			int pressed = 0;
			NativeAlert.Show("A", "first", "Yes", "No", () => pressed += 1, () => pressed += 10);
			NativeAlert.Show("B", "second", "OK", () => pressed += 100);
			Play.Do("wait 0.1");

			// The shown alert is title, message, then buttons, with No ahead of Yes in the default
			// language; the second alert waits until the first is answered.
			Assert.Equal(new[] { "A", "first", "No", "Yes" }, EtceteraAndroid.ShownAlert);
			Assert.False(G.Ad.bottomWebviewIconAd.visible);
			Play.Do("alert No");
			Assert.Equal("B", EtceteraAndroid.ShownAlert[0]);
			Play.Do("alert OK");
			// 110 is 10 from No plus 100 from OK; the Yes callback never ran.
			Assert.Equal(110, pressed);
			Assert.True(G.Ad.bottomWebviewIconAd.visible);
		}

		[Fact]
		public void TheBannerStaysHiddenAcrossAReloadWhileAnAlertIsUp()
		{
			StartAt(3);
			Play.Do("alert Open");
			G.GM.listBannerAds = new List<GameAd> { new GameAd { order = 1, url = "http://ads.example/pre/ad/banner.html", chance = 100 } };
			// The alert stays up through the ten-second wait, so the banner must stay hidden
			// across the reload and come back only once OK is pressed.
			NativeAlert.Show("A", "first", "OK", () => { });
			Play.Do("wait 10");
			Assert.False(G.Ad.bottomWebviewBannerAd.visible);
			Play.Do("alert OK");

			Assert.True(G.Ad.bottomWebviewBannerAd.visible);
		}

		[Fact]
		public void ThePromptsAskForAReviewOnOddLevelsAndForSharingFromLevelThree()
		{
			StartAt(3);
			Assert.Equal("News", EtceteraAndroid.ShownAlert[0]);
			Play.Do("alert Open");
			Assert.Contains("http://news.example/news.html", Engine.OpenedUrls);

			// Restarts at level 3 with a social app installed; after FinishTalk and a six-second
			// wait the review prompt must be the shown alert.
			Play.Start(null, _ => Play.Level(3, true), null, "com.twitter.android");
			Play.FinishTalk();
			Play.Do("alert Open", "wait 6");
			Assert.Equal("Review", EtceteraAndroid.ShownAlert[0]);
			Play.Do("alert Review");
			Assert.Equal(1, PlayerPrefs.GetInt("reviewed"));

			Play.Start(null, _ => { Play.Level(4, true); PlayerPrefs.SetInt("reviewed", 1); }, null, "com.twitter.android");
			Play.FinishTalk();
			Play.Do("alert Open", "wait 6");
			Assert.Equal("Share", EtceteraAndroid.ShownAlert[0]);
			Play.Do("alert Twitter");
			Assert.Equal(1, PlayerPrefs.GetInt("isLevelSocialSharing"));
			// Sharing at level 4 must leave the file 1_4.png in the persistent data folder.
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "1_4.png")));
		}

		[Fact]
		public void TheShareButtonsPostTheCharactersPictureAndText()
		{
			StartAt(3, "com.facebook.katana");
			Play.Do("alert Open");
			G.UI.newCharacterScreen.ShowNewCharacter(1, "3");
			Play.Do("click NewCharacterScreen.ShareFB");

			Assert.Equal("Facebook", SocialConnector.LastPost[0]);
			// The post text is the default share text followed by the localized new-character line
			// filled with the character's rarity and the name Enemy 3.
			Assert.Equal(G.Profile.DefaultShareText + string.Format(Language.Get("SocialNewFoundShare", "CommonStrings"), G.Profile.GetCharacterData(1, "3").Rarity, "Enemy 3"), SocialConnector.LastPost[1]);
			Assert.True(File.Exists(SocialConnector.LastPost[2]));
		}

		[Fact]
		public void TheSignInFeaturesPostAfterTheLogin()
		{
			StartAt(3);
			Prime31.TwitterAndroid.logout();
			Prime31.FacebookAndroid.logout();
			SNSTwitterFeature twitter = SNSTwitterFeature.instance;
			SNSFacebookFeature facebook = SNSFacebookFeature.instance;
			Play.Do("wait 0.1");
			// Both posts are made while signed out; the tweet is not logged at once but appears
			// after the next short wait.
			twitter.PostMessage("hello", new byte[] { 1, 2 });
			facebook.PostImage(new byte[] { 1 }, "picture", null);
			Assert.DoesNotContain("Tweet: hello (2 bytes of image)", Play.Log);
			Play.Do("wait 0.1");

			Assert.Contains("Tweet: hello (2 bytes of image)", Play.Log);
			Assert.Contains("Facebook post: picture (1 bytes of image)", Play.Log);
		}

		[Fact]
		public void UnlocksAreReportedOnceAndTheLinksOpenTheirStores()
		{
			// Keeps the saved data so the second start below reuses it with the sticker app
			// installed.
			string data = Play.Start(save: _ => { Play.Level(3, true, 3); PlayerPrefs.SetInt("lineStickerMode", 1); });
			Assert.Contains("http://report.example/not-installed", Engine.Requests);
			Assert.Contains("http://report.example/noapp/3", Engine.Requests);
			Assert.True(G.UI.lineStickerButton.activeSelf);
			Play.Do("alert Open", "click UIController.OnLineStickerClick", "click UIController.LinkMyStalker", "quit");
			Assert.Contains("https://play.google.com/store/apps/details?id=jp.naver.line.android", Engine.OpenedUrls);
			Assert.Contains("market://details?id=com.example.mystalker", Engine.OpenedUrls);

			Play.Start(data, null, null, "jp.naver.line.android");
			// With the app installed and the unlock already reported, the restart must send no
			// report request.
			Assert.DoesNotContain(Engine.Requests, r => r.StartsWith("http://report.example"));
			Play.Do("alert Open", "click UIController.OnLineStickerClick");
			Assert.Contains("line://shop/detail/1000", Engine.OpenedUrls);
		}
	}
}
