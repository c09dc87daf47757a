/*
 * Fills a character profile page and handles its buttons. ShowInfo must run first, because it
 * stores the type, id and CharacterData that the arrow, share, unlock-picture and save handlers
 * read back. It sets labels, textures, picture size, stars and the two unlock buttons from whether
 * the character is unlocked and from its kill count. The arrows move id to the nearest unlocked
 * neighbour and redraw through ShowInfo. The share handlers check the unlock and an installed app,
 * switch UI buttons off until an Invoke of DelayEnableUI, then post a text plus the saved book
 * image, while ShowUnlockPicture1 or 2 record which picture the save button writes out.
 */
using UnityEngine;

namespace MyStalker
{
    public class ProfileScreen : MonoBehaviour
    {
        public GameObject container;
        /// <summary>
        /// Kept as a string because it builds localisation keys; the arrow buttons parse it with
        /// int.Parse, so it must hold digits.
        /// </summary>
        public string id;
        /// <summary>
        /// Compared with CharacterData.TYPE_MAIN_CHARACTER and TYPE_ENEMY_CHARACTER; any other
        /// value takes the generic path.
        /// </summary>
        public int type;

        public UILabel nameLabel;
        public UILabel attack1Label;
        public UILabel attack2Label;
        public UILabel killCountLabel;
        public UILabel descLabel;
        public UITexture picture;
        public UITexture bg;
        public UITexture bg2;
        public Stars rarityStars;
        public Stars stalkerStars;

        public PictureLockButton unlock1;
        public PictureLockButton unlock2;
        /// <summary>
        /// Cached by ShowInfo and null until it runs, so the unlock-picture and save handlers need
        /// ShowInfo called first.
        /// </summary>
        CharacterData data;

        /// <summary>
        /// Set to 1 or 2 by ShowUnlockPicture1/2 and read by UnlockPicSaveButton_OnClick as the
        /// picture number.
        /// </summary>
        public int stalkerNoForSSaveImage;

