/*
 * Runs one level of the game: it sets up the level, spawns the main character, turns taps into
 * attacks or pickups, and moves from one level to the next. Start picks a path from the saved
 * profile: a talk screen for a fresh level, a tutorial on levels 1 and 2, or normal gameplay. Taps
 * on conscious enemies go into targetList, and Update works through that list one enemy per frame.
 * Tapping an unconscious enemy disposes of it and adds experience. When experience reaches the
 * level-up threshold, OnGameEnd walks the character off screen, cleans up, raises the level and
 * returns through the talk screen to StartTutorial or StartGameplay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

namespace MyStalker
{
	public class GameController : MonoBehaviour
    {
        public enum EACH_CHARACTER_TYPE { MC, ENEMY, GENERIC }
        /// <summary>
        /// Set when a level is finishing, either by the walk-off in OnGameEnd or by the ending
        /// cutscene. StartTutorial and StartGameplay clear it again.
        /// </summary>
        private bool _isLevelEnd;
        /// <summary>
        /// Gate checked first in EasyTouch_On_TouchDown. While it is false, taps do nothing.
        /// MCWalkIntro and OnGameEnd turn it off during scripted movement.
        /// </summary>
        private bool _enableTouchGameplay;
		private static GameController _singleton;
        /// <summary>
        /// Replaced each time StartTutorial or StartGameplay creates a new character from a prefab.
        /// The previous one is destroyed through ScheduleAutoDestroy in CleanUpForNextLevel.
        /// </summary>
        public PlayerCharacter mc;
        /// <summary>
        /// Enemies that are alive in the current level. Disposing of one removes it here, and
        /// ClearEnemy and StartTutorial empty the list.
        /// </summary>
        public List<EnemyCharacter> enemyList = new List<EnemyCharacter>();
        /// <summary>
        /// Queue of conscious enemies the player has tapped. Update attacks the head of the queue,
        /// and disposing of an enemy clears the whole queue.
        /// </summary>
        public List<EnemyCharacter> targetList = new List<EnemyCharacter>();
        public MovableRegion floor;
        public EndingCutscene endingCutscene;
        public Tutorial tutorial;



		// Game Resources Links
        public GameObject spawnPointsGO;
        public GameObject enemyPrefab;
        public GameObject gameplayRoot;
        public GameObject foregroundGO;
        public GameObject mcSpawnPoint;
        public Transform outofscreenPos;
		public Camera gameplayCamera;
		public GameObject blackenScreen;
        public Transform polePosition;
        public Transform manPosition;
        public Transform mcIntroPos1;
        public Transform mcIntroPos2;
        public Transform manIntroPos1;
        public Transform[] tf_mcWalkFirstAllLv;
        public Transform mc_pos_lv1;
        public Transform tf_posMCResume;
		public GameObject btn_touchAbove;
		public GameObject btn_touchBelow;
		public LayerMask pickLayer;
		/// <summary>
		/// Filled in Start with every direct child transform of spawnPointsGO, in hierarchy order.
		/// </summary>
		public List<Transform> spawnPoints;
		private DateTime _lastPauseTime;

		/// <summary>
		/// Set in Awake, so it is only valid after this component has awoken. Touch handling reads
		/// pickLayer through it.
		/// </summary>
		public static GameController Instance { get { return _singleton; } }
		/// <summary>
		/// Returns the same list object as enemyList. The lock only covers reading the reference,
		/// not later use of the list by the caller.
		/// </summary>
		public List<EnemyCharacter> EnemyList {
			get {
				lock (enemyList)
				{
					return enemyList;
				}
			}
		}

        public bool IsLevelEnd { get{ return _isLevelEnd; } }
        public bool EnableTouchGameplay
        {
            get{ return _enableTouchGameplay; }
            // Turning gameplay touch on also asks the ad service to show its ads, when one exists.
            // Turning it off only stores the flag.
            set{
                if (value)
                {
                    if (G.Ad != null)
                    {
                        G.Ad.ShowAllAd(true);
                    }
                }
                this._enableTouchGameplay = value;
            }
        }
        /// <summary>
        /// Publishes this instance both as the static singleton and as G.GC. Other components can
        /// reach the controller once Awake has run.
        /// </summary>
        private void Awake()
		{
            _singleton = this;
            G.GC = this;
		}

        // Use this for initialization
        private void Start()
        {
            // Collects the spawn points before any spawning code might read spawnPoints.
            G.Ad.ShowAllAd(true);
            foreach (Transform spawnLocation in spawnPointsGO.transform)
			{
				spawnPoints.Add(spawnLocation);
			}

            // Zero experience means the level has not been played yet. The UI is hidden and the
            // talk screen plays first, then OnTalkSequenceEnd picks tutorial or gameplay.
            if (G.Profile.CurrentExp == 0)
            {
                G.UI.HideUIPanel();
                G.Talk.StartTalkScreenByLevel(G.Profile.DisplayLevel, OnTalkSequenceEnd);
            }
            else
            {
				// && binds tighter than ||. The tutorial runs for level 1 when Tutorial is unset,
				// or for level 2 when Tutorial2 is unset; otherwise normal gameplay starts.
				if (G.Profile.Tutorial == false && G.Profile.CurrentLevel == 1 || G.Profile.Tutorial2 == false && G.Profile.CurrentLevel == 2)
				{
					StartTutorial();
				}
				else
				{
					StartGameplay();
				}
			}
		}

        // Update is called once per frame
        private void Update()
        {
            // Handles at most one queued target per frame, and only while the main character is
            // not locked in a dispose. Otherwise the target waits in the queue.
            if (targetList.Count > 0)
            {
                if (G.GC.mc.IsLockedInDisposed == false) //check another
                {
                    // The first two displayed levels use a separate attack routine.
                    if (G.Profile.DisplayLevel == 1 || G.Profile.DisplayLevel == 2)
                    {
                        G.GC.mc.AttackLvl1NLvl2(targetList[0], true);
                    }
                    else
                    {
                        G.GC.mc.Attack(targetList[0], true);
                    }
                    // The target leaves the queue as soon as the attack is issued, whatever the
                    // attack's outcome.
                    targetList.RemoveAt(0);
                }
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
        }

        /// <summary>
        /// Sets up the level 1 or level 2 tutorial. It removes leftover enemies and stops spawning,
        /// creates the main character, and hands control to the tutorial after an intro walk.
        /// </summary>
        private void StartTutorial()
        {   
            G.UI.ShowUIPanel();
            G.Profile.LoadLevelData();
            _isLevelEnd  = false;
            _enableTouchGameplay = true;

            G.UI.DisplayBackground(G.Profile.CurrentLevel);
            // Experience is reset before the UI shows it, so the tutorial always starts from 0
            // toward the level-up amount.
            G.Profile.ClearExp();
            G.UI.SetLevelText(G.Profile.CurrentLevel);
            G.UI.SetExp(G.Profile.CurrentExp, G.Profile.CurrentLevelUpExp);
            UnityEngine.Debug.Log(G.Profile.CurrentExp + "/" + G.Profile.CurrentLevelUpExp);
            G.UI.UpdatePlayerStatPanel();

            tutorial.container.SetActive(true);
            G.Profile.CheckUnlockLevel();

            // Spawning is paused before the list is emptied, so no new enemy is added while the
            // old ones are destroyed.
            G.Spawn.PauseSpawning();
            // Removes each enemy from the head of the list before destroying its GameObject, until
            // the list is empty.
            while(G.GC.EnemyList.Count > 0)
            {
                var deathCharacter = G.GC.EnemyList[0];
                G.GC.enemyList.RemoveAt(0);
                Destroy(deathCharacter.gameObject);
            }
            G.GC.EnemyList.Clear();

            var levelData = G.GM.GetLevelSequences(G.Profile.DisplayLevel);
            
            // Keeps any music that is already playing. A track is started only when none is set.
            if (!G.UI.IsBGMSet)
            {
                G.UI.PlayMusic(levelData.BGM);
            }

            UnityEngine.Debug.Log(G.Profile.CurrentLevel);
            // Level 1 tutorial: the character starts at the pole with a second character beside
            // it, and both walk to their intro marks over 4 seconds.
            if (G.Profile.CurrentLevel == 1)
            {                
                var mcObject = NGUITools.AddChild(gameplayRoot, UnityEngine.Resources.Load<GameObject>("Prefabs/MC/" + levelData.MainCharacterPrefab));
                mcObject.transform.position = polePosition.transform.position;
                var boy = NGUITools.AddChild(gameplayRoot, UnityEngine.Resources.Load<GameObject>("Prefabs/Others/Boy"));
                boy.transform.position = manPosition.transform.position;
                
                this.mc = mcObject.GetComponent<PlayerCharacter>();
                G.Profile.UnlockCharacter(CharacterData.TYPE_MAIN_CHARACTER, "1", 0);

                tutorial.StartTutorial();
                // When the walk ends, the character faces the other way and idles. The UI buttons
                // and the upper touch button come back, and the dialog can be advanced with its
                // next button blinking.
                MCWalkIntro(mcIntroPos1, 4, () => {
                    G.GC.mc.Facing(false);
                    G.GC.mc.Idle(0);
                    G.UI.EnableUIButton(true);
                    btn_touchAbove.SetActive(true);
                    G.UI.ingameDialog.IsDisablePressNext = false;
                    G.UI.ingameDialog.buttonTexture.gameObject.GetComponent<BlinkUITexture>().isActive = true;
                });
                boy.GetComponent<EnemyCharacter>().WalkTo(manIntroPos1, 4, () =>
                {
                    boy.GetComponent<EnemyCharacter>().Facing(true);
                    boy.GetComponent<EnemyCharacter>().Idle(0);
                });
            }
            else
            {
                // Any other tutorial level, in practice level 2, uses the shared three-step
                // walk-in. Random movement and the second tutorial start only after that walk.
                var mcObject = NGUITools.AddChild(gameplayRoot, UnityEngine.Resources.Load<GameObject>("Prefabs/MC/" + levelData.MainCharacterPrefab));
                this.mc = mcObject.GetComponent<PlayerCharacter>();
                G.Profile.UnlockCharacter(CharacterData.TYPE_MAIN_CHARACTER, "2", 0);
                mcObject.transform.position = mcSpawnPoint.transform.position;

                MCWalkFirstAllLv(()=> {
                    mc.StartRandomMove();
                    tutorial.StartTutorial2();
                });
                
            }
        }
        
        /// <summary>
        /// Walks the character along the first three entries of tf_mcWalkFirstAllLv, so that array
        /// needs at least three transforms. The steps take 2 seconds, then a 1.5 second pause, then
        /// 1 second and 1 second.
        /// </summary>
        private void MCWalkFirstAllLv(System.Action onComplete)
        {
            UnityEngine.Debug.Log(tf_mcWalkFirstAllLv[0].position.x);
            MCWalkIntro(tf_mcWalkFirstAllLv[0], 2, () => {
                mc.Idle2();
                G.GC.mc.DoWaitAndRun(1.5f, () => {
                    MCWalkIntro(tf_mcWalkFirstAllLv[1], 1, () => {
                        MCWalkIntro(tf_mcWalkFirstAllLv[2], 1, () => {
                            G.UI.EnableUIButton(true);
                            
                            // A review prompt and a share prompt are never both shown after one
                            // walk-in. Sharing is tried only when AskReview reports that no alert
                            // was shown.
                            if (AskReview() == false)
                            {
                                AskSharing(); 
                            }
                            // Runs after the prompts are shown, not after the player answers them,
                            // because NativeAlert callbacks are asynchronous.
                            onComplete();
                        });
                    });
                });
            });
        }

        /// <summary>
        /// Normal level start, used for new and resumed levels from level 1 on. It may show a
        /// startup alert, then rebuilds the foreground, restores spawning, creates the character
        /// and places it by one of three cases.
        /// </summary>
        public void StartGameplay()
        {   
            G.UI.ShowUIPanel();
            G.Profile.LoadLevelData();
            _isLevelEnd  = false;


            // Shown at most once while isDisplayStartupMessage stays false, and only from level
            // OpenUrlAlertFromThisLv upward. Mode 1 shows one button and mode 2 adds a close
            // button; both open OpenUrlString. Mode 3 shows a special ad instead.
            if (G.Profile.isDisplayStartupMessage == false && G.Profile.CurrentLevel >= G.Profile.OpenUrlAlertFromThisLv)
            {
                if (G.Profile.OpenUrlAlertMode == 1)
                {
                    NativeAlert.Show(G.Profile.OpenUrlAlertTitle, G.Profile.OpenUrlAlertMessage 
                        ,G.Profile.OpenUrlAlertButtonTitle
                        , ()=> {
                            Application.OpenURL(G.Profile.OpenUrlString);}
                        );
                }
                else if (G.Profile.OpenUrlAlertMode == 2)
                {
                    NativeAlert.Show(G.Profile.OpenUrlAlertTitle, G.Profile.OpenUrlAlertMessage 
                        , G.Profile.OpenUrlAlertButtonTitle
                        , "閉じる"
                        , ()=> {Application.OpenURL(G.Profile.OpenUrlString);},
                        ()=> {}
                        );
                }
                if(G.Profile.OpenUrlAlertMode == 3)
                {
                    G.Ad.ShowSpecialAd(G.Profile.OpenUrlString);
                }
                // The flag is set even for modes that show nothing, so the check does not run
                // again.
                G.Profile.isDisplayStartupMessage = true;    
            }


            G.UI.DisplayBackground(G.Profile.DisplayLevel);

            G.UI.SetLevelText(G.Profile.CurrentLevel);

            G.UI.SetExp(G.Profile.CurrentExp, G.Profile.CurrentLevelUpExp);
            G.UI.UpdatePlayerStatPanel();

            G.Profile.CheckUnlockLevel();

            // Children are copied into a list first because Destroy runs while their parent's
            // transform is being iterated.
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in foregroundGO.transform)
            {
                children.Add(child.gameObject);
            }
            children.ForEach(child => Destroy(child));

            GameObject foreGround = G.UI.AddForeGround(G.Profile.DisplayLevel);
            if(foreGround != null)
            {
                // The new foreground is parented under foregroundGO with its local position reset
                // to zero and its scale reset to one, so it lines up with the container.
                foreGround.transform.parent = foregroundGO.transform;
                foreGround.transform.localPosition = Vector3.zero;
                foreGround.transform.localScale = Vector3.one;
            }
            
            // Spawning is restored in this order: saved enemies, the saved timer, the enemies due
            // since the start, and then normal spawning resumes.
            G.Spawn.SpawnEnemiesFromSave(); 
            G.Spawn.LoadSpawnTimer();
            G.Spawn.SpawnEnemiesBetweenStart();
            G.Spawn.ResumeSpawning();

            if(G.Profile.CurrentLevel == 1)
            {
                G.Spawn.SpawnEnemiesLevel_1();
            }

            Debug.Log(G.Profile.UnlockedRare + " - " + G.Profile.UnlockedSuperRare + " - " + G.Profile.DisplayLevel);

            var levelData = G.GM.GetLevelSequences(G.Profile.DisplayLevel);

            if (!G.UI.IsBGMSet)
            {
                G.UI.PlayMusic(levelData.BGM);
            }
            
			var mcObject = NGUITools.AddChild(gameplayRoot, UnityEngine.Resources.Load<GameObject>("Prefabs/MC/" + levelData.MainCharacterPrefab));
			this.mc = mcObject.GetComponent<PlayerCharacter>();
            // Playing a level unlocks the main character whose ID is the level number from the
            // level data. For example, level 5 unlocks "5" with a kill count of 0.
            G.Profile.UnlockCharacter(CharacterData.TYPE_MAIN_CHARACTER, levelData.Level.ToString(), 0);

            // Three placements: level 1 starts idle at its own mark, a fresh later level uses the
            // walk-in from the spawn point, and a level already in progress resumes at
            // tf_posMCResume.
            if (G.Profile.CurrentLevel == 1)
            {
                mcObject.transform.position = mc_pos_lv1.transform.position;

                G.GC.mc.Idle2();
                _enableTouchGameplay = true;
                G.UI.EnableUIButton(true);
                G.UI.allowUIButtonInput = true;
                RandomMove.ResumeAllRandomMove();
            }
            else if (G.Profile.CurrentLevel != 1 && G.Profile.CurrentExp == 0)
            {
                mcObject.transform.position = mcSpawnPoint.transform.position;

                MCWalkFirstAllLv(() =>
                {
                    G.GC.mc.Idle2();
                    // Touch and UI input are enabled one second after the walk-in, so taps during
                    // the walk and the prompts are ignored.
                    G.GC.mc.DoWaitAndRun(1, () =>
                    {
                        RandomMove.ResumeAllRandomMove();
                        _enableTouchGameplay = true;
                        G.UI.EnableUIButton(true);
                        G.UI.allowUIButtonInput = true;
                    });
                });
            }
            else //Resuming in Level 2 - End
            {
                mcObject.transform.position = tf_posMCResume.transform.position;

                G.GC.mc.Idle2();
                _enableTouchGameplay = true;
                G.UI.EnableUIButton(true);
                G.UI.allowUIButtonInput = true;
                // On resume, the in-game dialog is shown with an argument of 0.
                G.UI.ShowIngameDialogByExp(0);
                RandomMove.ResumeAllRandomMove();
            }

            // One-time rewards: reaching level 16 unlocks double experience, and reaching level 31
            // unlocks the rare pheromone. Each happens only if the profile option is on and the
            // reward is not already unlocked, and the stat panel is refreshed afterward.
            if (G.Profile.CurrentLevel == 16 && G.Profile.GiveDoubleExpWhenClearOnce && G.Profile.UnlockedExpx2 == false)
            {
                NativeAlert.Show("", Language.Get("ClearOnce", "Alert"), Language.Get("Yes", "CommonStrings"), 
                    () => { });

                G.Profile.UnlockExpx2();
                G.UI.UpdatePlayerStatPanel();
            }

			if (G.Profile.CurrentLevel == 31 && G.Profile.GiveRarePheromoneWhenClearTwice && G.Profile.UnlockedRare == false)
			{
				NativeAlert.Show("", Language.Get("ClearTwice","Alert"), Language.Get("Yes","CommonStrings"), 
					() => { });

				G.Profile.UnlockRarePheromone();
				G.UI.UpdatePlayerStatPanel();
			}

        }

        IEnumerator DelayShowAd()
        {
            yield return new WaitForSeconds(3f);
            G.Ad.ShowInterAd();   
        }

        // # Interraction
		public void MCWalkIntro(Transform toPosition, float time, System.Action onComplete = null)
		{
			// Setting the property to false only stores the flag; ads are shown only when it is
			// set to true. UI buttons and every random mover are paused until a callback
			// re-enables them.
			G.GC.EnableTouchGameplay = false;
            G.UI.EnableUIButton(false);
            RandomMove.PauseAllRandomMove();
            // onComplete runs when the walk finishes.
            mc.WalkTo(toPosition, time, ()=>{
                onComplete();
            });
        }
        private void EnemyWalkInto(Transform toPosition, float time, System.Action onComplete = null)
		{
			G.GC.EnableTouchGameplay = false;
            G.UI.EnableUIButton(false);
            RandomMove.PauseAllRandomMove();
            mc.WalkTo(toPosition, time, ()=>{
                onComplete();
            });
        }

		void AskSharing_FB()
		{
			// The share image is the collection book texture of the main character for the
			// displayed level. It is written to a file so its path can be given to the post.
			CharacterData data = G.Profile.GetCharacterData(CharacterData.TYPE_MAIN_CHARACTER, G.Profile.DisplayLevel.ToString());
			Texture2D sharingImage = UnityEngine.Resources.Load<Texture2D>("Textures/Collection/book" + data.Book);
			string message = G.Profile.DefaultShareText;
			string imagePath = GameMaster.SaveTextureToFile(sharingImage, data.Book + ".png");

			// The message is the profile's default share text plus a localized format filled with
			// the character's rarity and localized name.
			SocialConnector.PostMessage(SocialConnector.ServiceType.Facebook
				, message + String.Format(Language.Get("SocialNewFoundShare","CommonStrings"), data.Rarity, Language.Get("MC_" + data.ID, "CharacterName"))
				, string.Empty
				, imagePath);
		}

		void AskSharing_Twitter(System.Action<UnityTweetSharer.TweetResult> callBack)
		{
			CharacterData data = G.Profile.GetCharacterData(CharacterData.TYPE_MAIN_CHARACTER, G.Profile.DisplayLevel.ToString());
			Texture2D sharingImage = UnityEngine.Resources.Load<Texture2D>("Textures/Collection/book" + data.Book);
			string message = G.Profile.DefaultShareText;
			string imagePath = GameMaster.SaveTextureToFile(sharingImage, data.Book + ".png");

			// The callback receives the tweet result, and AskSharing records sharing only when the
			// result is Done.
			UnityTweetSharer.TweetSharer.Instance.Tweet(message + String.Format(Language.Get("SocialNewFoundShare","CommonStrings"), data.Rarity, Language.Get("MC_" + data.ID, "CharacterName")), callBack, imagePath:imagePath);
		}

		/// <summary>
		/// Offers a share prompt after a level-up walk-in. It is skipped below level 3, when the
		/// shared flag is 1, or when the mode is 0 or any value other than 1 or 2.
		/// </summary>
		private void AskSharing()
        {
            if(G.Profile.CurrentLevel < 3) // We only display at level 3 - sharing
            {
                return;
            }
            // The shared flag is reset to 0 each time a level ends, in OnGameEnd and in the ending
            // cutscene. Sharing can therefore be offered once per level.
            if(PlayerPrefs.HasKey("isLevelSocialSharing") && PlayerPrefs.GetInt("isLevelSocialSharing") == 1)
            {
                return;
            }

            if (G.Profile.ShareWhenLvUpMode == 0)
            {
                return;
            }
            else if(G.Profile.ShareWhenLvUpMode == 1) // Twitter or FB
            {
                NativeAlert.Show(G.Profile.ShareWhenLvUpTitle, G.Profile.ShareWhenLvUpMessage 
                    ,G.Profile.ShareWhenLvUpTwitterButtonTitle
                    , G.Profile.ShareWhenLvUpFacebookButtonTitle
                    , ()=> {
						// Before opening the share, the button checks whether the app is
						// installed; if it is not, a notice is shown instead.
						if(!IsAppInstalled("com.twitter.android"))
						{
							NativeAlert.Show(string.Empty, "Twitter app is not installed", "OK",
								() => {});
						}
						else
						{
							AskSharing_Twitter( result => {
								if(result == UnityTweetSharer.TweetResult.Done)
								{
									Debug.Log("SHARE DONE");
									PlayerPrefs.SetInt("isLevelSocialSharing", 1);
									PlayerPrefs.Save();
								}
								else
								{
									Debug.Log("SHARE CANCEL");
								}
							});
						}

					}
                    ,()=>{
						if(!IsAppInstalled("com.facebook.katana"))
						{
							NativeAlert.Show(string.Empty, "Facebook app is not installed", "OK",
								() => {});
						}
						else
						{
							// For this path the shared flag is saved before posting, so it counts
							// even if the post is abandoned.
							PlayerPrefs.SetInt("isLevelSocialSharing", 1);
							PlayerPrefs.Save();
							AskSharing_FB();
						}
					}
                );
            }
            else if(G.Profile.ShareWhenLvUpMode == 2) // Only Twitter
            {
                NativeAlert.Show(G.Profile.ShareWhenLvUpTitle, G.Profile.ShareWhenLvUpMessage 
                    ,G.Profile.ShareWhenLvUpTwitterButtonTitle
                    , "閉じる"
                    , ()=> {
						if(!IsAppInstalled("com.twitter.android"))
						{
							NativeAlert.Show(string.Empty, "Twitter app is not installed", "OK",
								() => {});
						}
						else
						{
							AskSharing_Twitter( result => {
								if(result == UnityTweetSharer.TweetResult.Done)
								{
									Debug.Log("SHARE DONE");
									PlayerPrefs.SetInt("isLevelSocialSharing", 1);
									PlayerPrefs.Save();
									// Mode 2 also gives one pheromone cologne when the tweet
									// completes.
									G.Profile.pheromoneCologne += 1;
								}
								else
								{
									Debug.Log("SHARE CANCEL");
								}
							});
						}
					}
                    ,()=>{}
                );
            }
            else
            {
                return;
            }
            
        }

        /// <summary>
        /// Returns true only when a review alert was shown, which makes the walk-in skip
        /// AskSharing. Once "reviewed" exists the prompt never returns. Modes 1 and 2 prompt only
        /// on odd levels: level 3 prompts, level 4 does not. Mode 2 also gives one pheromone
        /// cologne when the player accepts.
        /// </summary>
        private bool AskReview()
        {
            if (PlayerPrefs.HasKey("reviewed"))
            {
                return false;
            }

            if (G.Profile.AskReviewMode == 0)
            {
                return false;
            }
            else
            {
                if (G.Profile.AskReviewMode == 1)
                {
                    if (G.Profile.CurrentLevel % 2 == 1)
                    {
                        NativeAlert.Show(G.Profile.AskReviewTitle, G.Profile.AskReviewMessage, 
                                        G.Profile.AskReviewButtonTitle,
                                        G.Profile.AskReviewCancelButtonTitle,
                                        () => {
                                                Application.OpenURL(G.Profile.AskReviewUrl);
                                                PlayerPrefs.SetInt("reviewed", 1);
                                                PlayerPrefs.Save();
                                                },
                                        () => { }
                                );
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                else if (G.Profile.AskReviewMode == 2)
                {
                    if (G.Profile.CurrentLevel % 2 == 1)
                    {
                        NativeAlert.Show(G.Profile.AskReviewTitle, G.Profile.AskReviewMessage,
                                       G.Profile.AskReviewButtonTitle,
                                       G.Profile.AskReviewCancelButtonTitle,
                                       () => {
                                           Application.OpenURL(G.Profile.AskReviewUrl);
                                           G.Profile.pheromoneCologne += 1;
                                           PlayerPrefs.SetInt("reviewed", 1);
                                           PlayerPrefs.Save();
                                       },
                                       () => { }
                               );
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Touch handlers are subscribed while the component is enabled. They are removed in both
        /// OnDisable and OnDestroy, and removing a handler that is not subscribed does nothing.
        /// </summary>
        private void OnEnable()
		{
			EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
            EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
		}

		private void OnDisable()
		{
			EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
            EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
		}

		private void OnDestroy()
		{
			EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
            EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
		}

        private void EasyTouch_On_SimpleTap(Gesture gesture)
        {
        }

		/// <summary>
		/// Casts the touch into the 2D physics scene on pickLayer. Conscious enemies are queued for
		/// Update to attack, and an unconscious enemy is disposed of, which raises experience and
		/// may end the level.
		/// </summary>
		private void EasyTouch_On_TouchDown(Gesture gesture)
		{
			if(!_enableTouchGameplay) return;

			// The one-element buffer limits the result to a single hit, so the loop sees at most
			// one collider.
			RaycastHit2D[] raycastHitResult = new RaycastHit2D[1];
			Ray ray = gameplayCamera.ScreenPointToRay(gesture.position);
			var count = Physics2D.GetRayIntersectionNonAlloc(ray, raycastHitResult, Mathf.Infinity, Instance.pickLayer);
			if(count > 0)
			{
                bool unconciousDisposed = false;
				foreach(var result in raycastHitResult)
				{
					var ch = result.collider.GetComponent<EnemyCharacter>();
					if(ch != null)
					{
                        // An enemy that is busy in an animation cancels the whole tap.
                        if(ch.IsLockedInAnimation)
                        {
                            return; //ignore this poor collision
                        }

                        if (ch.IsUnconcious == false)
                        {
                            // Each enemy is queued only once, however often it is tapped before
                            // Update reaches it.
                            if(!targetList.Contains(ch))
                            {
                                targetList.Add(ch);
                            }
                        }
                        else if(unconciousDisposed == false)
                        {
                            // Limits a single tap to one dispose; the break below also stops the
                            // loop.
                            unconciousDisposed = true;

                            G.GC.mc.Dispose(ch, ()=>{
                                CharacterData data = ch.characterData;
                                // The kill count is read before it is incremented, so 0 here means
                                // this is the first kill of this character.
                                int currentKillCount = G.Profile.GetKillCount(data.Type, data.ID);
                                G.Profile.UnlockCharacter(data.Type, data.ID, currentKillCount + 1);
                                targetList.Clear();

                                G.Profile.IncreaseExp();
                                G.UI.SetExp(G.Profile.CurrentExp, G.Profile.CurrentLevelUpExp);

                                EnemyList.Remove(ch);

                                // Reaching the threshold ends the level unless a tutorial is
                                // running. It takes priority over the new-character screen, which
                                // appears only on a first kill of an enemy type, or of generic
                                // resource "60", when the level did not end.
                                if(G.Profile.CurrentExp >= G.Profile.CurrentLevelUpExp && G.UI.isTutorialRunning == false)
                                {
                                    OnGameEnd();
                                }
                                else if((data.Type == CharacterData.TYPE_ENEMY_CHARACTER && currentKillCount == 0) ||
                                        (data.Type == CharacterData.TYPE_GENERIC_CHARACTER && data.ResourceId == "60" && currentKillCount == 0))
                                {
                                    G.UI.newCharacterScreen.ShowNewCharacter(data.Type, data.ID);
                                }
                                // The first kill of enemy "26" sets the super-rare flag in the
                                // profile and in PlayerPrefs.
                                if(data.Type == CharacterData.TYPE_ENEMY_CHARACTER && currentKillCount == 0 && data.ID == "26")
                                {
                                    G.Profile._found_A_SuperRare = true;
                                    PlayerPrefs.SetInt("found_A_SuperRare", 1);
                                    PlayerPrefs.Save();
                                }
                            });
                            break;
                        }
					}
				}
			}
		}

        /// <summary>
        /// Displayed levels 15 and 26 end with the ending cutscene. Any other level ends with the
        /// main character walking off screen over 4 seconds while the screen is darkened.
        /// </summary>
        private void OnGameEnd()
        {
            if (G.Profile.DisplayLevel == 15 || G.Profile.DisplayLevel == 26)
            {
                StartEndingCutscene();
            }
            else
            {
                _isLevelEnd = true;
                EnableTouchGameplay = false;
                G.UI.EnableUIButton(false);

                RandomMove.PauseAllRandomMove();
                blackenScreen.SetActive(true);
                // Lifts the walking character to sort order 4000 so it draws over the darkened
                // screen.
                mc.ForceSortLayer(4000);
                G.UI.SetForegroundAlpha(0.1f);
                G.UI.StopMusic();
                // Stops the character's running coroutines before the scripted walk.
                mc.StopAllCoroutines();

                mc.WalkToX(outofscreenPos, 4, () => {
                    // Level 1 destroys its remaining enemies. Other levels keep them in the list,
                    // and CleanUpForNextLevel wakes them.
                    if(G.Profile.CurrentLevel == 1)
                    {
                        Debug.Log("dsasssss");
						ClearEnemy();
                    }
                    CleanUpForNextLevel();

                    // Level progress is saved before the next level's data is loaded. The talk
                    // screen for the new displayed level then leads to OnTalkSequenceEnd.
                    G.Profile.IncreaseLevel();
                    G.Profile.ClearExp();
                    G.Profile.Save();
                    G.Profile.LoadLevelData();
                    blackenScreen.SetActive(false);
                    PlayerPrefs.SetInt("isLevelSocialSharing", 0);
                    PlayerPrefs.Save();

                    G.UI.SetForegroundAlpha(1f);
                    G.Talk.StartTalkScreenByLevel(G.Profile.DisplayLevel, OnTalkSequenceEnd);
                });
            }
        }

		/// <summary>
		/// Destroys every enemy GameObject, then empties the list.
		/// </summary>
		public void ClearEnemy()
		{
			foreach (var enemy in EnemyList)
			{
				Destroy(enemy.gameObject);
			}
			EnemyList.Clear();
		}

        /// <summary>
        /// Leaves the old main character for one second before it is destroyed, removes the
        /// foreground and background, and wakes every enemy still in the list.
        /// </summary>
        public void CleanUpForNextLevel()
        {
            mc.ScheduleAutoDestroy(1f);
			ClearForeground();
            G.UI.ClearBackground();
            foreach (var enemy in enemyList)
            {
                enemy.WakeUp();
            }
        }

        /// <summary>
        /// Shared continuation after any talk screen. It uses the same tutorial test as Start:
        /// tutorial for level 1 or 2 when the matching flag is unset, otherwise gameplay.
        /// </summary>
        void OnTalkSequenceEnd()
        {
			if (G.Ad != null)
			{
				G.Ad.ShowAllAd(true);
			}
			if (G.Profile.Tutorial == false && G.Profile.CurrentLevel == 1
			    || G.Profile.CurrentLevel == 2 && G.Profile.Tutorial2 == false)
			{
				StartTutorial();
			}
			else
			{
				StartGameplay();
			}
        }

        private void ClearForeground()
		{
			List<GameObject> children = new List<GameObject>();
			foreach (Transform child in foregroundGO.transform)
			{
				children.Add(child.gameObject);
			}
			children.ForEach(child => Destroy(child));
		}

        /// <summary>
        /// Runs the ending cutscene instead of the walk-off. When it ends, progress advances and is
        /// saved, the kill count of enemy "25" goes up by one, the shared flag is reset, an alert
        /// is shown, and the talk screen for level 1 plays before OnTalkSequenceEnd.
        /// </summary>
        public void StartEndingCutscene()
        {
            _isLevelEnd = true;

            G.GM.LoadEndingSequence();
            endingCutscene.StartEndingCutscene(()=>{
                G.Profile.IncreaseLevel();
                G.Profile.ClearExp();
                G.Profile.Save();
                G.Profile.LoadLevelData();
                int currentKillCount = G.Profile.GetKillCount(CharacterData.TYPE_ENEMY_CHARACTER, "25");
                G.Profile.UnlockCharacter(CharacterData.TYPE_ENEMY_CHARACTER, "25", currentKillCount + 1);
                PlayerPrefs.SetInt("isLevelSocialSharing", 0);
                PlayerPrefs.Save();
                NativeAlert.Show("真実の扉", "真実の扉が現れました。\n\n条件を満たしている場合、図鑑ページ内より真実の扉を開く事ができます。", "OK", ()=>{});
                G.Talk.StartTalkScreenByLevel(1, ()=>{
                    OnTalkSequenceEnd();
                });
            });
        }

		/// <summary>
		/// Asks the Android package manager for the package's launch intent. A null intent, or an
		/// exception while asking, counts as not installed.
		/// </summary>
		public bool IsAppInstalled( string bundleID)
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

			Debug.Log(" ********LaunchOtherApp ");       
			AndroidJavaObject launchIntent = null;
			try
			{
				launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
			}
			catch(System.Exception e)
			{
				Debug.LogError("exception" + e.Message);
			}
			if(launchIntent == null)
			{
			    return false;
			}
				
			return true;
		}
    }
}
