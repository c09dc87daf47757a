/*
 * Drives the game's menu layer: the story list, collection book, character profile pages, shop,
 * status panel and a web-view wall ad. Each open or close also switches G.GC.EnableTouchGameplay
 * and the ads shown through G.Ad. Screens open through OpenScreen and close through CloseScreen.
 * FillCollection and FillStoryList rebuild their scroll items from G.GM data and G.Profile
 * progress each time they are shown. Returns to the game through CloseScreen or the status panel
 * share one counter that paces interstitials. Music, effect clips, transition fades and the
 * per-frame experience bar also run through this instance, which Awake publishes as Instance and
 * G.UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace MyStalker
{
	/// <summary>
	/// Each Awake overwrites the static reference, so if two instances exist, the one whose Awake
	/// runs last is the one Instance and G.UI return.
	/// </summary>
	public class UIController : MonoBehaviour
	{	
        /// <summary>
        /// SelectWallAd writes one of these two URLs into uniWebView.url, and OnOpenWallAd loads
        /// whichever one was written last.
        /// </summary>
        public const string RARE_WALL_AD_URL = "http://ads.example/pre/ad/wallAdRare.html";
        public const string WALL_AD_URL = "http://ads.example/pre/ad/wallAd.html";

		public Camera uiCamera;
		public UIPanel uiPanel;

        /// <summary>
        /// OpenScreen toggles each profile screen's container. An active container also changes
        /// what the collection button does in OnOpenCollectionBook.
        /// </summary>
        public ProfileScreen profileScreenMC;
        public ProfileScreen profileScreenEnemy;
        public NewCharacterScreen newCharacterScreen;

        public IngameDialog ingameDialog;

		public GameObject topPanel;
		public GameObject bottomPanel;

        public UIPanel transitionPanel;
		public UIPanel foregroundPanel;

		public UILabel levelText;
		public UILabel expText;

        public UILabel mcUnlockedLabel;
        public UILabel enemyUnlockedLabel;
        public UILabel genericUnlockedLabel;
        public UILabel totalUnlockedLabel;
		
		public UISlider expSlider;
        public UITexture dailyTex;

        public UIScrollView storyList;
		public UIScrollView collectionScrollView;

        public GameObject storyPage1;
        public GameObject storyPage2;
		public GameObject storyNextButton;
		
        public GameObject storyListScreen;
        public GameObject collectionScreen;

        public Transform storyListStartPos;
        public Transform collectionStartPos;

        public UITexture tabBG;
		public UITexture collectionBG;
		public UITexture subBG;
		/// <summary>
		/// SetCollectionTabBG activates the entries whose GameObject name equals the requested name
		/// and hides all the others.
		/// </summary>
		public GameObject[] collectionTabBGs;
		public UITexture collectionBorder;

        public GameObject collectionNextPage;
        public GameObject collectionPrevPage;

        public AudioClip buttonSound;
        public AudioClip newCharacterSound;
        public AudioClip talkFrameSound;
        public AudioClip levelUpSound;
        public AudioClip pheromoneSound;

        public GameObject unlockPictureScreen;
        public UITexture unlockPictureSprite;
        public UITexture unlockPictureTitleSprite;

        public UI2DSprite storyBookButtonSprite;
        public UI2DSprite collectionButtonSprite;

        public GameObject collectionCompRate1;
        public GameObject collectionCompRate2;

        public Sprite collectionSprite;
        public Sprite storyBookSprite01;
        public Sprite storyBookSprite02;

		public UITexture backgroundSprite;
        public UITexture backgroundSpriteIOS;
        public UITexture backgroundSpriteAndroid;

        /// <summary>
        /// When false, the story, collection and shop buttons and the status panel close do
        /// nothing. Opening the status panel ignores this flag while isTutorialAllowOpenStatusPanel
        /// is true.
        /// </summary>
        public bool allowUIButtonInput = true;
		public GameObject storyListItemPrefab;
		/// <summary>
		/// Both prefabs must carry a GenericScrollItem, because the fill methods fetch it with
		/// GetComponent and set its fields right after instantiating.
		/// </summary>
		public GameObject collectionItemPrefab;

        public UITexture endingObject;

        /// <summary>
        /// One source serves music, effect music and one-shots. PlayEffectMusic replaces the music
        /// clip, while PlaySound layers one-shots on top of whatever is playing.
        /// </summary>
        public AudioSource audio;
        public GameObject blackPanel;

        public StatusPanel statusPanel;

        public UITexture pheromoneTexture;

        public UILabel cologneQuantity;

        public UI2DSprite x2Sprite;
        public UI2DSprite rareSprite;
        public UI2DSprite x3Sprite;
        public UI2DSprite superrareSprite;

        public GameObject shopPage;
        public GameObject bottomAd;

        /// <summary>
        /// Active while EnableUIButton(false) is in force. It works apart from allowUIButtonInput,
        /// which the button handlers check separately.
        /// </summary>
        public GameObject inputBlocker;

        public GameObject wallAd;
        public UITexture wallAdButtonTexture;

        public GameObject lineStickerButton;

        public UITexture headerTexture;
        public UITexture headerTexture_jp;

        public UniWebView uniWebView;

        /// <summary>
        /// OnOpenStatusPanel, OnCloseStatusPanel and ActivateCologne read these tutorial gates.
        /// isTutorialAllowUsingPheromone also makes a cologne use free.
        /// </summary>
        public bool isTutorialRunning = false;
		public bool isTutorial2Running = false;

		public bool isTutorialAllowOpenStatusPanel = false;
		public bool isTutorialAllowUsingPheromone = false;
		public bool isTutorialAllowClosingStatusPanel = false;

		public PictureLockButton unlock1;
		public PictureLockButton unlock2;

        /// <summary>
        /// Collection tab from 0 to 5. Tabs 0–2 belong to book 1 and tabs 3–5 repeat the same three
        /// character types for book 2. Subtracting 3 on the second page gives the type index that
        /// FillCollection compares with CharacterData's type constants.
        /// </summary>
        private int _currentTab = 0;
        /// <summary>
        /// OnOpenWallAd writes this and OnCloseWallAd restores it, so closing the wall ad returns
        /// touch gameplay to the state it had when the ad opened.
        /// </summary>
        private bool _savedEnableTouchGameplayState;

        /// <summary>
        /// Counts returns to the game since the last interstitial from this pacing. CloseScreen and
        /// OnCloseStatusPanelAndEnableTouchGameplay raise it, OpenScreen lowers it before closing
        /// the status panel, and it resets to 0 whenever an interstitial shows.
        /// </summary>
        private int numberOfTimesBackToGame;
        /// <summary>
        /// Stays false until this pacing has shown its first interstitial. While false,
        /// FirstInterAdWhenBackToGame is the threshold; afterwards FrequencyInterAdWhenBackToGame
        /// is.
        /// </summary>
        private bool boolOfFirstInterAdWhenBackToGame;

        /// <summary>
        /// The last BGM name passed to PlayMusic. A later call with an empty name replays it, which
        /// lets callers return to the music after PlayEffectMusic.
        /// </summary>
        private string _currentSong = string.Empty;
			
        /// <summary>
        /// Null until Awake has run; it reads the static field that Awake sets.
        /// </summary>
        public static UIController Instance 
        {
            get { return _singleton; }
        }

        public bool IsBGMSet
        {
            // False after StopMusic, which clears the clip. PlayEffectMusic leaves its own clip
            // set, so this is also true while an effect clip is loaded.
            get { return audio.clip != null; }
        }

        public bool IsStoryListMenuOpen
        {
            get { return storyListScreen.activeSelf; }
        }

        /// <summary>
        /// Reads the flag that EnableCollectionScreen keeps together with collectionScreen, not the
        /// GameObject's activeSelf.
        /// </summary>
        public bool IsCollectionMenuOpen
        {
            get { return _isCollectionMenuOpen; }
        }

        /// <summary>
        /// Sets both static handles during Awake, which Unity runs before any Start in the scene,
        /// so other components can use G.UI from their Start.
        /// </summary>
        private void Awake()
        {
            _singleton = this;
            G.UI = this;
        }

        void Start()
        {
            // Each experience gain may show the next queued in-game dialog, and each cologne
            // change refreshes the stat panel.
            G.Profile.OnExpIncrease += ShowIngameDialogByExp;

            G.Profile.OnCologneQuantityUpdate += (int quantityIncrease) =>
            {
                UpdatePlayerStatPanel();
            };

            UpdatePlayerStatPanel();
            
            // PlaySound passes NGUITools.soundVolume to every one-shot, so setting it to 0 here
            // silences all sound effects while music volume stays separate.
            if(G.Profile.SoundOn)
            {
				NGUITools.soundVolume = GameMaster.DEFAULT_SOUND_VOLUMNE;
            }
			else
            {
				NGUITools.soundVolume = 0;
            }

            if(G.Profile.DailyPheromone)
            {
                dailyTex.gameObject.SetActive(true);
            }
            else
            {
                dailyTex.gameObject.SetActive(false);
            }

            uniWebView.SetShowSpinnerWhenLoading(true);

            // Key code 4 from the web view closes the wall ad, the same action Update takes on
            // Escape.
            uniWebView.OnReceivedKeyCode += (UniWebView webView, int keyCode) =>
            {
                if (keyCode == 4)
                {
                    OnCloseWallAd();
                }
            };

            // With the web view's own back handling turned off, the key code handler above is what
            // responds to that key.
            uniWebView.backButtonEnable = false;
            uniWebView.OnReceivedMessage += OnUni_ReceivedMessage;

            // The sticker button shows only in sticker mode 1 and only from LineStickerFromThisLv
            // upward. ShowLineStickerButton does nothing in any other mode.
            lineStickerButton.SetActive(G.Profile.LineStickerMode == 1);
            if(G.Profile.CurrentLevel < G.Profile.LineStickerFromThisLv)
            {
                ShowLineStickerButton(false);
            }

            // Picks the first wall ad now, so the button texture, header textures and URL are set
            // before the player can open it.
            SelectWallAd();

			StartCoroutine(stopIndicator());
        }

		/// <summary>
		/// Stops the platform activity indicator on the coroutine's first frame.
		/// </summary>
		private IEnumerator stopIndicator()
		{
			Handheld.StopActivityIndicator();
			yield return new WaitForSeconds(2);
		}

        /// <summary>
        /// Handles messages the web view passes out. Anything on the market scheme, which
        /// OnOpenWallAd registers, or with a path containing the store domain checked below, is
        /// opened outside the app through OpenUrl. Other messages are only logged.
        /// </summary>
        private void OnUni_ReceivedMessage(UniWebView webview, UniWebViewMessage message)
        {
            Debug.LogError("Scheme: " + message.scheme + ", path: " + message.path);

            if (message.scheme == "market" || message.path.Contains("play.google.com"))
            {
                StartCoroutine(OpenUrl(message.rawMessage));
            }
        }

        /// <summary>
        /// Opens the URL with Application.OpenURL and then lets two frames pass before the
        /// coroutine ends.
        /// </summary>
        private IEnumerator OpenUrl(string url)
        {
            Application.OpenURL(url);
            yield return null;
            yield return null;
        }

        /// <summary>
        /// Escape is polled with GetKey, so it registers on every frame while held. The wall ad
        /// branch runs only while the ad is active, and closing the ad deactivates it, so that
        /// close happens once.
        /// </summary>
        void Update()
        {
            if(Input.GetKey(KeyCode.Escape))
            {
                if(wallAd.activeSelf)
                {
                    OnCloseWallAd();
                }

                if(G.Ad.specialAdContainer.activeSelf)
                {
                    G.Ad.SpecialAd_Back();
                }
            }

            // Shows the daily marker as soon as the profile grants the daily pheromone. Only Start
            // and ActivateCologne hide it.
            if (!dailyTex.gameObject.activeSelf && G.Profile.DailyPheromone)
            {
                dailyTex.gameObject.SetActive(true);
            }

            // Forces the wall ad button visible every frame, so hiding it anywhere else lasts at
            // most until the next Update.
            wallAdButtonTexture.gameObject.SetActive(true);

            // Advances the animated experience bar by one frame's worth.
            SetExpAnimation();
        }

        void OnApplicationPause(bool pauseStatus)
        {
        }

		bool _isCollectionMenuOpen = false;

		/// <summary>
		/// Keeps _isCollectionMenuOpen and the screen's active state together, since
		/// IsCollectionMenuOpen reads the flag.
		/// </summary>
		private void EnableCollectionScreen(bool isEnable)
		{
			_isCollectionMenuOpen = isEnable;
			collectionScreen.SetActive(isEnable);
		}

        /// <summary>
        /// Takes effect only in sticker mode 1. Callers that want the level rule check
        /// LineStickerFromThisLv themselves before showing the button.
        /// </summary>
        private void ShowLineStickerButton(bool isShow)
        {
            if(G.Profile.LineStickerMode == 1)
            {
                lineStickerButton.SetActive(isShow);
            }
        }

		/// <summary>
		/// Toggle for the story button. A press while the list is open returns to gameplay through
		/// CloseScreen, which also counts toward the interstitial. Otherwise the top panel is
		/// hidden, the list opens and page 1 is always rebuilt.
		/// </summary>
		public void OnOpenStoryBook()
        {
			if(!allowUIButtonInput) return;

            if(IsStoryListMenuOpen)
            { 
				G.GC.EnableTouchGameplay = true;
                G.UI.ShowTopPanel(); 
				CloseScreen();
			}
			else
            {                
				G.GC.EnableTouchGameplay = false;
				G.UI.HideTopPanel(); 
                OpenScreen(1);
				FillStoryList(1);
			}
		}

		/// <summary>
		/// Toggle for the collection button, with one extra case. If a profile page opened from the
		/// collection is showing, the press closes it and returns straight to gameplay rather than
		/// to the grid. Otherwise the collection opens, its percentages are refreshed for
		/// _currentTab, and that tab is rebuilt with forceClear so new unlocks appear even when the
		/// tab has not changed.
		/// </summary>
		public void OnOpenCollectionBook()
        {
			if(!allowUIButtonInput) return;

            if(IsCollectionMenuOpen)
            { 
				G.GC.EnableTouchGameplay = true;
                G.UI.ShowTopPanel(); 
				CloseScreen();
			}
			else
            {
                if(profileScreenEnemy.container.activeSelf || profileScreenMC.container.activeSelf)
                {
                    profileScreenEnemy.container.SetActive(false);
                    profileScreenMC.container.SetActive(false);

                    G.GC.EnableTouchGameplay = true;
                    G.UI.ShowTopPanel();
                    CloseScreen();

                    return;
                }

				G.GC.EnableTouchGameplay = false;
				G.UI.HideTopPanel();
                OpenScreen(ScreenOffset.Collection);

                UnlockPercentage();
				FillCollection(_currentTab, true);
			}
		}

        /// <summary>
        /// Fills four percentage labels for the book of the current tab: tabs 0–2 read book 1
        /// counts and tabs 3–5 read book 2. Enemy maximums are tripled in both the enemy and the
        /// total ratios. Example: 12 enemy unlocks against a maximum of 10 gives 12*100/30 = 40,
        /// shown as "40". The math is in float, so a zero maximum produces infinity or NaN text
        /// rather than an exception.
        /// </summary>
        private void UnlockPercentage()
        {
            if (_currentTab <= 2)
            {
                mcUnlockedLabel.text = (G.Profile.MCBook1Unlocked * 100.0f / GameMaster.CurrentMaximumMCBook1).ToString("N0");

                enemyUnlockedLabel.text = (G.Profile.EnemyBook1Unlocked * 100.0f / (GameMaster.CurrentMaximumEnemyBook1 * 3)).ToString("N0");

                genericUnlockedLabel.text = (G.Profile.GenericBook1Unlocked * 100.0f / GameMaster.CurrentMaximumGenericBook1).ToString("N0");

                totalUnlockedLabel.text = (G.Profile.TotalBook1Unlocked * 100.0f / (GameMaster.CurrentMaximumMCBook1 + (GameMaster.CurrentMaximumEnemyBook1 * 3) + GameMaster.CurrentMaximumGenericBook1)).ToString("N0");
            }
            else
            {
                mcUnlockedLabel.text = (G.Profile.MCBook2Unlocked * 100.0f / GameMaster.CurrentMaximumMCBook2).ToString("N0");

                enemyUnlockedLabel.text = (G.Profile.EnemyBook2Unlocked * 100.0f / (GameMaster.CurrentMaximumEnemyBook2 * 3)).ToString("N0");

                genericUnlockedLabel.text = (G.Profile.GenericBook2Unlocked * 100.0f / GameMaster.CurrentMaximumGenericBook2).ToString("N0");

                totalUnlockedLabel.text = (G.Profile.TotalBook2Unlocked * 100.0f / (GameMaster.CurrentMaximumMCBook2 + (GameMaster.CurrentMaximumEnemyBook2 * 3) + GameMaster.CurrentMaximumGenericBook2)).ToString("N0");
            }
        }

        /// <summary>
        /// Shows one menu screen by id, hides the other menu screens, turns off touch gameplay and
        /// sets the ads for that screen. An id that matches no branch changes nothing. Ids come
        /// from ScreenOffset for the collection and the two profile pages, 1 is the story list and
        /// 4 is the shop. Branches are tested in order, so the first matching id wins.
        /// </summary>
        public void OpenScreen(int menuId)
        {
            // Every menu id first closes an open status panel. Where the close counts a return to
            // the game toward the interstitial, the counter is decremented before it, so that this
            // close does not count.
            if (menuId == ScreenOffset.Collection) // collection
            {
                if (statusPanel.gameObject.activeSelf)
                {
                    // Example: with the counter at 2, it drops to 1 here and the close raises it
                    // back to 2. The counter ends where it started, and since it was below the
                    // threshold before, no interstitial fires.
                    if (G.Profile.CurrentLevel >= G.Profile.InterAdWhenBackFromThisLv)
                        numberOfTimesBackToGame--;
                    OnCloseStatusPanelAndEnableTouchGameplay();
                }

                G.GC.EnableTouchGameplay = false;

                EnableCollectionScreen(true);
                storyListScreen.SetActive(false);
                profileScreenMC.container.SetActive(false);
                profileScreenEnemy.container.SetActive(false);
                unlockPictureScreen.SetActive(false);
                shopPage.SetActive(false);

                // The collection button takes storyBookSprite02 while the story button reverts to
                // storyBookSprite01, and CloseScreen restores both. The button's normalSprite2D is
                // set as well as the sprite, so the UIButton's own state changes keep the new
                // look.
                collectionButtonSprite.sprite2D = storyBookSprite02;
                collectionButtonSprite.GetComponent<UIButton>().normalSprite2D = storyBookSprite02;

                storyBookButtonSprite.sprite2D = storyBookSprite01;
                storyBookButtonSprite.GetComponent<UIButton>().normalSprite2D = storyBookSprite01;

                G.Ad.ShowBannerAd(true);
                G.Ad.ShowIconAd(true, true);

                ShowLineStickerButton(false);
            }
            else if (menuId == 1) // story 
            {
                if (statusPanel.gameObject.activeSelf)
                {
                    if (G.Profile.CurrentLevel >= G.Profile.InterAdWhenBackFromThisLv)
                        numberOfTimesBackToGame--;
                    OnCloseStatusPanelAndEnableTouchGameplay();
                }

                G.GC.EnableTouchGameplay = false;

                EnableCollectionScreen(false);
                storyListScreen.SetActive(true);
                unlockPictureScreen.SetActive(false);
                profileScreenMC.container.SetActive(false);
                profileScreenEnemy.container.SetActive(false);
                shopPage.SetActive(false);

                collectionButtonSprite.sprite2D = collectionSprite;
                collectionButtonSprite.GetComponent<UIButton>().normalSprite2D = collectionSprite;

                storyBookButtonSprite.sprite2D = storyBookSprite02;
                storyBookButtonSprite.GetComponent<UIButton>().normalSprite2D = storyBookSprite02;

                // On the story list the banner is shown only up to TOTAL_LEVEL. Past that level
                // the banner is left as it already was.
                if (G.Profile.CurrentLevel <= GameMaster.TOTAL_LEVEL)
                {
                    G.Ad.ShowBannerAd(true);
                }

                G.Ad.ShowIconAd(true, true);

                ShowLineStickerButton(false);
            }
            else if (menuId == ScreenOffset.ProfileScreen[CharacterData.TYPE_MAIN_CHARACTER]) // colletion MC
            {
                if (statusPanel.gameObject.activeSelf)
                {
                    if (G.Profile.CurrentLevel >= G.Profile.InterAdWhenBackFromThisLv)
                        numberOfTimesBackToGame--;
                    OnCloseStatusPanelAndEnableTouchGameplay();
                }

                G.GC.EnableTouchGameplay = false;

                EnableCollectionScreen(false);
                collectionScreen.SetActive(false);
                storyListScreen.SetActive(false);
                unlockPictureScreen.SetActive(false);
                profileScreenMC.container.SetActive(true);
                profileScreenEnemy.container.SetActive(false);
                shopPage.SetActive(false);

                G.Ad.ShowBannerAd(true);
                G.Ad.ShowIconAd(true, true);

                ShowLineStickerButton(false);
            }
            else if(menuId == ScreenOffset.ProfileScreen[CharacterData.TYPE_ENEMY_CHARACTER]) // collection Enemy
            {
                if (statusPanel.gameObject.activeSelf)
                {
                    if (G.Profile.CurrentLevel >= G.Profile.InterAdWhenBackFromThisLv)
                        numberOfTimesBackToGame--;
                    OnCloseStatusPanelAndEnableTouchGameplay();
                }

                G.GC.EnableTouchGameplay = false;

                EnableCollectionScreen(false);
                collectionScreen.SetActive(false);
                storyListScreen.SetActive(false);
                unlockPictureScreen.SetActive(false);
                profileScreenMC.container.SetActive(false);
                profileScreenEnemy.container.SetActive(true);
                shopPage.SetActive(false);

                G.Ad.ShowBannerAd(true);
                G.Ad.ShowIconAd(true, true);

                ShowLineStickerButton(false);
            }
            else if (menuId == 4) // shop page
            {
                if (statusPanel.gameObject.activeSelf)
                {
                    if (G.Profile.CurrentLevel >= G.Profile.InterAdWhenBackFromThisLv)
                        numberOfTimesBackToGame--;
                    OnCloseStatusPanelAndEnableTouchGameplay();
                }

                G.GC.EnableTouchGameplay = false;

                EnableCollectionScreen(false);
                storyListScreen.SetActive(false);
                unlockPictureScreen.SetActive(false);
                profileScreenMC.container.SetActive(false);
                profileScreenEnemy.container.SetActive(false);
                shopPage.SetActive(true);

                // The shop hides every ad, unlike the other screens, which show the banner and the
                // icon ad.
                G.Ad.ShowAllAd(false);

                ShowLineStickerButton(false);
            }
        }

        /// <summary>
        /// Shared path back to gameplay from the menus. It restores both book button sprites, hides
        /// the collection, story, shop and unlock-picture screens, brings back the ads and the top
        /// panel, and re-enables touch gameplay. It then counts one return toward the interstitial.
        /// </summary>
        private void CloseScreen()
        {
            storyBookButtonSprite.sprite2D = storyBookSprite01;
            storyBookButtonSprite.GetComponent<UIButton>().normalSprite2D = storyBookSprite01;

            collectionButtonSprite.sprite2D = collectionSprite;
            collectionButtonSprite.GetComponent<UIButton>().normalSprite2D = collectionSprite;

            EnableCollectionScreen(false);
            storyListScreen.SetActive(false);
            shopPage.SetActive(false);
            unlockPictureScreen.SetActive(false);

            if (G.Profile.CurrentLevel >= G.Profile.LineStickerFromThisLv)
                ShowLineStickerButton(true);

            G.Ad.ShowAllAd(true);

            // If the status panel is still up, the icon ad is shown again with the same arguments
            // the menus use.
            if(G.UI.statusPanel.gameObject.activeSelf)
            {
                G.Ad.ShowIconAd(true, true);
            }

            ShowTopPanel();

            G.GC.EnableTouchGameplay = true;
            
            // OPEN INTER AD
            if (G.Profile.CurrentLevel >= G.Profile.InterAdWhenBackFromThisLv)
            {
                // Pacing example with FirstInterAdWhenBackToGame at 3 and
                // FrequencyInterAdWhenBackToGame at 5. The third counted return shows the first
                // interstitial and resets the counter to 0, and after that every fifth return
                // shows another. Below InterAdWhenBackFromThisLv nothing is counted.
                numberOfTimesBackToGame++;

                if (!boolOfFirstInterAdWhenBackToGame)
                {
                    if (numberOfTimesBackToGame >= G.Profile.FirstInterAdWhenBackToGame)
                    {
                        boolOfFirstInterAdWhenBackToGame = true;
                        numberOfTimesBackToGame = 0;
                        G.Ad.ShowInterAd();
                    }
                }
                else
                {
                    if (numberOfTimesBackToGame >= G.Profile.FrequencyInterAdWhenBackToGame)
                    {
                        numberOfTimesBackToGame = 0;
                        G.Ad.ShowInterAd();
                    }
                }
            }
            
        }

        /// <summary>
        /// The tab buttons keep the current page: on page 2 (a tab above 2) they select tabs 3–5,
        /// otherwise 0–2. FillCollection ignores a click on the tab already shown.
        /// </summary>
        public void OnTab01Click()
        {
            if(_currentTab > 2)
			    FillCollection(3);
			else
				FillCollection(0);
        }

        public void OnTab02Click()
        {
			if(_currentTab > 2)
				FillCollection(4);
			else
				FillCollection(1);
        }

        public void OnTab03Click()
        {
            // The third tab stays locked, showing an alert with an empty callback, until the
            // player's level passes TOTAL_LEVEL.
            if (G.Profile.CurrentLevel <= GameMaster.TOTAL_LEVEL)
            {
                NativeAlert.Show(string.Empty, "まだこちらのページを見る事はできません。", "OK", () =>
                    {

                    });
            }
            else
            {
                if(_currentTab > 2)
                    FillCollection(5);
                else
				    FillCollection(2);
            }
        }

        /// <summary>
        /// The special story opens only when both profile flags are set; otherwise an alert
        /// explains the condition and nothing loads. The story data is loaded before its talk
        /// sequence starts.
        /// </summary>
        public void OnTruthDoorClick()
        {
            if(!G.Profile._report_extra_4 || !G.Profile._found_A_SuperRare)
            {
                NativeAlert.Show("真実の扉", "全てのレアニンプを撃退すると真実の扉を開く事ができます。", "OK", () => 
                {
                    
                });
            }
            else
            {
                G.GM.LoadTruthDoorStory();
                G.Talk.StartTruthDoorSequences();
            }
        }

		/// <summary>
		/// Rebuilds the collection grid for a tab. It removes the existing items, colors the
		/// border, sets the frame and tab backgrounds, then adds one item per character whose type
		/// matches and whose Book string contains the tab number plus one followed by an
		/// underscore. Example: tab 4 uses type 1 and matches Book values containing "5_". Items
		/// are laid out three per row, and a click opens the matching profile page.
		/// </summary>
		private void FillCollection(int tab = 0, bool forceClear = false)
		{
			// Skips the rebuild when the tab is unchanged, unless forceClear is set. The opening
			// path passes true so a reopened collection reflects new unlocks.
			if(!forceClear && (_currentTab == tab)) return;
			
			_currentTab = tab;
			int type = (tab > 2) ? tab-3 : tab;

			// Unity's Destroy takes effect at the end of the frame, so the old items still exist
			// while the new ones are being added below.
			List<GameObject> childrenDestroyList = new List<GameObject>();
			foreach(GenericScrollItem child in collectionScrollView.transform.GetComponentsInChildren<GenericScrollItem>())
				childrenDestroyList.Add(child.gameObject);
			childrenDestroyList.ForEach((GameObject child) => { Destroy(child); });

			Vector3 nextPos = collectionStartPos.position;
			Vector3 nextRowPos = collectionStartPos.position;
			string texturePath = string.Empty;

            Color selectedColor = Color.white;
			
			// Each tab gets its own border color, and any tab outside 0–5 keeps white.
			switch(tab)
			{
			case 0:
				selectedColor = new Color(1f, 0.337254902f, 0.4549019608f);
				break;
			case 1:
				selectedColor = new Color(0.1254901961f, 0.6588235294f, 0.5725490196f);
				break;
			case 2:
				selectedColor = new Color(0.3960784314f, 0.3960784314f, 0.3960784314f);
				break;
			case 3:
				selectedColor = new Color(0.7372549020f, 0f, 0.3960784314f);
				break;
			case 4:
				selectedColor = new Color(0f, 0.4274509804f, 0.5294117647f);
				break;
			case 5:
				selectedColor = new Color(0.2509803922f, 0.2509803922f, 0.2509803922f);
				break;
			default:
				break;
			}
			
			collectionBorder.color = selectedColor;

            // Up to TOTAL_LEVEL, only the main and enemy types get a frame and tab background.
            // After that level, all three types use the "b" frame variants. Before then the
            // generic type keeps whatever background was set last.
            if (G.Profile.CurrentLevel <= GameMaster.TOTAL_LEVEL)
            {
                if (type == CharacterData.TYPE_MAIN_CHARACTER)
                {
                    SetCollectionBG("bookSubFrame1");
                    SetCollectionTabBG("TabBG_1");
                }
                else if (type == CharacterData.TYPE_ENEMY_CHARACTER)
                {
                    SetCollectionBG("bookSubFrame2");
                    SetCollectionTabBG("TabBG_2");
                }
            }
            else
            {
                if (type == CharacterData.TYPE_MAIN_CHARACTER)
                {
                    SetCollectionBG("bookSubFrame1b");
                    SetCollectionTabBG("TabBG_1");
                }
                else if (type == CharacterData.TYPE_ENEMY_CHARACTER)
                {
                    SetCollectionBG("bookSubFrame2b");
                    SetCollectionTabBG("TabBG_2");
                }
                else if (type == CharacterData.TYPE_GENERIC_CHARACTER)
                {
                    SetCollectionBG("bookSubFrame3b");
                    SetCollectionTabBG("TabBG_3");
                }
            }

			int count = 0;

			// Characters are visited in the order characterData lists them, and that order is the
			// on-screen order.
			foreach(CharacterData data in G.GM.characterData.Characters)
			{
				if(data.Type == type && data.Book.Contains((tab + 1) + "_"))
				{
					count += 1;

					GameObject inst = NGUITools.AddChild(collectionScrollView.gameObject, collectionItemPrefab);
					
					inst.transform.position = nextPos;

					var itemData = inst.GetComponent<GenericScrollItem>();

					// The unlock state picks the normal or the "Locked" texture. The click handler
					// below also captures it, so the handler reflects the state at the time the
					// grid was built.
					bool isUnlocked = G.Profile.IsCharacterUnlocked(type, data.ID);

					if(isUnlocked)
						itemData.texture.mainTexture = Resources.Load<Texture2D>("Textures/Collection/book" + data.Book);
					else
					{
                        itemData.texture.mainTexture = Resources.Load<Texture2D>("Textures/Collection/book" + data.Book + "Locked");
					}

                    // Size and offset corrections for specific IDs on tabs 0 and 3. The ID 24
                    // correction applies only when its unlocked texture is shown.
                    if (tab == 0 && data.ID == "4")
                    {
                        itemData.texture.transform.localPosition = new Vector3(10.37f, 0f, 0f);
                        itemData.texture.width = 150;
                        itemData.texture.height = 175;
                    }

                    if (tab == 3 && data.ID == "23")
                    {
                        itemData.texture.transform.localPosition = new Vector3(-1f, 4.7f, 0f);
                        itemData.texture.width = 176;
                        itemData.texture.height = 176;
                    }

                    if (tab == 3 && data.ID == "24" && isUnlocked)
                    {
                        itemData.texture.transform.localPosition = new Vector3(0f, 3.05f, 0f);
                        itemData.texture.width = 142;
                        itemData.texture.height = 177;
                    }

					itemData.data1 = data.ID;
					itemData.data2 = data.Type.ToString();

	                // Enemy items show a star once the kill count for that character reaches its
	                // Unlock2 value. Other types leave the prefab's star state as it is.
	                if (type == CharacterData.TYPE_ENEMY_CHARACTER)
	                {
	                    if (data.Unlock2 <= G.Profile.GetKillCount(type, data.ID))
	                    {
	                        itemData.SetStar(true);
	                    }
	                    else
	                    {
	                        itemData.SetStar(false);
	                    }
	                }

					// A per-item copy of the ID for the click closure.
					string tempId = data.ID;

					itemData.onClick = () =>
					{
						// Main characters that are still locked only show an alert. Every other
						// item opens the enemy profile page, whether it is locked or not.
						if(type == CharacterData.TYPE_MAIN_CHARACTER)
						{
                            if (!isUnlocked)
                            {
                                NativeAlert.Show(string.Empty, Language.Get("MC_CannotView", "Alert"), Language.Get("Yes", "CommonStrings"), () =>
                                {
                                });
                                return;
                            }

							OpenScreen(ScreenOffset.ProfileScreen[CharacterData.TYPE_MAIN_CHARACTER]);

							profileScreenMC.ShowInfo(type, tempId);
						}
						else
						{
							OpenScreen(ScreenOffset.ProfileScreen[CharacterData.TYPE_ENEMY_CHARACTER]);

							profileScreenEnemy.ShowInfo(type, tempId);
						}
					};
					
					// Layout trace: item 1 sits at the start and its nextRowPos is saved. Items 2
					// and 3 each follow the previous item's nextItemPos. After item 3 (3 % 3 == 0)
					// the position jumps to the saved row start, so item 4 begins the second row
					// under item 1.
					if(count % 3 == 1)
						nextRowPos = itemData.nextRowPos.position;

					if(count % 3 == 0)
						nextPos = nextRowPos;
					else
						nextPos = itemData.nextItemPos.position;
				}
				else
					continue;
			}

		    // For the generic type, the items just built are destroyed again, so that tab shows
		    // its frame and border without items.
		    if (type == CharacterData.TYPE_GENERIC_CHARACTER)
		    {
                childrenDestroyList = new List<GameObject>();
                foreach (GenericScrollItem child in collectionScrollView.transform.GetComponentsInChildren<GenericScrollItem>())
                    childrenDestroyList.Add(child.gameObject);
                childrenDestroyList.ForEach((GameObject child) => { Destroy(child); });
		    }

		// Resets the scroll bar to value 0 so each rebuilt tab starts from the same scroll
		// position.
		collectionScrollView.GetComponent<UIScrollBar>().value = 0;
        }

		/// <summary>
		/// Loads the frame texture by name from the Textures/Collection resources folder.
		/// </summary>
		private void SetCollectionBG(string name)
		{
			subBG.mainTexture = Resources.Load<Texture>("Textures/Collection/" + name);
		}

		/// <summary>
		/// All tab backgrounds are hidden first. An unknown name therefore leaves every one hidden,
		/// and if several objects share the name, all of them are shown.
		/// </summary>
		private void SetCollectionTabBG(string name)
		{
			foreach(GameObject obj in collectionTabBGs)
				obj.SetActive(false);
			
			foreach(GameObject obj in collectionTabBGs)
			{
				string objName = obj.name;
				
				if(objName.Equals(name))
				{
					obj.SetActive(true);
				}
			}			
		}

		/// <summary>
		/// Rebuilds the story list for page 1 or 2; any page other than 2 is treated as 1. Old
		/// items are removed, then one item per story in that page's collection is placed, each at
		/// the previous item's nextItemPos. The story type (N, E or S), the player's level and
		/// unlocks decide each item's texture, label and click action. Locked items show an alert,
		/// and unlocked ones replay the story.
		/// </summary>
		private void FillStoryList(int page = 1)
		{
            if(page == 2) // page 2
            {
                storyPage2.SetActive(true);
                storyPage1.SetActive(false);
            }
            else // page 1
            {
                storyPage1.SetActive(true);
                storyPage2.SetActive(false);
            }

			Transform nextPos = storyListStartPos;

			List<GameObject> childrenDestroyList = new List<GameObject>();
			foreach(GenericScrollItem child in storyListScreen.GetComponentsInChildren<GenericScrollItem>())
				childrenDestroyList.Add(child.gameObject);
			childrenDestroyList.ForEach((GameObject child) => 
			{
				// The start marker is kept even if it carries a GenericScrollItem, because new
				// items are positioned from it.
				if(child.transform != storyListStartPos)
					Destroy(child); 
			});

            StoryCollection coll = (page == 1) ? G.GM.storiesBook1 : G.GM.storiesBook2;

			foreach(Story story in coll.StorySequences)
			{
				GameObject item = NGUITools.AddChild(storyList.gameObject, storyListItemPrefab);
				item.transform.position = nextPos.position;

				GenericScrollItem itemData = item.GetComponent<GenericScrollItem>();

				// Main stories lock by level: a story is locked while LevelUnlocked is above
				// CurrentLevel. A locked story at level 15 or 26 still shows its title unless
				// AfterLevel is set. AfterLevel stories show only question marks, and the others
				// show their number with a placeholder.
				if(story.Type == "N")
				{
					if (story.LevelUnlocked > G.Profile.CurrentLevel)
                    {
                        itemData.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/StoryList/storyListButtonLocked");

                        if ((story.LevelUnlocked == 15 || story.LevelUnlocked == 26) && !story.AfterLevel)
                        {
                            itemData.Text = string.Format("第{0}話 {1}", story.Order, story.Title);
                            itemData.data1 = "N" + story.Order;
                        }
                        else if(story.AfterLevel)
                        {
                            itemData.Text = string.Format("  ？？？？？？？？？？？？？？？？？？？？？", story.Order);
                            itemData.data1 = "N" + story.Order;
                        }
                        else
                        {
                            itemData.Text = string.Format("第{0}話       ？？？      ", story.Order);
                            itemData.data1 = "N" + story.Order;
                        }
                        
						itemData.onClick = () =>
						{
                            NativeAlert.Show(string.Empty, Language.Get("StoryNotUnlock", "Alert"), Language.Get("Yes", "CommonStrings"), () =>
                            {
							    
                            });
						};
					}
					else
                    {
                        // differently colored background for page 2
                        if(page == 2)
                        {
                            itemData.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/StoryList/storyListButton_blue");
                        }

						itemData.Text = string.Format("第{0}話 {1}", story.Order, story.Title);
						itemData.data1 = "N" + story.Order;
						// storyId is a per-item local, so each closure replays its own story, for
						// example "N3" for Order 3.
						string storyId = "N" + story.Order;
						
						itemData.onClick = () =>
						{
							// Replays in replay mode. When the talk ends, the UI panel returns
							// while touch gameplay stays off, leaving the player on the story
							// list. The panel is hidden right after the talk screen is started.
							G.Talk.StartTalkScreen(storyId, () =>
							{
								ShowUIPanel();

								G.GC.EnableTouchGameplay = false;
							}, replay: true);
							
							HideUIPanel();	
						};
					}
				}
				else if(story.Type == "E")
				{
                    // Side stories always use the other-story texture. When CharacterUnlocked is
                    // empty, no text or click handler is set here. Otherwise the profile's check
                    // on CharacterUnlocked decides between the locked alert and the replay.
                    itemData.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/StoryList/storyListButtonOtherStory");

					if(story.CharacterUnlocked != string.Empty)
					{
					    if (!G.Profile.IsEnemiesUnlockedByResourceIds(story.CharacterUnlocked))
                        {
                            itemData.Text = string.Format("番外編{0}        ？？？      ", story.Order);
                            itemData.data1 = "E" + story.Order;
                            string tempData = "Story_E" + story.Order;
                            itemData.onClick = () =>
                            {
                                NativeAlert.Show(Language.Get("Story_UnlockTitle", "Alert"), Language.Get(tempData, "Alert"), Language.Get("Yes", "CommonStrings"), () =>
                                {
                                    
                                });
                            };
                        }
                        else
                        {
                            itemData.Text = string.Format("番外編{0} {1}", story.Order, story.Title);
                            itemData.data1 = "E" + story.Order;
                            string storyId = "E" + story.Order;

                            itemData.onClick = () =>
                                                {
                                                    G.Talk.StartTalkScreen(storyId, () =>
                                                     {
                                                         ShowUIPanel();

                                                         G.GC.EnableTouchGameplay = false;
                                                     }, replay: true);
                                                    HideUIPanel();
                                                };
                        }

					}
				}
				else if(story.Type == "S")
				{
				    // Special stories start unlocked, and each condition that is set must also
				    // pass. A nonzero LevelUnlocked needs that level, a non-empty
				    // CharacterUnlocked needs the profile check, and each CompleteBook flag needs
				    // its book's total to equal the weighted maximum exactly. Example: with
				    // maximums of MC 5, enemy 10 and generic 4, book 1 counts as complete at 5 +
				    // 30 + 4 = 39.
				    bool isUnlocked = true;

				    if (story.LevelUnlocked != 0)
				        isUnlocked = isUnlocked && (G.Profile.CurrentLevel >= story.LevelUnlocked);

                    if (story.CharacterUnlocked != string.Empty)
                        isUnlocked = isUnlocked && (G.Profile.IsEnemiesUnlockedByResourceIds(story.CharacterUnlocked));

                    // Enemies weigh three, as in UnlockPercentage.
                    if (story.CompleteBook1)
                        isUnlocked = isUnlocked && (G.Profile.TotalBook1Unlocked == (GameMaster.CurrentMaximumEnemyBook1 * 3 + GameMaster.CurrentMaximumGenericBook1 + GameMaster.CurrentMaximumMCBook1));

                    if (story.CompleteBook2)
                        isUnlocked = isUnlocked && (G.Profile.TotalBook2Unlocked == (GameMaster.CurrentMaximumEnemyBook2 * 3 + GameMaster.CurrentMaximumGenericBook2 + GameMaster.CurrentMaximumMCBook2));
                    
				    if(!isUnlocked)
                    {
                        itemData.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/StoryList/storyListButtonSecretLocked");
                        // Locked special stories show no label at all, only the locked texture.
                        itemData.Text = string.Empty;
                        itemData.data1 = "S" + story.Order;
						string tempData = "Story_S" + story.Order;

						itemData.onClick = () =>
						{
                            NativeAlert.Show(Language.Get("Story_UnlockTitle", "Alert"), Language.Get(tempData, "Alert"), Language.Get("Yes", "CommonStrings"), () =>
                            {

                            });
						};
                    }
                    else
                    {
                        itemData.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/StoryList/storyListButtonSecret");
                        itemData.Text = string.Format("特別編{0} {1}", story.Order, story.Title);
                        itemData.data1 = "S" + story.Order;
						string storyId = "S" + story.Order;
						
						itemData.onClick = () =>
						{
							G.Talk.StartTalkScreen(storyId, () =>
							{
								ShowUIPanel();

								G.GC.EnableTouchGameplay = false;
							}, replay: true);
							
							HideUIPanel();
						};
					}
				}

				// The next item goes at this item's nextItemPos, so the list extends one item at a
				// time.
				nextPos = itemData.nextItemPos;
			}

			// Resets the list's scroll bar to value 0 after the rebuild.
			storyList.GetComponent<UIScrollBar>().value = 0;
		}

		public void SetForegroundAlpha(float alpha)
		{
			foregroundPanel.alpha = alpha;
		}

		/// <summary>
		/// Opens the picture viewer for a book id. lockNo 1 loads the first picture from
		/// UnlockPictures, and 2 loads the second from its subfolder. Any other lockNo opens the
		/// screen with the texture it already had.
		/// </summary>
		public void ShowUnlockPic(string bookId, int lockNo)
		{
			unlockPictureScreen.SetActive(true);

			if(lockNo == 1){
				unlockPictureSprite.mainTexture = Resources.Load<Texture2D>("Textures/UnlockPictures/charaPic" + bookId);
			}
			if(lockNo == 2){
				Debug.Log("Textures/UnlockPictures/SecondUnclockPictures/charaPic" + bookId);

				unlockPictureSprite.mainTexture = Resources.Load<Texture2D>("Textures/UnlockPictures/SecondUnclockPictures/secondCharaPic" + bookId);
			}
		}

		public void UnlockPicBackButton_OnClick()
		{
			unlockPictureScreen.SetActive(false);
		}

        /// <summary>
        /// Runs on each experience increase, through the subscription made in Start. The amount
        /// passed in is not used, only the profile's current totals. At most one queued dialog
        /// plays per call: once CurrentExp reaches its TriggerExp, the dialog shows with a sound
        /// for 3 seconds and the profile moves to the next one. A gain that passes two thresholds
        /// therefore shows the second dialog on the following gain.
        /// </summary>
        public void ShowIngameDialogByExp(int expIncrease)
        {
            IngameSequence sequence = G.Profile.GetCurrentIngameDialog();

            if (sequence != null)
            {
                if (G.Profile.CurrentExp >= sequence.TriggerExp)
                {
                    PlaySound(talkFrameSound, 0.5f);
                    ingameDialog.Show(sequence.Text, sequence.Frame, sequence.BackgroundLevel, timer: 3f, fontSize: 32);
                    G.Profile.MoveToNextIngameDialog();
                }
            }

            // The ending picture is activated once both conditions hold. The activeSelf check
            // stops later gains from loading it again.
            if (G.Profile.CurrentExp >= 870 && (G.Profile.DisplayLevel == 15) && !endingObject.gameObject.activeSelf)
            {
                endingObject.gameObject.SetActive(true);
                endingObject.mainTexture = Resources.Load<Texture2D>("Textures/Ending/oldpicture");
            }
        }

        /// <summary>
        /// Plays the clip as a one-shot on the shared source at the global NGUI sound volume, so it
        /// overlaps the music and any other one-shots.
        /// </summary>
        public void PlaySound(AudioClip clip, float volumeScale = 0.5f)
        {
            audio.PlayOneShot(clip, NGUITools.soundVolume);
        }

        /// <summary>
        /// An empty name replays _currentSong, and any other name becomes the new _currentSong.
        /// Example: after PlayMusic("a") and PlayEffectMusic("b"), calling PlayMusic() loads "a"
        /// again and loops it from the start. The volume follows BgmOn on each call, so a change to
        /// that setting takes effect at the next PlayMusic.
        /// </summary>
        public void PlayMusic(string musicName = "")
        {
            if(musicName == string.Empty && _currentSong != string.Empty)
            {
                musicName = _currentSong;
            }
            else
            {
                _currentSong = musicName;
            }

            if(G.Profile.BgmOn)
            {
                audio.volume = GameMaster.DEFAULT_MUSIC_VOLUMNE;
            }
            else
            {
                audio.volume = 0f;
            }

            audio.clip = Resources.Load<AudioClip>("Audio/BGM/" + musicName);
            audio.loop = true;
            audio.Play();
        }

        public void PlayEffectMusic(string musicName)
        {
            audio.clip = Resources.Load<AudioClip>("Audio/Effect/" + musicName);
            // The effect plays once; PlayMusic sets loop back for the music.
            audio.loop = false;
            audio.Play();            
        }

        /// <summary>
        /// Clearing the clip makes IsBGMSet false and leaves ResumeMusic with nothing to play.
        /// </summary>
        public void StopMusic()
        {
            audio.clip = null;
            audio.Stop();
        }

        public void PauseMusic()
        {
            audio.Pause();
        }

        public void ResumeMusic()
        {
            audio.Play();
        }

        /// <summary>
        /// Fades the transition panel linearly from its current alpha to 1 over 2 seconds. A fade
        /// started from partway still takes the full 2 seconds for the remaining range. onComplete
        /// may be null.
        /// </summary>
        public void TransitionFadeIn(System.Action onComplete)
        {
            DOTween.To(x => transitionPanel.alpha = x, transitionPanel.alpha, 1f, 2f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if(onComplete != null)
                        onComplete();
                });
        }

        /// <summary>
        /// The mirror of TransitionFadeIn: it runs from the current alpha to 0 over 2 seconds, and
        /// onComplete is optional.
        /// </summary>
        public void TransitionFadeOut(System.Action onComplete = null)
        {
            DOTween.To(x => transitionPanel.alpha = x, transitionPanel.alpha, 0f, 2f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if(onComplete != null)
                        onComplete();
                });
        }

        /// <summary>
        /// Story replays hide this panel while a talk screen runs and show it again from the talk's
        /// completion callback.
        /// </summary>
        public void ShowUIPanel()
        {
            uiPanel.gameObject.SetActive(true);
        }

        public void HideUIPanel()
        {
            uiPanel.gameObject.SetActive(false);
        }

		/// <summary>
		/// The book buttons hide the top panel when a menu opens, and CloseScreen shows it again.
		/// </summary>
		public void HideTopPanel()
		{
			topPanel.gameObject.SetActive(false);
		}

        public void HideBottomPanel()
        {
            bottomPanel.gameObject.SetActive(false);
        }

        public void ShowBottomPanel()
        {
            bottomPanel.gameObject.SetActive(true);
        }

        public void ShowTopPanel()
        {
            topPanel.gameObject.SetActive(true);
        }

        public void HideStoryListScreen()
        {
            storyListScreen.SetActive(false);
        }

        public void ShowStoryListScreen()
        {
            storyListScreen.SetActive(true);
        }

        public void SetLevelText(int level)
        {
            levelText.text = level.ToString();
        }

        /// <summary>
        /// Caps the shown value at maxExp, so 120 of 100 reads "100/100". Only the label changes;
        /// SetExpAnimation drives the slider.
        /// </summary>
        public void SetExp(int exp, int maxExp)
        {
            if(exp > maxExp)
            {
                exp = maxExp;
            }
            expText.text = exp.ToString() + "/" + maxExp.ToString();
        }

        /// <summary>
        /// Static, so the animated value is shared by all instances and outlives any single one.
        /// </summary>
        public static float currentExp = 0;
        public static float newExp = 0;

        /// <summary>
        /// Moves currentExp toward the profile's exp at 50 per second. Example: from 100 to 130 at
        /// 60 frames a second, each frame adds about 0.83, so the bar fills in about 0.6 seconds.
        /// The last step can pass 130 slightly, and the next frame snaps back to it. Any drop in
        /// profile exp snaps at once. The slider shows currentExp divided by CurrentLevelUpExp.
        /// </summary>
        private void SetExpAnimation()
        {
            newExp = G.Profile.CurrentExp;

            if (currentExp < newExp)
            {
                currentExp = currentExp + Time.deltaTime * 50;
            }
            else
            {
                currentExp = newExp;
            }

            expSlider.value = currentExp / G.Profile.CurrentLevelUpExp;
        }

		/// <summary>
		/// Loads touchGameBackground followed by the index from the BackgroundLevel folder. Only
		/// backgroundSprite changes, not the platform-specific background textures.
		/// </summary>
		public void DisplayBackground(int index)
        {
			backgroundSprite.mainTexture = Resources.Load<Texture>("Textures/BackgroundLevel/touchGameBackground" + index);
        }

        public void DisplayBackgroundByName(string name)
        {
			backgroundSprite.mainTexture = Resources.Load<Texture>("Textures/BackgroundLevel/" + name);
        }

        public void ClearBackground()
        {
			backgroundSprite.mainTexture = null;
        }

        public GameObject AddForeGround(int level)
        {
            return null;
        }

		/// <summary>
		/// Asks the Android package manager for a launch intent for the package. A null intent, or
		/// an exception from that call (which is logged), reads as not installed. The check relies
		/// on AndroidJavaClass, so it works only in Android builds.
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
				launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage",bundleID);  
			} 
			catch(System.Exception ex){ 
				Debug.LogError("exception"+ex.Message);  
			}  

			if(launchIntent == null)
				return false;
			else
				return true;
		}


        /// <summary>
        /// While isTutorialAllowOpenStatusPanel is true, the panel opens regardless of tutorials or
        /// allowUIButtonInput. Otherwise a running tutorial or disabled input blocks it. Opening
        /// only activates the dim panel and the status panel; OnCloseStatusPanel slides the panel
        /// away before deactivating it.
        /// </summary>
        public void OnOpenStatusPanel()
        {
			if(!isTutorialAllowOpenStatusPanel)
			{
                if (isTutorialRunning)
                    return;

                if (isTutorial2Running)
                    return;

				if(!allowUIButtonInput) return;
			}

            blackPanel.SetActive(true);
            statusPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Checks G.Ad for null before forwarding; the other ad calls in this class use G.Ad
        /// directly.
        /// </summary>
        public void ShowBannerAd(bool isShowing)
        {
            if(G.Ad != null)
            {
                G.Ad.ShowBannerAd(isShowing);
            }
        }

        public void OnCloseStatusPanelAndEnableTouchGameplay()
        {
            // This uses the same interstitial pacing as CloseScreen and shares its counter. Only a
            // close that goes through counts.
			if (!UIController.Instance.allowUIButtonInput) return;

            if (G.Profile.CurrentLevel >= G.Profile.InterAdWhenBackFromThisLv)
            {
				numberOfTimesBackToGame ++;

                if(!boolOfFirstInterAdWhenBackToGame)
                {
                    if(numberOfTimesBackToGame >= G.Profile.FirstInterAdWhenBackToGame)
                    {
                        boolOfFirstInterAdWhenBackToGame = true;
                        numberOfTimesBackToGame = 0;
                        G.Ad.ShowInterAd();
                    }
                }
                else
                {
                    if(numberOfTimesBackToGame >= G.Profile.FrequencyInterAdWhenBackToGame)
                    {
                        numberOfTimesBackToGame = 0;
                        G.Ad.ShowInterAd();
                    }
                }

            }

            OnCloseStatusPanel(reEnableTouchGameplay: true);
        }

        /// <summary>
        /// During tutorial 2 the panel cannot close until isTutorialAllowUsingPheromone is set.
        /// When requested, touch gameplay is re-enabled at once, before the 0.25 second slide to
        /// local y 900 finishes. After the slide, the coroutine started under the name
        /// PlayCharacterUIAnim on this component is stopped and both panels are deactivated.
        /// </summary>
        public void OnCloseStatusPanel(bool reEnableTouchGameplay = true)
        {
            // TUTORIAL
            if(G.UI.isTutorial2Running)
            {
                if(!G.UI.isTutorialAllowUsingPheromone)
                    return;
            }

			if(reEnableTouchGameplay)
				G.GC.EnableTouchGameplay = true;

            statusPanel.gameObject.transform.DOLocalMoveY(900, 0.25f).OnComplete(() =>
            {
                StopCoroutine("PlayCharacterUIAnim");
                blackPanel.gameObject.SetActive(false);
                statusPanel.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Uses one cologne. It closes the status panel without re-enabling touch, fades the
        /// pheromone overlay in over 3 seconds, spawns enemies, then fades the overlay out over 3
        /// seconds. Only then does it restore touch and call onComplete, about 6 seconds in all.
        /// The daily free pheromone is spent first, then cleared and saved; otherwise the count
        /// drops by one. With isTutorialAllowUsingPheromone set, neither is spent.
        /// </summary>
        public void ActivateCologne(System.Action onComplete = null)
        {
            OnCloseStatusPanel(reEnableTouchGameplay: false);

            pheromoneTexture.gameObject.SetActive(true);
            PlaySound(pheromoneSound, 0.5f);

            if(G.Profile.DailyPheromone && !UIController.Instance.isTutorialAllowUsingPheromone)
            {
                G.Profile.DailyPheromone = false;
                G.Profile.Save();
                dailyTex.gameObject.SetActive(false);

            } else if (!UIController.Instance.isTutorialAllowUsingPheromone)
            {
                G.Profile.pheromoneCologne -= 1;
            }


            G.GC.EnableTouchGameplay = false;

            G.Ad.ShowIconAd(false, false);

            DOTween.To((x => pheromoneTexture.alpha = x), 0f, 1f, 3f)
                .OnComplete(() =>
                {
                    G.Spawn.SpawnEnemiesUsingPheromone();

                    G.Ad.ShowAllAd(true);

                    DOTween.To((x => pheromoneTexture.alpha = x), 1f, 0f, 3f)
                        .OnComplete(() =>
                        {
                             pheromoneTexture.gameObject.SetActive(false);
                             G.GC.EnableTouchGameplay = true;

                             if(onComplete != null)
                                onComplete();
                        });
                });
        }

        /// <summary>
        /// Opens the shop through OpenScreen(4). Closing it through CloseScreen counts as a return
        /// toward the interstitial.
        /// </summary>
        public void OnOpenShopPage()
        {
            if(!allowUIButtonInput) return;

            G.GC.EnableTouchGameplay = false;
            OpenScreen(4);
        }

        public void OnCloseShopPage()
        {
            CloseScreen();
        }

        /// <summary>
        /// The x3 badge hides x2 and the superrare badge hides rare, so at most one badge of each
        /// pair shows. Runs from Start and on every cologne update.
        /// </summary>
        public void UpdatePlayerStatPanel()
        {
            cologneQuantity.text = G.Profile.pheromoneCologne.ToString("0");

            x2Sprite.gameObject.SetActive(G.Profile.UnlockedExpx2);
            x3Sprite.gameObject.SetActive(G.Profile.UnlockedExpx3);

            if(x3Sprite.gameObject.activeSelf)
            {
                x2Sprite.gameObject.SetActive(false);
            }

            rareSprite.gameObject.SetActive(G.Profile.UnlockedRare);
            superrareSprite.gameObject.SetActive(G.Profile.UnlockedSuperRare);

            if(superrareSprite.gameObject.activeSelf)
            {
                rareSprite.gameObject.SetActive(false);
            }
        }

        public void Story_GotoPage2()
        {
            FillStoryList(2);
        }

        public void Story_BacktoPage1()
        {
            FillStoryList(1);
        }

        /// <summary>
        /// Moves to the same tab in book 2 by adding 3, so tab 1 becomes 4, and swaps the page
        /// arrows. Percentages are refreshed after _currentTab changes, so they read book 2.
        /// </summary>
        public void Collection_GotoPage2()
        {
            collectionNextPage.SetActive(false);
            collectionPrevPage.SetActive(true);
            FillCollection(_currentTab + 3);
            UnlockPercentage();
        }

        /// <summary>
        /// Moves back to the same tab in book 1 by subtracting 3, so tab 4 becomes 1, then
        /// refreshes the arrows and percentages the same way.
        /// </summary>
        public void Collection_GotoPage1()
        {
            collectionNextPage.SetActive(true);
            collectionPrevPage.SetActive(false);
            FillCollection(_currentTab - 3);
            UnlockPercentage();
        }

        /// <summary>
        /// Saves the touch state for OnCloseWallAd and hides the other ads. The top inset is a
        /// fixed share of the screen height: a height of 1920 gives (int)336.2 = 336. Registering
        /// the market scheme routes those links to OnUni_ReceivedMessage, and Load fetches the URL
        /// that SelectWallAd set last.
        /// </summary>
        public void OnOpenWallAd()
        {
            wallAd.SetActive(true);
            G.Ad.ShowAllAd(false);
            _savedEnableTouchGameplayState = G.GC.EnableTouchGameplay;
            G.GC.EnableTouchGameplay = false;

            int eHeight = (int)(0.1751026f*Screen.height);

            uniWebView.insets =  new UniWebViewEdgeInsets(eHeight, 1, 1, 1);
            uniWebView.backButtonEnable = false;
            uniWebView.AddUrlScheme("market");
            uniWebView.Show();
            uniWebView.Load();
        }

        /// <summary>
        /// About one time in twenty (Random.value at most 0.05) the rare textures and URL are used.
        /// This runs at Start and after every close, so each opening may show a different ad.
        /// </summary>
        public void SelectWallAd()
        {
            if(UnityEngine.Random.value <= 0.05f)
            {
                wallAdButtonTexture.mainTexture = Resources.Load<Texture2D>("Textures/wallAd/rareWallAd");
                headerTexture.mainTexture = Resources.Load<Texture2D>("Textures/wallAd/wallAdHeaderRare");
                headerTexture_jp.mainTexture = Resources.Load<Texture2D>("Textures/wallAd/wallAdHeaderRare_jp");
                uniWebView.url = RARE_WALL_AD_URL;
            }
            else
            {
                wallAdButtonTexture.mainTexture = Resources.Load<Texture2D>("Textures/wallAd/wallAd");
                headerTexture.mainTexture = Resources.Load<Texture2D>("Textures/wallAd/wallAdHeader");
                headerTexture_jp.mainTexture = Resources.Load<Texture2D>("Textures/wallAd/wallAdHeader_jp");
                uniWebView.url = WALL_AD_URL;
            }
        }

        /// <summary>
        /// Restores the touch state saved by OnOpenWallAd, shows the ads again and rolls the next
        /// wall ad.
        /// </summary>
        public void OnCloseWallAd()
        {
            wallAd.SetActive(false);
            uniWebView.Hide();

            G.GC.EnableTouchGameplay = _savedEnableTouchGameplayState;
            G.Ad.ShowAllAd(true);

            SelectWallAd();
        }

        /// <summary>
        /// Passing false activates the input blocker, and passing true removes it.
        /// </summary>
        public void EnableUIButton(bool isEnable = true)
        {
            inputBlocker.SetActive(!isEnable);
        }

        /// <summary>
        /// If the sticker app's package has a launch intent, opens its shop page for
        /// LineStickerShopId through its URL scheme. Otherwise opens that app's store listing.
        /// </summary>
        public void OnLineStickerClick()
        {
            if(IsAppInstalled("jp.naver.line.android"))
            {
                Application.OpenURL("line://shop/detail/" + G.Profile.LineStickerShopId);
			}
			else
			{
				Application.OpenURL("https://play.google.com/store/apps/details?id=jp.naver.line.android");
			}
        }
		
		public void LinkMyStalker()
        {
			if(IsAppInstalled("com.example.mystalker"))
            {
				Application.OpenURL("market://details?id=com.example.mystalker");
			}
			else
			{
				Application.OpenURL("market://details?id=com.example.mystalker");
			}
		}

        /// <summary>
        /// Set by Awake and read through Instance.
        /// </summary>
        private static UIController _singleton = null;
    }
}
