/*
 * Checks the shop and item rules that the status panel and the product grants follow. A helper
 * opens the status panel on a level 3 save with chosen prefs, and each test then presses a buy or
 * use button and reads the shown alert or the cologne count. The billing stub is static: Paid
 * makes purchases succeed, and BillingSupported is put back to true after its test so later tests
 * are unaffected.
 */
using System;
using UnityEngine;
using Xunit;

namespace MyStalker.Tests
{
	public class ItemRuleTests
	{
		static void Start(params string[] prefs)
		{
			Play.StartAt(3, prefs);
			// The waits let the start-up alerts and the panel's opening animation finish before
			// buttons are pressed.
			Play.Do("wait 1.1", "click UIController.OnOpenStatusPanel", "wait 0.5");
		}

		/// <summary>
		/// Each tier owned moves the offer to the next one, and owning the top tier gives the "Had"
		/// alert. A prior first purchase turns the cologne offer into Pheromone400.
		/// </summary>
		[Theory]
		[InlineData("BuyExpx2", "", "EXPx2")]
		[InlineData("BuyExpx2", "exp_x2", "EXPx3")]
		[InlineData("BuyExpx2", "exp_x3", "EXPx3Had")]
		[InlineData("BuyIncreaseRare", "", "Rare")]
		[InlineData("BuyIncreaseRare", "rare", "SuperRare")]
		[InlineData("BuyIncreaseRare", "super_rare", "SuperRareHad")]
		[InlineData("BuyCologne", "first_buy", "Pheromone400")]
		public void TheBuyButtonsOfferTheNextTier(string button, string owned, string alert)
		{
			// When nothing is owned, a level pref is passed instead of an item flag.
			Start(owned == "" ? "level=3" : owned + "=1");
			Play.Do("click StatusPanel." + button, "wait 0.1");

			Assert.Equal(Language.Get(alert, "Alert"), EtceteraAndroid.ShownAlert[1]);
		}

		/// <summary>
		/// The four pheromone products give 4, 10, 20 and 80 colognes, and each other product sets
		/// only its own flag.
		/// </summary>
		[Theory]
		[InlineData(Profile.PHEROMONE, 4)]
		[InlineData(Profile.PHEROMONE2, 10)]
		[InlineData(Profile.PHEROMONE3, 20)]
		[InlineData(Profile.PHEROMONE4, 80)]
		[InlineData(Profile.EXPX2, 0)]
		[InlineData(Profile.EXPX3, 0)]
		[InlineData(Profile.RARE, 0)]
		[InlineData(Profile.SUPER_RARE, 0)]
		public void EachProductGivesItsItem(string product, int colognes)
		{
			Start();
			G.Profile.GiveItemBaseOnProductId(product);

			Assert.Equal(colognes, G.Profile.pheromoneCologne);
			Assert.Equal(product == Profile.EXPX2, G.Profile.UnlockedExpx2);
			Assert.Equal(product == Profile.EXPX3, G.Profile.UnlockedExpx3);
			Assert.Equal(product == Profile.RARE, G.Profile.UnlockedRare);
			Assert.Equal(product == Profile.SUPER_RARE, G.Profile.UnlockedSuperRare);
		}

		[Fact]
		public void TheFirstCologneBonusComesOnce()
		{
			Start();
			GoogleIAB.Paid = true;
			Play.Do("click StatusPanel.BuyCologne", "wait 0.1", "alert Buy", "wait 1.1");
			// The first cologne purchase gives 8, twice the usual 4.
			Assert.Equal(8, G.Profile.pheromoneCologne);
			Play.Do("click StatusPanel.BuyCologne", "wait 0.1");
			Assert.Equal(Language.Get("Pheromone400", "Alert"), EtceteraAndroid.ShownAlert[1]);
			Play.Do("alert Buy");

			// The second purchase adds the plain 4, so 8 + 4 = 12.
			Assert.Equal(12, G.Profile.pheromoneCologne);
		}

		[Fact]
		public void TheDailyFreeUseIsSpentBeforeTheStock()
		{
			Play.Start(save: _ =>
			{
				Play.Level(3, true, 3);
				PlayerPrefs.SetInt("pheromone_normal", 2);
				// A last log one day ago makes a daily free use available, and the stock of 2
				// should stay untouched.
				PlayerPrefs.SetString("last_log_time", DateTime.Now.AddDays(-1).ToFileTime().ToString());
			});
			Play.Do("wait 1", "alert Open", "click UIController.OnOpenStatusPanel", "wait 0.5", "click StatusPanel.UsePheromone", "wait 0.1");
			Assert.Equal(Language.Get("PheromoneUseFree", "Alert"), EtceteraAndroid.ShownAlert[1]);
			Play.Do("alert Use", "wait 7");

			Assert.False(G.Profile.DailyPheromone);
			Assert.Equal(2, G.Profile.pheromoneCologne);
		}

		[Theory]
		[InlineData(true, "Initializing Google IAP")]
		[InlineData(false, "Billing not supported")]
		public void WithoutBillingNothingIsBought(bool beforeReady, string alert)
		{
			GoogleIAB.BillingSupported = beforeReady;
			try
			{
				Play.Start(save: _ => Play.Level(3, true, 3));
				// Clearing hasCheckedBilling makes the purchase arrive before billing has been
				// confirmed.
				if (beforeReady) typeof(IAPController).GetField("hasCheckedBilling", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(G.IAP, false);
				GoogleIAB.Paid = true;
				G.IAP.BuyProduct(Profile.PHEROMONE, () => G.Profile.GiveItemBaseOnProductId(Profile.PHEROMONE), () => { });
				// Up to three alerts are answered with their own button until the expected title
				// shows.
				for (int i = 0; i < 3 && EtceteraAndroid.ShownAlert?[0] != alert; i++) Play.Do("alert " + EtceteraAndroid.ShownAlert?[2], "wait 0.1");

				Assert.Equal(alert, EtceteraAndroid.ShownAlert[0]);
				Assert.Equal(0, G.Profile.pheromoneCologne);
			}
			finally { GoogleIAB.BillingSupported = true; }
		}
	}
}
