/*
 * Checks the item screens in play: status panel, pheromone use, purchases, paid shop and sound
 * settings. The Start helper writes a level 3 save with the daily free pheromone already spent and
 * the last log set to now. It then applies "name=value" prefs as integers and dismisses the
 * opening alert, so only the tested item changes state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class ItemTests
	{
		static void Start(params string[] prefs)
		{
			Play.Start(save: _ =>
			{
				Play.Level(3, true, 3);
				// A daily of 0 together with a log time of now means no free daily pheromone is
				// offered.
				PlayerPrefs.SetInt("daily", 0);
				PlayerPrefs.SetString("last_log_time", System.DateTime.Now.ToFileTime().ToString());
				// Each pref must hold exactly one "=" with an integer after it, or int.Parse
				// throws.
				foreach (string p in prefs) PlayerPrefs.SetInt(p.Split('=')[0], int.Parse(p.Split('=')[1]));
			});
			Play.Do("wait 1", "alert Open", "wait 1.1");
		}

		/// <summary>
		/// Returns the message part of the last alert, or null when none has been shown.
		/// </summary>
		static string Alert() { return EtceteraAndroid.ShownAlert == null ? null : EtceteraAndroid.ShownAlert[1]; }

		[Fact]
		public void TheStatusPanelShowsTheCountsAndOwnedItemsAndClosesBackToPlay()
		{
			Start("pheromone_normal=5", "exp_x2=1", "rare=1");
			Play.Do("click UIController.OnOpenStatusPanel", "wait 0.5");
			StatusPanel panel = G.UI.statusPanel;

			Assert.True(panel.gameObject.activeSelf);
			Assert.False(G.GC.EnableTouchGameplay);
			Assert.Equal("5", panel.cologneQuantity.text);
			// Owned items fill the ownPos slots in order, with EXPx2 first and Rare second.
			Assert.Equal(panel.ownPos[0], panel.ownX2.transform.parent);
			Assert.Equal(panel.ownPos[1], panel.ownRare.transform.parent);
			Play.Do("click StatusPanel.OwnedRare_OnClick", "wait 0.1");
			Assert.Equal(Language.Get("RareDesc", "Alert"), Alert());
			Play.Do("alert Yes", "click UIController.OnCloseStatusPanelAndEnableTouchGameplay", "wait 1");

			Assert.False(panel.gameObject.activeSelf);
			Assert.True(G.GC.EnableTouchGameplay);
		}

		[Fact]
		public void UsingThePheromoneReplacesTheFieldWithTenEnemies()
		{
			Start("pheromone_normal=2");
			// 56 seconds lets the spawner fill the field before the pheromone is used.
			Play.Do("wait 56");
			EnemyCharacter old = G.GC.EnemyList[0];
			Play.Do("click UIController.OnOpenStatusPanel", "wait 0.5", "click StatusPanel.UsePheromone", "wait 0.1");
			Assert.Equal(Language.Get("PheromoneUse", "Alert"), Alert());
			Play.Do("alert Use", "wait 7");

			// Unity's overloaded equality makes a destroyed enemy compare equal to null, which
			// shows the old field was cleared.
			Assert.True(old == null);
			Assert.Equal(10, G.GC.EnemyList.Count);
			// Stock goes from 2 to 1, since a use is charged to the stock when no daily free use
			// is left.
			Assert.Equal(1, G.Profile.pheromoneCologne);
			Assert.True(G.GC.EnableTouchGameplay);
		}

		[Fact]
		public void APurchaseFromTheHostFailsAndGivesNothing()
		{
			Start();
			Play.Do("click UIController.OnOpenStatusPanel", "wait 0.5", "click StatusPanel.BuyCologne", "wait 0.1");
			Assert.Equal(Language.Get("Pheromone1st", "Alert"), Alert());
			// Paid is not set, so the billing stub fails the purchase.
			Play.Do("alert Buy", "wait 0.1");

			Assert.Equal("Purchase failed", EtceteraAndroid.ShownAlert[0]);
			Assert.Equal(0, G.Profile.pheromoneCologne);
		}

		[Fact]
		public void ThePaidShopGivesTheItemAndClosesWhileItsPagesFollowWhatIsOwned()
		{
			// Owning EXPx2 makes the shop show the EXPx3 panel and hide the EXPx2 button.
			Start("exp_x2=1");
			// The served banner list is replaced with a single entry of chance 100, so the banner
			// that the shop hides is known.
			G.GM.listBannerAds = new System.Collections.Generic.List<GameAd> { new GameAd { order = 1, url = "http://ads.example/pre/ad/banner.html", chance = 100 } };
			Play.Do("click UIController.OnOpenShopPage", "wait 8");
			ShopPage shop = G.UI.shopPage.GetComponent<ShopPage>();
			Assert.True(shop.x3Panel.activeSelf);
			Assert.False(shop.btnBuyX2.activeSelf);
			Assert.True(shop.firstTimeBuyer.activeSelf);
			Assert.False(G.Ad.bottomWebviewBannerAd.visible);

			GoogleIAB.Paid = true;
			Play.Do("click ShopPage.BuyCologne", "wait 0.1");

			// A first-time buyer gets 8, the shop closes, and the main cologne label updates.
			Assert.Equal(8, G.Profile.pheromoneCologne);
			Assert.False(G.UI.shopPage.activeSelf);
			Assert.Equal("8", G.UI.cologneQuantity.text);
		}

		[Fact]
		public void TheSoundSettingsStopAndReplayTheMusicAndMuteTheSounds()
		{
			Start();
			Play.Do("click UIController.OnOpenStatusPanel", "wait 0.5", "click StatusPanel.OpenSoundSetting", "click StatusPanel.BGMToggle");
			Assert.False(G.UI.audio.isPlaying);
			// An effect played while music is off must not stop the background track from coming
			// back when music is turned on again.
			G.UI.PlayEffectMusic("door");
			Play.Do("click StatusPanel.BGMToggle");
			Assert.True(G.UI.audio.isPlaying);
			Assert.Equal("bgm3", G.UI.audio.clip.name);
			Assert.True(G.UI.audio.loop);
			Play.Do("click StatusPanel.SoundToggle");
			Assert.Equal(0f, NGUITools.soundVolume);
			// Sound and music are each toggled an odd number of times in total, so both end off,
			// and the wait lets the setting be saved.
			Play.Do("click StatusPanel.SoundToggle", "click StatusPanel.SoundToggle", "click StatusPanel.BGMToggle", "wait 6");

			Assert.Equal(0, PlayerPrefs.GetInt("sound"));
			Assert.Equal(0, PlayerPrefs.GetInt("bgm"));
		}
	}
}
