/*
 * Drives a two-page shop. On each enable it loads the page textures, sets which purchase buttons
 * show from the profile's unlock flags, and shows the first-buyer banners while the first-buy
 * offer is open. Each Buy method asks G.IAP for one product ID. Its success callback grants the
 * item through the profile, returns to page 1, refreshes the stat panel and closes the shop, and
 * its failure callback does nothing. The PlayerPrefs key first_buy marks the one-time bonus as
 * given.
 */
using UnityEngine;

public class ShopPage : MonoBehaviour {

    public GameObject btnBuyX2, btnBuyRare;
    public GameObject x3Panel;
    public UITexture btnBuyX3;
    public GameObject superRarePanel;
    public UITexture btnBuySuperRare;

    public GameObject page1, page2;

	public GameObject firstTimeBuyer, firstTimeBuyerP2;

	public UITexture page1_bg, page1_title,page1_description, page1_bgContructionNextPage,
		page2_bg, page2_bg2,page2_title;
	// Use this for initialization
	void Awake () {
		
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// Runs each time the page is activated, so a purchase made earlier shows the next time it
    /// opens.
    /// </summary>
    void OnEnable()
    {
		ShowTextures();

        if (MyStalker.G.Profile.UnlockedExpx2)
        {
            

            // Once the x2 upgrade is owned its button hides and the x3 panel appears, clickable
            // until x3 is also owned.
            btnBuyX2.SetActive(false);
            x3Panel.SetActive(true);
            btnBuyX3.collider2D.enabled = true;
            if (MyStalker.G.Profile.UnlockedExpx3)
            {
                // With x3 owned: the collider goes off so it cannot be tapped, the tint turns
                // fully opaque white and the got texture replaces the buy image.
                btnBuyX3.collider2D.enabled = false;
                btnBuyX3.color = new Color(1, 1, 1, 1);
                btnBuyX3.mainTexture = Resources.Load<Texture2D>("Textures/ShopPage/gotOnShopPage");
            }

        }
        // The same two-step pattern for rare, then super rare.
        if (MyStalker.G.Profile.UnlockedRare)
        {
            superRarePanel.SetActive(true);
            btnBuyRare.SetActive(false);
            btnBuySuperRare.collider2D.enabled = true;
            if (MyStalker.G.Profile.UnlockedSuperRare)
            {
                btnBuySuperRare.collider2D.enabled = false;
                btnBuySuperRare.color = new Color(1, 1, 1, 1);
                btnBuySuperRare.mainTexture = Resources.Load<Texture2D>("Textures/ShopPage/gotOnShopPage");
            }
        }

        // With neither first-tier upgrade owned, both second-tier panels hide and both first-tier
        // buttons show; other mixes keep what the branches above set.
        if(!MyStalker.G.Profile.UnlockedExpx2 && !MyStalker.G.Profile.UnlockedRare)
        {
            superRarePanel.SetActive(false);
            x3Panel.SetActive(false);
            btnBuyRare.SetActive(true);
            btnBuyX2.SetActive(true);
        }

        Debug.Log(MyStalker.G.Profile.ItemSaleModeFirstTime + " - " + PlayerPrefs.HasKey("first_buy"));
		// The banners show only while the profile's first-time sale mode is on and first_buy has
		// never been saved.
		if (MyStalker.G.Profile.ItemSaleModeFirstTime && ! PlayerPrefs.HasKey("first_buy"))
        {
			firstTimeBuyer.SetActive(true);
			firstTimeBuyerP2.SetActive(true);
        }
        else
        {
			firstTimeBuyer.SetActive(false);
			firstTimeBuyerP2.SetActive(false);
        }
    }
	
	/// <summary>
	/// Assigns every page texture from Resources on each enable.
	/// </summary>
	void ShowTextures()
	{
		page1_bg.mainTexture = Resources.Load<Texture2D>("Textures/ShopPage/shopPageBackground");
		page1_title.mainTexture = Resources.Load<Texture2D>("Textures/ShopPage/shopPageBackground_jp");
		page1_bgContructionNextPage.mainTexture = Resources.Load<Texture2D>("Textures/ShopPage/shopPageDescription1LabelForP2_1_jp");
		page1_description.mainTexture = Resources.Load<Texture2D>("Textures/ShopPage/shopPageDescription1_jp");
		page2_bg.mainTexture = Resources.Load<Texture2D>("Textures/ShopPage/shopPageBackground");
		page2_bg2.mainTexture = Resources.Load<Texture2D>("Textures/ShopPage/shopPageDescription2_jp");
		page2_title.mainTexture = Resources.Load<Texture2D>("Textures/ShopPage/shopPageBackground_jp");
	}
    public void GoToPage2()
    {
        // Only one page is active after either call.
        page2.SetActive(true);
        page1.SetActive(false);
    }

    public void BackToPage1()
    {
        page1.SetActive(true);
        page2.SetActive(false);
    }

    public void BuyCologne()
    {
        // Success and failure callbacks are passed separately; only success changes state.
        MyStalker.G.IAP.BuyProduct("leavegamenin.pheromone1", () =>
        {
			MyStalker.G.Profile.GiveItemBaseOnProductId("leavegamenin.pheromone1");

			// One-time bonus: the first cologne bought during first-time sale mode adds 4 more on
			// top of what GiveItemBaseOnProductId gave, then first_buy is set so neither the bonus
			// nor the banners come back.
			if(MyStalker.G.Profile.ItemSaleModeFirstTime && ! PlayerPrefs.HasKey("first_buy"))
			{
				// - add 4 more item 
				
				MyStalker.G.Profile.pheromoneCologne +=4 ;
				
				PlayerPrefs.SetInt("first_buy",1);
				// Written to disk now rather than when the application quits.
				PlayerPrefs.Save();
			}
			
            BackToPage1();
            MyStalker.G.UI.UpdatePlayerStatPanel();
            MyStalker.G.UI.OnCloseShopPage();


        }, () =>
        {
        });
    }

	public void BuyCologneBatch1()
    {
        // The batch methods differ only in product ID and get no first-buy bonus.
        MyStalker.G.IAP.BuyProduct("leavegamenin.pheromone2", () =>
        {
            MyStalker.G.Profile.GiveItemBaseOnProductId("leavegamenin.pheromone2");
            BackToPage1();
            MyStalker.G.UI.UpdatePlayerStatPanel();
            MyStalker.G.UI.OnCloseShopPage();


        }, () =>
        {
        });
    }
	public void BuyCologneBatch2()
    {
        MyStalker.G.IAP.BuyProduct("leavegamenin.pheromone3", () =>
        {
            MyStalker.G.Profile.GiveItemBaseOnProductId("leavegamenin.pheromone3");
            BackToPage1();
            MyStalker.G.UI.UpdatePlayerStatPanel();
            MyStalker.G.UI.OnCloseShopPage();


        }, () =>
        {
        });
    }
	public void BuyCologneBatch3()
    {
        MyStalker.G.IAP.BuyProduct("leavegamenin.pheromone4", () =>
        {
            MyStalker.G.Profile.GiveItemBaseOnProductId("leavegamenin.pheromone4");
            BackToPage1();
            MyStalker.G.UI.UpdatePlayerStatPanel();
            MyStalker.G.UI.OnCloseShopPage();


        }, () =>
        {
        });
    }


    /// <summary>
    /// Owning this makes OnEnable show the x3 panel the next time.
    /// </summary>
    public void BuyExpx2()
    {
        MyStalker.G.IAP.BuyProduct("leavegamenin.expx2", () =>
        {
            MyStalker.G.Profile.GiveItemBaseOnProductId("leavegamenin.expx2");
            BackToPage1();
            MyStalker.G.UI.UpdatePlayerStatPanel();
            MyStalker.G.UI.OnCloseShopPage();


        }, () =>
        {
        });
    }
    public void BuyExpx3()
    {
        MyStalker.G.IAP.BuyProduct("leavegamenin.expx3", () =>
        {
            MyStalker.G.Profile.GiveItemBaseOnProductId("leavegamenin.expx3");
            BackToPage1();
            MyStalker.G.UI.UpdatePlayerStatPanel();
            MyStalker.G.UI.OnCloseShopPage();


        }, () =>
        {
        });
    }

    /// <summary>
    /// Owning this makes OnEnable show the super rare panel the next time.
    /// </summary>
    public void BuyIncreaseRare()
    {
        MyStalker.G.IAP.BuyProduct("leavegamenin.rare", () =>
        {
            MyStalker.G.Profile.GiveItemBaseOnProductId("leavegamenin.rare");
            BackToPage1();
            MyStalker.G.UI.UpdatePlayerStatPanel();
            MyStalker.G.UI.OnCloseShopPage();

        }, () =>
        {
        });
    }

    public void BuySuperIncreaseRare()
    {
        MyStalker.G.IAP.BuyProduct("leavegamenin.superrare", () =>
        {
            MyStalker.G.Profile.GiveItemBaseOnProductId("leavegamenin.superrare");
            BackToPage1();
            MyStalker.G.UI.UpdatePlayerStatPanel();
            MyStalker.G.UI.OnCloseShopPage();

        }, () =>
        {
        });
    }

	
}
