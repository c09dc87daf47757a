/*
 * Runs a status screen. When enabled, it slides into view, loads its backgrounds, syncs the sound
 * toggle icons and starts a looping character animation. It also refreshes the item count,
 * owned-upgrade icons and collection percentages from the shared profile. Purchase buttons open a
 * native confirm dialog and then an in-app purchase, whose success callback grants the item and
 * refreshes both this panel and the player stat panel. Most handlers check the shared UI input
 * flag, switch it off, and switch it back on later through a delayed Invoke of DelayEnableUI.
 * LateUpdate swaps the character sprite's prefix while keeping its frame suffix.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using MyStalker;

public class StatusPanel : MonoBehaviour
{
    public UI2DSprite characterSprite;
    public UILabel cologneQuantity;

    public UI2DSpriteAnimation characterUIAnim;

    public UIButton buttonBuyX2;
    public UIButton buttonBuyRare;

    public UITexture iconUnlockX2;
    public UITexture iconUnlockRare;
    public UITexture level16AndAboveTexture;

    //block 
    public Transform[] ownPos;
    public GameObject ownX2;
    public GameObject ownX3;
    public GameObject ownRare;
    public GameObject ownSuperRare;


    public UILabel unlockPercentage1;
    public UILabel unlockPercentage2;

    //sound setting object
    public GameObject soundSetting;
    //sound setting button texture
    public UITexture bgmTex;
    public UITexture soundTex;

    public UITexture buyPheromoneTex;
    public UITexture buyExpX3Stamp;
    public UITexture buySuperRareStamp;

    public Texture2D bgmOnSprite;
    public Texture2D bgmOffSprite;
    public Texture2D soundOnSprite;
    public Texture2D soundOffSprite;

    /// <summary>
    /// Set by UpdateCharacterSkin to "main" plus the display level, e.g. level 3 gives "main3". It
    /// is null until that method runs.
    /// </summary>
    private string spritePrefix;
    private PlayerCharacter playerCharacter;

    public UITexture bg1;
    public UITexture bg2;
    public UITexture bg3;

    void Start () {

    }
    void Update () {

    }

    /// <summary>
    /// Runs after the frame's animation step, so whatever frame the animator picked is re-pointed
    /// at the current skin. For example, sprite "main2_3" splits to ["main2","3"], and with prefix
    /// "main5" it loads "main5_3". Only the part after the first underscore is kept. A name without
    /// an underscore is left alone.
    /// </summary>
    void LateUpdate()
    {
        if (characterSprite.sprite2D == null)
        {
            return;
        }

        string[] currentNameArr = characterSprite.sprite2D.name.Split('_');
        if (currentNameArr.Length > 1)
        {
            string tail = currentNameArr[1];
            string newName = spritePrefix + ("_" + tail);
            if (newName != characterSprite.name)
            {
                // Resources.Load yields null when no asset exists at that path. The early return
                // above then skips every later frame until something assigns a sprite again.
                characterSprite.sprite2D = Resources.Load<Sprite>("Textures/Characters/MC/" + newName);
            }
        }
    }

    public void UpdateCharacterSkin()
    {
        spritePrefix = "main" + Profile.Instance.DisplayLevel.ToString();
    }

    /// <summary>
    /// Loops forever in a 12-second cycle: 3s animating facing the default way, 3s on the still
    /// frame "_1", then the same two steps mirrored horizontally. It ends only when stopped or when
    /// the object is deactivated, and each OnEnable starts a fresh one.
    /// </summary>
    public IEnumerator PlayCharacterUIAnim()
    {
        while (true)
        {
            // Restores the default facing, because the second half of the previous cycle left the
            // sprite mirrored.
            characterSprite.gameObject.transform.localScale = Vector3.one;

            characterUIAnim.enabled = true;
            yield return new WaitForSeconds(3f);
            characterUIAnim.enabled = false;
            characterSprite.sprite2D = Resources.Load<Sprite>("Textures/Characters/MC/" + spritePrefix + "_1");

            yield return new WaitForSeconds(3f);

            // A negative X scale flips the sprite so the character faces the other way for the
            // second half.
            characterSprite.gameObject.transform.localScale = new Vector3(-1, 1, 1);


            characterUIAnim.enabled = true;
            yield return new WaitForSeconds(3f);
            characterUIAnim.enabled = false;
            characterSprite.sprite2D = Resources.Load<Sprite>("Textures/Characters/MC/" + spritePrefix + "_1");

            yield return new WaitForSeconds(3f);


            
        }

    }

    private void Awake()
    {


    }

	/// <summary>
	/// Order matters here. Backgrounds and sound icons are set first, then gameplay touches are
	/// blocked while the panel is up. Next come the slide-in, the animation, the skin prefix and
	/// the data refresh, and the tutorial is notified last with state 1.
	/// </summary>
	void OnEnable() {
        SetTextures();

        if (G.Profile.BgmOn)
            bgmTex.mainTexture = bgmOnSprite;
        else
            bgmTex.mainTexture = bgmOffSprite;

        if (G.Profile.SoundOn)
            soundTex.mainTexture = soundOnSprite;
        else
            soundTex.mainTexture = soundOffSprite;

        G.GC.EnableTouchGameplay = false;
        // Tweens the panel's local Y to 80 over a quarter second.
        transform.DOLocalMoveY(80, 0.25f);

        // Started by name, so it can also be stopped by name. The coroutine runs only up to its
        // first wait here, and it first uses spritePrefix after 3 seconds. By then
        // UpdateCharacterSkin on the next line has set the prefix.
        StartCoroutine("PlayCharacterUIAnim");

        UpdateCharacterSkin();
        UpdateStatusPanelUI();

        if (G.UI.isTutorial2Running)
        {
            G.GC.tutorial.NotifyStatusPanelState(1);
        }

        // UpdateStatusPanelUI, called just above, has shown the icon ads already.
        if (G.Ad != null)
            G.Ad.ShowIconAd();
	}

	void OnDisable()
	{
	}

    private void SetTextures()
    {
        bg1.mainTexture = Resources.Load<Texture>("Textures/Status/statusBackground");
        bg2.mainTexture = Resources.Load<Texture>("Textures/Status/statusBackground_jp");
        bg3.mainTexture = Resources.Load<Texture>("Textures/Status/freePheromoneCampaign");
    }

	/// <summary>
	/// Compares the tapped button's text with a fixed label literal. On a match it activates the
	/// cologne with no completion callback; on any other text it only logs.
	/// </summary>
	private void alertButtonClickedEvent(string text){
		if(text == "はい"){
			Debug.Log("Prepare to spawn 10 enemies!!!");
			UIController.Instance.ActivateCologne(null);
		}else{
			Debug.Log("Cancel using Pheromone Cologne");
		}
	}

    /// <summary>
    /// Skips when UI input is off, then locks buttons for one second. The dialog text is the
    /// first-time offer only while sale mode is first-time and the "first_buy" key is absent from
    /// PlayerPrefs.
    /// </summary>
    public void BuyCologne()
    {
        if (!G.UI.allowUIButtonInput)
            return;

        G.UI.EnableUIButton(false);
        Invoke("DelayEnableUI", 1f);

        string alertContents = string.Empty;

        if (G.Profile.ItemSaleModeFirstTime && !PlayerPrefs.HasKey("first_buy"))
        {
            alertContents = Language.Get("Pheromone1st", "Alert");
        }
        else
        {
            alertContents = Language.Get("Pheromone400", "Alert");
        }

        NativeAlert.Show(Language.Get("Pheromone", "CommonStrings"), alertContents, Language.Get("Buy", "CommonStrings"), Language.Get("No", "CommonStrings"), delegate ()
        {
            G.IAP.BuyProduct("leavegamenin.pheromone1", delegate ()
            {
                G.Profile.GiveItemBaseOnProductId("leavegamenin.pheromone1");

                // The first-time condition is checked again inside the success callback. A second
                // purchase made after the key is saved therefore gets no bonus.
                if (G.Profile.ItemSaleModeFirstTime && !PlayerPrefs.HasKey("first_buy"))
                {
                    // Added on top of whatever GiveItemBaseOnProductId grants for this product,
                    // and saved with the key so the bonus is given once per stored prefs.
                    G.Profile.pheromoneCologne += 4;

                    PlayerPrefs.SetInt("first_buy", 1);
                    PlayerPrefs.Save();
                }

                G.UI.UpdatePlayerStatPanel();

                UpdateStatusPanelUI();
            }, delegate ()
            {

            });

        }, delegate ()
        {

        });
    }

    /// <summary>
    /// Three tiers. If x3 is owned, only an info dialog appears. If x2 is owned, x3 is offered.
    /// Otherwise x2 is offered, so x3 can be bought only after x2.
    /// </summary>
    public void BuyExpx2()
    {
        if (!G.UI.allowUIButtonInput)
            return;

        G.UI.EnableUIButton(false);
        Invoke("DelayEnableUI", 1f);

        if (G.Profile.UnlockedExpx3)
        {
            NativeAlert.Show(Language.Get("ExpX3", "CommonStrings"), Language.Get("EXPx3Had", "Alert"), Language.Get("Yes", "CommonStrings"), delegate () {

            });
        }
        else if (G.Profile.UnlockedExpx2)
        {
            NativeAlert.Show(Language.Get("ExpX3", "CommonStrings"), Language.Get("EXPx3", "Alert"), Language.Get("Buy", "CommonStrings"), Language.Get("No", "CommonStrings"), delegate () {

                G.IAP.BuyProduct("leavegamenin.expx3", delegate () {
                    G.Profile.GiveItemBaseOnProductId("leavegamenin.expx3");

                    UpdateStatusPanelUI();
                    G.UI.UpdatePlayerStatPanel();

                }, delegate () {

                });

            }, delegate () {

            });
        }
        else
        {
            NativeAlert.Show(Language.Get("ExpX", "CommonStrings"), Language.Get("EXPx2", "Alert"), Language.Get("Buy", "CommonStrings"), Language.Get("No", "CommonStrings"), delegate () {

                G.IAP.BuyProduct("leavegamenin.expx2", delegate () {
                    G.Profile.GiveItemBaseOnProductId("leavegamenin.expx2");

                    UpdateStatusPanelUI();
                    G.UI.UpdatePlayerStatPanel();

                }, delegate () {

                });

            }, delegate () {

            });
        }

    }

    /// <summary>
    /// Same tier logic as BuyExpx2: an info dialog once super rare is owned, a super rare offer
    /// once rare is owned, and otherwise a rare offer.
    /// </summary>
    public void BuyIncreaseRare()
    {
        if (!G.UI.allowUIButtonInput)
            return;

        G.UI.EnableUIButton(false);
        Invoke("DelayEnableUI", 1f);

        if (G.Profile.UnlockedSuperRare)
        {
            NativeAlert.Show(Language.Get("SuperRareCologne", "CommonStrings"), Language.Get("SuperRareHad", "Alert"), Language.Get("Yes", "CommonStrings"), delegate () {

            });
        }
        else if (G.Profile.UnlockedRare)
        {
            NativeAlert.Show(Language.Get("SuperRareCologne", "CommonStrings"), Language.Get("SuperRare", "Alert"), Language.Get("Buy", "CommonStrings"), Language.Get("No", "CommonStrings"), delegate () {

                G.IAP.BuyProduct("leavegamenin.superrare", delegate () {
                    G.Profile.GiveItemBaseOnProductId("leavegamenin.superrare");

                    G.UI.UpdatePlayerStatPanel();
                    UpdateStatusPanelUI();

                }, delegate () {

                });

            }, delegate () {

            });
        }
        else
        {
            NativeAlert.Show(Language.Get("RareCologne", "CommonStrings"), Language.Get("Rare", "Alert"), Language.Get("Buy", "CommonStrings"), Language.Get("No", "CommonStrings"), delegate () {

                G.IAP.BuyProduct("leavegamenin.rare", delegate () {
                    G.Profile.GiveItemBaseOnProductId("leavegamenin.rare");

                    G.UI.UpdatePlayerStatPanel();
                    UpdateStatusPanelUI();

                }, delegate () {

                });

            }, delegate () {

            });
        }

    }

    /// <summary>
    /// Checks that the level has not ended rather than checking the input flag. Use is possible
    /// with a daily free item, stock above zero, or a tutorial that allows it.
    /// </summary>
    public void UsePheromone()
    {
        if (G.GC.IsLevelEnd)
            return;

        G.UI.EnableUIButton(false);
        Invoke("DelayEnableUI", 1f);

        if (G.Profile.DailyPheromone || G.Profile.pheromoneCologne > 0 || G.UI.isTutorialAllowUsingPheromone)
        {
            // During tutorial 2 without permission, this returns silently; buttons stay locked
            // until the one-second delayed re-enable.
            if (G.UI.isTutorial2Running && !G.UI.isTutorialAllowUsingPheromone)
                return;

            // On level 1 the item cannot be used, and only a notice is shown.
            if (G.Profile.CurrentLevel == 1)
            {
                NativeAlert.Show(Language.Get("Pheromone", "CommonStrings"), Language.Get("PheromoneLevel2", "Alert"), Language.Get("Yes", "CommonStrings"), delegate () {

                });
            }
            else
            {
                System.Action callback = OnPheromoneUse;
                System.Action nullCallback = delegate () { };

                // In the tutorial, declining plays the talk sound and replays the tutorial line at
                // index 4 rather than closing quietly.
                if (G.UI.isTutorialAllowUsingPheromone)
                {
                    NativeAlert.Show(Language.Get("PheromoneUseFreeTitle", "Alert"), Language.Get("PheromoneUseFree", "Alert"), Language.Get("Use", "CommonStrings"), Language.Get("No", "CommonStrings"), callback, delegate () {

                        G.UI.PlaySound(G.UI.talkFrameSound, 0.5f);
                        G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks2.Items[4], delegate () {


                        });


                    });
                }
                else
                {
                    if (G.Profile.DailyPheromone)
                    {
                        NativeAlert.Show(Language.Get("PheromoneUseFreeTitle", "Alert"), Language.Get("PheromoneUseFree", "Alert"), Language.Get("Use", "CommonStrings"), Language.Get("No", "CommonStrings"), callback, nullCallback);
                    }
                    else
                    {
                        NativeAlert.Show(Language.Get("PheromoneUseTitle", "Alert"), Language.Get("PheromoneUse", "Alert"), Language.Get("Use", "CommonStrings"), Language.Get("No", "CommonStrings"), callback, nullCallback);
                    }
                }

            }

        }
        else
        {
            // With nothing to use, confirming closes this panel (passing true) and opens the shop.
            NativeAlert.Show(Language.Get("PheromoneUseEmptyTitle", "Alert"), Language.Get("PheromoneUseEmpty", "Alert"), Language.Get("Yes", "CommonStrings"), Language.Get("No", "CommonStrings"), delegate () {
                G.UI.OnCloseStatusPanel(true);
                G.UI.OnOpenShopPage();
            }, delegate () {

            });
            Debug.Log("Not enough Pheromone Cologne");
        }

    }

    /// <summary>
    /// Dismisses the in-game dialog before activating the cologne. The tutorial flag is read again
    /// when activation completes, so the tutorial is notified only if it still allows use at that
    /// moment.
    /// </summary>
    private void OnPheromoneUse()
    {
        G.UI.ingameDialog.Dismiss();

        G.UI.ActivateCologne(delegate () {
            //NOTIFY TUTORIAL
            if (G.UI.isTutorialAllowUsingPheromone)
            {
                G.GC.tutorial.NotifyUsePheromone();
            }
        });
    }

    /// <summary>
    /// Refreshes every profile-driven element. It is called on enable and after each successful
    /// purchase.
    /// </summary>
    public void UpdateStatusPanelUI()
    {
        if (G.Ad != null)
            G.Ad.ShowIconAd();

        // The "0" format prints the count with no decimals.
        cologneQuantity.text = G.Profile.pheromoneCologne.ToString("0");
        // Enemy entries count three times in the total. For example, 30 unlocked with maxima 10,
        // 20 and 30 gives 10+60+30=100, and 30*100/100 = 30, so the label shows "30". "N0" rounds
        // to a whole number with group separators.
        unlockPercentage1.text = ((float)(G.Profile.TotalBook1Unlocked * 100) / (GameMaster.CurrentMaximumMCBook1 + GameMaster.CurrentMaximumEnemyBook1 * 3 + GameMaster.CurrentMaximumGenericBook1)).ToString("N0");
        unlockPercentage2.text = ((float)(G.Profile.TotalBook2Unlocked * 100) / (GameMaster.CurrentMaximumMCBook2 + GameMaster.CurrentMaximumEnemyBook2 * 3 + GameMaster.CurrentMaximumGenericBook2)).ToString("N0");

        if (G.Profile.DailyPheromone)
        {
            buyPheromoneTex.mainTexture = Resources.Load<Texture2D>("Textures/Status/useItemFree");
        }
        else
        {
            buyPheromoneTex.mainTexture = Resources.Load<Texture2D>("Textures/Status/useItem");
        }

        // Stamps are switched on whenever the lower tier is owned. Nothing here ever hides them.
        if (G.Profile.UnlockedExpx2)
        {
            if (G.Profile.UnlockedExpx3)
            {
                buyExpX3Stamp.gameObject.SetActive(true);
            }
            else
            {
                buyExpX3Stamp.gameObject.SetActive(true);
            }
        }

        if (G.Profile.UnlockedRare)
        {
            if (G.Profile.UnlockedSuperRare)
            {
                buySuperRareStamp.gameObject.SetActive(true);
            }
            else
            {
                buySuperRareStamp.gameObject.SetActive(true);
            }
        }

        // Owned icons are packed into the ownPos slots from index 0 in the order x2, x3, rare,
        // super rare. Owning only x2 and rare puts x2 in slot 0 and rare in slot 1. All four owned
        // needs at least four slots, and icons not owned are left untouched.
        int icon_pos = 0;

        if (G.Profile.UnlockedExpx2)
        {
            ownX2.SetActive(G.Profile.UnlockedExpx2);
            // Setting the parent keeps the world position, so the local position is zeroed next to
            // center the icon in its slot.
            ownX2.transform.parent = ownPos[icon_pos];
            ownX2.transform.localPosition = Vector3.zero;
            icon_pos++;
        }

        if (G.Profile.UnlockedExpx3)
        {
            ownX3.SetActive(G.Profile.UnlockedExpx3);
            ownX3.transform.parent = ownPos[icon_pos];
            ownX3.transform.localPosition = Vector3.zero;
            icon_pos++;
        }

        if (G.Profile.UnlockedRare)
        {
            ownRare.SetActive(G.Profile.UnlockedRare);
            ownRare.transform.parent = ownPos[icon_pos];
            ownRare.transform.localPosition = Vector3.zero;
            icon_pos++;
        }

        if (G.Profile.UnlockedSuperRare)
        {
            ownSuperRare.SetActive(G.Profile.UnlockedSuperRare);
            ownSuperRare.transform.parent = ownPos[icon_pos];
            ownSuperRare.transform.localPosition = Vector3.zero;
            icon_pos++;
        }
    }

    public void OpenSoundSetting()
    {
        if (!G.UI.allowUIButtonInput)
        {
            return;
        }

        soundSetting.SetActive(true);
    }

    public void BackFromSoundSetting()
    {
        soundSetting.SetActive(false);
    }

    /// <summary>
    /// Flips the stored flag first, then sets the icon and music playback from the new value.
    /// </summary>
    public void BGMToggle()
    {
        G.Profile.BgmOn = !G.Profile.BgmOn;

        if (G.Profile.BgmOn)
            bgmTex.mainTexture = bgmOnSprite;
        else
            bgmTex.mainTexture = bgmOffSprite;

        if (G.Profile.BgmOn)
            G.UI.PlayMusic();
        else
            G.UI.StopMusic();
    }

    /// <summary>
    /// Sound effects are muted by setting the NGUI global volume to zero, and restored to the
    /// default volume when switched back on.
    /// </summary>
    public void SoundToggle()
    {
        G.Profile.SoundOn = !G.Profile.SoundOn;

        if (G.Profile.SoundOn)
            soundTex.mainTexture = soundOnSprite;
        else
            soundTex.mainTexture = soundOffSprite;

        if (G.Profile.SoundOn)
            NGUITools.soundVolume = GameMaster.DEFAULT_SOUND_VOLUMNE;
        else
            NGUITools.soundVolume = 0f;
    }

    /// <summary>
    /// The app check runs before buttons are locked, so a missing app returns without the delayed
    /// re-enable.
    /// </summary>
    public void ShareFB()
    {
        if (!G.UI.allowUIButtonInput)
            return;

        if (!IsAppInstalled("com.facebook.katana"))
        {
            NativeAlert.Show(string.Empty, "Facebook app is not installed", "OK", delegate () { });
            return;
        }

        G.UI.EnableUIButton(false);
        Invoke("DelayEnableUI", 0.5f);

        CharacterData c = G.Profile.GetCharacterData(CharacterData.TYPE_MAIN_CHARACTER, G.Profile.DisplayLevel.ToString());

        // The image is the collection texture for the current display-level character's book. It
        // is written to a file, and that file's path is passed to the share call.
        Texture2D tex = Resources.Load<Texture2D>("Textures/Collection/book" + c.Book);
        string mes = G.Profile.DefaultShareText;
        string url = GameMaster.SaveTextureToFile(tex, c.Book + ".png");

        SocialConnector.PostMessage(SocialConnector.ServiceType.Facebook, mes + string.Format(Language.Get("SocialNewFoundShare", "CommonStrings"), c.Rarity , Language.Get("MC_" + c.ID, "CharacterName")), string.Empty, url);
    }

    public void ShareTwitter()
    {
        if (!G.UI.allowUIButtonInput)
            return;

        if (!IsAppInstalled("com.twitter.android"))
        {
            NativeAlert.Show(string.Empty, "Twitter app is not installed", "OK", delegate () { });
            return;
        }

        G.UI.EnableUIButton(false);
        Invoke("DelayEnableUI", 2f);

        CharacterData c = G.Profile.GetCharacterData(CharacterData.TYPE_MAIN_CHARACTER, G.Profile.DisplayLevel.ToString());

        Texture2D tex = Resources.Load<Texture2D>("Textures/Collection/book" + c.Book);
        string mes = G.Profile.DefaultShareText;
        string url = GameMaster.SaveTextureToFile(tex, c.Book + ".png");


         SocialConnector.PostMessage(SocialConnector.ServiceType.Twitter, mes + string.Format(Language.Get("SocialNewFoundShare", "CommonStrings"), c.Rarity, Language.Get("MC_" + c.ID, "CharacterName")), string.Empty, url);
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it would silently stop buttons from unlocking.
    /// </summary>
    public void DelayEnableUI()
    {
        G.UI.EnableUIButton(true);
    }

    /// <summary>
    /// The four owned-icon handlers each show a description dialog with one Yes button and a
    /// callback that does nothing.
    /// </summary>
    public void OwnedExpX2_OnClick()
    {
        NativeAlert.Show(string.Empty , Language.Get("EXPx2Desc", "Alert"), Language.Get("Yes", "CommonStrings"), delegate () {

        });
    }

    public void OwnedExpX3_OnClick()
    {
        NativeAlert.Show(string.Empty, Language.Get("EXPx3Desc", "Alert"), Language.Get("Yes", "CommonStrings"), delegate () {

        });
    }

    public void OwnedRare_OnClick()
    {
        NativeAlert.Show(string.Empty, Language.Get("RareDesc", "Alert"), Language.Get("Yes", "CommonStrings"), delegate () {

        });
    }

    public void OwnedSuperRare_OnClick()
    {
        NativeAlert.Show(string.Empty, Language.Get("SuperRareDesc", "Alert"), Language.Get("Yes", "CommonStrings"), delegate () {

        });
    }

    /// <summary>
    /// Uses the Android package manager through the Unity player activity. An app counts as
    /// installed only when it has a launch intent.
    /// </summary>
    public bool IsAppInstalled(string bundleID)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        Debug.Log(" ********LaunchOtherApp ");
        AndroidJavaObject launchIntent = null;
        try
        {
            // Any exception from the Java call is logged, and launchIntent stays null, so the app
            // is reported as not installed.
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (System.Exception e)
        {
            Debug.LogError("exception" + e.Message);

        }
        if (launchIntent == null)
            return false;
        else
            return true;
    }
}