        // Use this for initialization
        void Start()
        {
        }
        /// <summary>
        /// Write-only: draws the value as gold stars, e.g. 3 fills three slots gold and leaves the
        /// rest white.
        /// </summary>
        public int Rarity
        {
            set
            {
                rarityStars.DisplayStar(value, true);
            }
        }
        /// <summary>
        /// Write-only: same star row as Rarity but filled slots use the magenta texture.
        /// </summary>
        public int StalkerRating
        {

            set
            {
                stalkerStars.DisplayStar(value, false);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnFacebookClick()
        {
            // A locked character gets only an alert whose callback does nothing; nothing is
            // posted.
            if (!G.Profile.IsCharacterUnlocked(type, id))
            {
                NativeAlert.Show(string.Empty, Language.Get("Enemy_CannotFB", "Alert"), Language.Get("Yes", "CommonStrings"), () =>
                {
                });
            }
            else
            {
                // IsAppInstalled asks the Android package manager for a launch intent for this
                // package name.
                if (!IsAppInstalled("com.facebook.katana"))
                {
                    NativeAlert.Show(string.Empty, "Facebook app is not installed", "OK", () =>
                    {
                    });
                }
                else
                {
                    // G.UI button input is switched off until the Invoke below runs DelayEnableUI
                    // 2 seconds later.
                    G.UI.EnableUIButton(false);
                    Invoke("DelayEnableUI", 2f);

                    // Shadows the cached field; fetched fresh from the profile for the current
                    // type and id.
                    CharacterData data = G.Profile.GetCharacterData(type, id);
                    Texture2D bookImg = Resources.Load<Texture2D>("Textures/Collection/book" + data.Book);
                    string prefix = string.Empty;

                    // Builds the CharacterName key, e.g. an enemy with ID 7 gives Enemy_7, the
                    // same prefix_id form ShowInfo uses.
                    if (data.Type == CharacterData.TYPE_MAIN_CHARACTER) //main character
                        prefix = "MC_" + data.ID;
                    else if (data.Type == CharacterData.TYPE_ENEMY_CHARACTER) //enemy character
                        prefix = "Enemy_" + data.ID;
                    else
                        prefix = "Generic_" + data.ID;

                    string defaultText = G.Profile.DefaultShareText;

                    // The book picture is written to a PNG named after data.Book, and the returned
                    // name is passed as the image to post.
                    string bookName = GameMaster.SaveTextureToFile(bookImg, data.Book + ".png");
                    // The post text is the profile's default share text followed by the
                    // SocialNewFoundShare format, with rarity as {0} and the localised name as
                    // {1}; the second text argument is empty.
                    SocialConnector.PostMessage(SocialConnector.ServiceType.Facebook, defaultText + string.Format(Language.Get("SocialNewFoundShare", "CommonStrings"), data.Rarity, Language.Get(prefix, "CharacterName")), string.Empty, bookName);
                }
            }
        }

        /// <summary>
        /// Same flow as OnFacebookClick but for Twitter, with its own alert key and package name.
        /// </summary>
        public void OnTweeterClick()
        {
            if (!G.Profile.IsCharacterUnlocked(type, id))
            {
                NativeAlert.Show(string.Empty, Language.Get("Enemy_CannotTweet", "Alert"), Language.Get("Yes", "CommonStrings"), () =>
                {
                });
            }
            else
            {
                if (!IsAppInstalled("com.twitter.android"))
                {
                    NativeAlert.Show(string.Empty, "Twitter app is not installed", "OK", () =>
                    {
                    });
                }
                else
                {
                    G.UI.EnableUIButton(false);
                    // A shorter lockout than the Facebook path: buttons come back after half a
                    // second.
                    Invoke("DelayEnableUI", .5f);

                    CharacterData data = G.Profile.GetCharacterData(type, id);
                    Texture2D bookImg = Resources.Load<Texture2D>("Textures/Collection/book" + data.Book);
                    string prefix = string.Empty;

                    if (data.Type == CharacterData.TYPE_MAIN_CHARACTER) //main character
                        prefix = "MC_" + data.ID;
                    else if (data.Type == CharacterData.TYPE_ENEMY_CHARACTER) //enemy character
                        prefix = "Enemy_" + data.ID;
                    else
                        prefix = "Generic_" + data.ID;

                    string defaultText = G.Profile.DefaultShareText;

                    string bookName = GameMaster.SaveTextureToFile(bookImg, data.Book + ".png");
                    SocialConnector.PostMessage(SocialConnector.ServiceType.Twitter, defaultText + string.Format(Language.Get("SocialNewFoundShare", "CommonStrings"), data.Rarity, Language.Get(prefix, "CharacterName")), string.Empty, bookName);
                }
            }
        }

        public void OnBackButtonClick()
        {

            G.UI.OpenScreen(ScreenOffset.Collection);
        }

        public void OnLeftButtonClick()
        {
            // The id is parsed as an integer, so a non-numeric id throws FormatException before
            // the screen changes.
            id = G.Profile.NearestUnlockedCharacterToTheLeft(type, int.Parse(id));
            // Redraws everything, including type, id and the cached data, for the new neighbour.
            ShowInfo(type, id);
        }

        public void OnRightButtonClick()
        {
            id = G.Profile.NearestUnlockedCharacterToTheRight(type, int.Parse(id));
            ShowInfo(type, id);
        }

        public void ShowUnlockPicture1()
        {

            // Recorded before the lock check, so it changes even when only the locked alert is
            // shown.
            stalkerNoForSSaveImage = 1;

            // Lock state comes from the last ShowInfo, which locks or unlocks this button by kill
            // count.
            if (!unlock1.IsLock)
            {
                G.UI.ShowUnlockPic(data.Book, 1);
            }
            else
            {
                CharacterData d = G.Profile.GetCharacterData(type, id);
                // The alert fills the unlock-condition format with the name label text (??? when
                // the character is locked) and the kill count needed, d.Unlock1.
                NativeAlert.Show(string.Empty, string.Format(Language.Get("Enemy_UnlockCondition", "Alert"), nameLabel.text, d.Unlock1), Language.Get("Yes", "CommonStrings"), () =>
                {
                });
            }
        }

        public void ShowUnlockPicture2()
        {
            stalkerNoForSSaveImage = 2;

            if (!unlock2.IsLock)
            {
                // Reads the book from the data cached by ShowInfo.
                G.UI.ShowUnlockPic(data.Book, 2);
            }
            else
            {
                CharacterData d = G.Profile.GetCharacterData(type, id);


                NativeAlert.Show(string.Empty, string.Format(Language.Get("Enemy_UnlockCondition", "Alert"), nameLabel.text, d.Unlock2), Language.Get("Yes", "CommonStrings"), () =>
                {
                });
            }
        }
        /// <summary>
        /// Writes the unlock picture now on screen to a JPG named book_lockNo, e.g. book 5 and
        /// picture 2 give 5_2.jpg, then copies that file from persistentDataPath to the Android
        /// gallery titled 5_2 and shows a confirmation alert. The mainTexture is cast to Texture2D,
        /// so it must be one.
        /// </summary>
        public void SaveUnlockPic(string bookId, int lockNo)
        {
            GameMaster.SaveTextureToFile((Texture2D)G.UI.unlockPictureSprite.mainTexture, bookId + "_" + lockNo + ".jpg");
            EtceteraAndroid.saveImageToGallery(Application.persistentDataPath + "/" + bookId + "_" + lockNo + ".jpg", bookId + "_" + lockNo);
            NativeAlert.Show(string.Empty, Language.Get("SaveImage", "Alert"), Language.Get("Yes", "CommonStrings"), () =>
            {
            });
        }

        public void UnlockPicSaveButton_OnClick()
        {
            // Uses the picture number last set by ShowUnlockPicture1/2.
            SaveUnlockPic(data.Book, stalkerNoForSSaveImage);
        }

        /// <summary>
        /// Activates the container, stores type, id and data, then draws either a locked
        /// placeholder or the full profile.
        /// </summary>
        public void ShowInfo(int inType, string inId)
        {
            container.SetActive(true);
            string prefix = string.Empty;
            type = inType;
            id = inId;

            // prefix forms localisation keys as prefix_id, e.g. MC_3.
            if (inType == CharacterData.TYPE_MAIN_CHARACTER)
                prefix = "MC";
            else if (inType == CharacterData.TYPE_ENEMY_CHARACTER)
                prefix = "Enemy";
            else
                prefix = "Generic";

            // Enemies use one book background; main and generic characters share the other.
            if (inType == CharacterData.TYPE_ENEMY_CHARACTER)
            {
                bg.mainTexture = Resources.Load<Texture2D>("Textures/Collection/bookDetail2");
            }
            else
            {
                bg.mainTexture = Resources.Load<Texture2D>("Textures/Collection/bookDetail1_jp");
            }
            bg2.mainTexture = Resources.Load<Texture2D>("Textures/Collection/bookMainFrame");

            //display character info
            CharacterData data = G.Profile.GetCharacterData(inType, inId);
            this.data = data;
            // Main characters 23 and 24 get their own picture heights, 214 and 266; every other
            // character is 249 high, and all are 214 wide.
            if (inType == CharacterData.TYPE_MAIN_CHARACTER && this.id == "23")
			{
                picture.width = 214;
                picture.height = 214;
            }
            else if (inType == CharacterData.TYPE_MAIN_CHARACTER && this.id == "24")
            { 
				picture.width = 214;
                picture.height = 266;
			}
			else
			{
                picture.width = 214;
				picture.height = 249;
			}
			
            // Locked branch: labels show ??? and the picture comes from the book texture with a
            // Locked suffix.
            if (!G.Profile.IsCharacterUnlocked(inType, inId))
            {
                nameLabel.text = "???";
                descLabel.text = "???";
                picture.mainTexture = Resources.Load<Texture2D>("Textures/Collection/book" + data.Book + "Locked");
                if (inType == CharacterData.TYPE_MAIN_CHARACTER)
                {
                    attack1Label.text = "???";
                    attack2Label.text = "???";

                }
                else
                {
                    // Non-main characters show a zero kill count with both unlock buttons locked;
                    // both are hidden when the character has no unlock threshold, an Unlock1 of 0.
                    killCountLabel.text = "0";


                    unlock1.Show();
                    unlock2.Show();
                    unlock1.Lock();
                    unlock2.Lock();
                    if (data.Unlock1 == 0)
                    {
                        unlock1.Hide();
                        unlock2.Hide();
                    }
                    
                }
                // Stars are still drawn for locked characters.
                Rarity = data.Rarity;
                StalkerRating = data.StalkerRate;

            }
            else
            {
				picture.mainTexture = Resources.Load<Texture2D>("Textures/Collection/book" + data.Book);
				
                string name = Language.Get(prefix + "_" + id, "CharacterName");
                nameLabel.text = name;
                // Names of 10 or more characters switch to font size 28.
                if (name.Length >= 10)
                {
                    nameLabel.fontSize = 28;
                }
				
                // Turns literal backslash-n sequences from the string table into real line breaks,
                // then trims.
                string desc = Language.Get(prefix + "_" + id, "CharacterDesc").Replace("\\n", System.Environment.NewLine).Trim();
				
				descLabel.text = desc;
                // The two thresholds run in order: a 60-character text gets 25, while a
                // 90-character one passes both and ends at 24.
                if (desc.Length >50)
                {
                    descLabel.fontSize = 25;
                }
                if (desc.Length > 80)
                {
                    descLabel.fontSize = 24;
                }
                if (inType == CharacterData.TYPE_MAIN_CHARACTER)
                {
                    attack1Label.text = Language.Get(prefix + "_" + id, "CharacterAttack1");
                    attack2Label.text = Language.Get(prefix + "_" + id, "CharacterAttack2");
                }
                else
                {
                    // The kill count decides which unlock pictures open.
                    int killCount = G.Profile.GetKillCount(data.Type, data.ID);
                    killCountLabel.text = killCount.ToString();
                    if (data.Unlock1 == 0)
                    {
                        unlock1.Hide();
                        unlock2.Hide();

                    }
                    else
                    {
                        unlock1.Show();
                        unlock2.Show();
                        // Each picture opens once kills reach its own threshold, e.g. Unlock1 10,
                        // Unlock2 30 and 15 kills open only the first.
                        if (killCount >= data.Unlock1)
                            unlock1.UnLock();
                        else
                            unlock1.Lock();

                        if (killCount >= data.Unlock2)
                            unlock2.UnLock();
                        else
                            unlock2.Lock();
                    }
                }

                Rarity = data.Rarity;
                StalkerRating = data.StalkerRate;
            }
        }

        public void DelayEnableUI()
        {
            G.UI.EnableUIButton(true);
        }

        public bool IsAppInstalled(string bundleID)
        {

            // Reaches the Android PackageManager through UnityPlayer.currentActivity.
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

            Debug.Log(" ********LaunchOtherApp ");
            AndroidJavaObject launchIntent = null;
            try
            {
                // getLaunchIntentForPackage returns null when no launchable app has that package
                // name; a thrown exception is logged and also leaves the result false.
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("exception" + ex.Message);
            } //if it doesn't find the app, move on
            if (launchIntent == null)
                return false;
            return true;
        }
    }
}
