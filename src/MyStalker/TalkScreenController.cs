/*
 * Runs the full-screen story talk. A Story holds an array of TalkSequence entries, and they are
 * shown one at a time. Each step rebuilds the background, the character sprite, the layered
 * effect, item and accessory sprites, the text and the music cue. A start method resets the flags,
 * hides the regular UI, disables gameplay touch and shows entry 0. After that, each screen tap
 * calls NextSequence, which advances the shared _sequenceIndex. It then either shows the next
 * entry, or fades out, restores the UI and fires the one-shot OnEndTalkSequence callback. A second
 * mode, flagged by isTruthDoorSequences, plays GameMaster's truthDoorStory and also moves two
 * character objects at fixed entry indices.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MyStalker
{
    public class TalkScreenController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the instance that awoke most recently; Instance and G.Talk both point to
        /// it.
        /// </summary>
        private static TalkScreenController _singleton;

        /// <summary>
        /// Both panels are switched on when a talk starts and off inside NextSequence's fade
        /// callback.
        /// </summary>
        [SerializeField] public UIPanel talkPanel;
        [SerializeField] public UIPanel dialogPanel;

        /// <summary>
        /// SetManSprite moves this on X and loads or clears its sprite at every step.
        /// </summary>
        [SerializeField] public UI2DSprite manSprite;
        [SerializeField] public UITexture bgSprite;
        [SerializeField] public UILabel frameText;
        [SerializeField] public GameObject textBox;

        //エフェクトの裏
        [SerializeField] public GameObject obj_effectsBack_root;
        //アクセサリ
        [SerializeField] public GameObject obj_accessories_root;
        //エフェクトの表
        [SerializeField] public GameObject obj_efftectsFront_root;
        //アイテム
        [SerializeField] public GameObject obj_items_root;


        /// <summary>
        /// SetItems adds one instance of these prefabs under the matching root for each name a step
        /// lists. ClearAllItems destroys them before the next step.
        /// </summary>
        [SerializeField] public GameObject pf_effectBack;
        [SerializeField] public GameObject pf_accessory;
        [SerializeField] public GameObject pf_item;
        [SerializeField] public GameObject pf_efftectFront;

        //画像のズームに使うデータ
        [SerializeField] public ZoomCamera zoomScript;

        [SerializeField] public GameObject rosaryPos1;
        [SerializeField] public GameObject rosaryPos2;

        //12連相の特別効果
        [SerializeField] public GameObject endingEffect;
        /// <summary>
        /// Played by EndingEffect together with the short flash of endingEffect.
        /// </summary>
        [SerializeField] public AudioClip endingSound;

        //見抜眼
        [SerializeField] public GameObject obj_truthDoor_enemy;
        [SerializeField] public GameObject obj_truthDoor_man;
        /// <summary>
        /// Cached by NextSequenceActionTruthDoor at index 1 (enemy) and index 5 (man).
        /// NextSequence's end-of-talk restore calls into the enemy one, so a truth-door run must
        /// reach index 1 before it ends.
        /// </summary>
        EnemyCharacter scr_truthDoor_enemy;
        EnemyCharacter scr_truthDoor_man;
        [SerializeField] public Transform posOutScreen_enemy;
        [SerializeField] public Transform posOutScreen_man;
        /// <summary>
        /// Awake overwrites both with the truth-door objects' own transforms.
        /// </summary>
        [SerializeField] public Transform firstPosEnemy;
        [SerializeField] public Transform firstPosMan;

        /// <summary>
        /// Set once the index passes the last entry, so OnClickOnScreen ignores taps during the
        /// closing fade. Each start method clears it again.
        /// </summary>
        private bool _talkEnd = false;
        /// <summary>
        /// Invoked at most once per talk, because NextSequence clears it before calling it.
        /// </summary>
        public System.Action OnEndTalkSequence;
        public Action[] OnNextTruthDoorSequences;

        //セリフシークエンスとセリフインデックスで現在のセリフを取り出す。
        public bool isTruthDoorSequences = false;
        private Story _currentSequences;
        /// <summary>
        /// Cleared for 1.2 s while a sound-effect cue plays, and while the truth-door characters
        /// walk off-screen. While it is false, taps do nothing.
        /// </summary>
        public bool isCanClickNext = true;
        /// <summary>
        /// Stays at -1 until a start method sets it to 0. NextSequence pre-increments it, so a tap
        /// after entry n shows entry n+1.
        /// </summary>
        private int _sequenceIndex = -1;
        /// <summary>
        /// When true, ShowSequence leaves the current music alone and plays no sound-effect cues.
        /// </summary>
        private bool _replay;
        
        public static TalkScreenController Instance { get { return _singleton; } }
        public bool TalkEnd { get { return _talkEnd; } }

        // Use this for initialization
        void Awake()
        {
            _singleton = this;
            G.Talk = this; //Ｇクラスへの参照
            // These hold references to the live transforms, so they follow the objects when the
            // objects move.
            firstPosEnemy = obj_truthDoor_enemy.transform;
            firstPosMan = obj_truthDoor_man.transform;
        }
        void Start()
        {
        }
       
        void Update()
        {
            
        }

        /// <summary>
        /// Tap handler. Nothing happens while clicks are blocked, while the zoom camera is
        /// animating, or after the talk has ended. Truth-door staging runs after NextSequence, so
        /// it sees the index that has just been advanced to.
        /// </summary>
        public void OnClickOnScreen()
        {
            if (isCanClickNext)
            {
                if (zoomScript.isZooming) return;

                if (_talkEnd)
                {
                    return;
                }

                G.UI.PlaySound(G.UI.buttonSound);
                NextSequence();
                if (isTruthDoorSequences) NextSequenceActionTruthDoor();
            }
        }

        /// <summary>
        /// スキップに使うバトル前の会話シーケンスを開始する
        /// </summary>
        /// <param name="level"></param>
        /// <param name="onTalkSequenceEnd"></param>
        public void StartTalkScreenByLevel(int level, System.Action onTalkSequenceEnd = null)
        {
            // Loads the book-1 story collection before looking up the level's story. It keeps the
            // default music and replay settings.
            G.GM.LoadStoryCollectionBook1();
            var story = G.GM.GetStoryByLevel(level);
            StartTalkScreen(story, onTalkSequenceEnd);
        }

        /// <summary>
        /// strでSequenceを指定して会話シーケンスを開始する
        /// </summary>
        /// <param name="id"></param>
        /// <param name="onTalkSequenceEnd"></param>
        public void StartTalkScreen(string id, System.Action onTalkSequenceEnd = null, bool playNewMusic = true, bool replay = false)
        {
            // Looks up the story by id in GameMaster and forwards every option unchanged.
            var story = G.GM.GetStory(id);
            StartTalkScreen(story, onTalkSequenceEnd, playNewMusic, replay);
        }

        /// <summary>
        /// 会話シーケンスを開始する
        /// </summary>
        /// <param name="level"></param>
        /// <param name="onTalkSequenceEnd"></param>
        public void StartTalkScreen(Story sequences, System.Action onTalkSequenceEnd = null, bool playNewMusic = true, bool replay = false)
        {
            // Turns on all ads with the banner shown and the icon ad hidden; ShowSequence keeps
            // the banner on at every step.
            G.Ad.ShowAllAd(true);
            G.Ad.ShowBannerAd(true);
            G.Ad.ShowIconAd(false, false);


            // Replaces any earlier callback. Passing null leaves the talk with no end action.
            OnEndTalkSequence = onTalkSequenceEnd;

            // The UI panel, the UI buttons and gameplay touch stay off until NextSequence's fade
            // callback turns them back on.
            G.UI.HideUIPanel(); //UIパネルを非表示
            G.UI.EnableUIButton(false); //ボタンを無効化する
            G.GC.EnableTouchGameplay = false;

            _talkEnd = false;

            _replay = replay;

            // Removes sprites left over from an earlier talk before the panels appear.
            ClearAllItems();
            talkPanel.gameObject.SetActive(true);
            dialogPanel.gameObject.SetActive(true);

            //Backgroundのセット、これは会話が面倒なので前のままにしてる
            SetBackground(sequences.Background);
           
            // The BGM comes from the displayed level's sequences, not from the story. Passing
            // false for playNewMusic keeps whatever is already playing.
            if (playNewMusic)
            {
                 //BGMをこのタイミングで流しはじめる
                LevelSequences seqs = G.GM.GetLevelSequences(G.Profile.DisplayLevel);
                G.UI.PlayMusic(seqs.BGM);
            }

           
            // Sequences must hold at least one entry, because entry 0 is shown straight away.
            _sequenceIndex = 0;
            _currentSequences = sequences;
            ShowSequence(_currentSequences.Sequences[_sequenceIndex]);

            
        }

        /// <summary>
        /// Same setup as StartTalkScreen, but it plays GameMaster's truthDoorStory and sets
        /// isTruthDoorSequences so that taps also run the character staging. It does not assign
        /// OnEndTalkSequence.
        /// </summary>
        public void StartTruthDoorSequences()
        {
            G.Ad.ShowAllAd(true);
            G.Ad.ShowIconAd(false, false);
            G.Ad.ShowBannerAd(true);
            G.Ad.ShowIconAd(false, false);

            G.UI.HideUIPanel(); //UIパネルを非表示
            G.UI.EnableUIButton(false); //ボタンを無効化する
            G.GC.EnableTouchGameplay = false;

            _talkEnd = false;

            isTruthDoorSequences = true;
            _replay = false;
            
            ClearAllItems();
            talkPanel.gameObject.SetActive(true);
            dialogPanel.gameObject.SetActive(true);

            //Backgroundのセット、これは会話が面倒なので前のままにしてる
            SetBackground(G.GM.truthDoorStory.Background);

            _sequenceIndex = 0;
            _currentSequences = G.GM.truthDoorStory;
            // Music stops after entry 0 is shown, so this overrides any music cue on the first
            // entry.
            ShowSequence(_currentSequences.Sequences[_sequenceIndex]);

            //12連星登場シーンの場合、曲のストップ
            G.UI.StopMusic();
        }

        /// <summary>
        /// Coroutine: after 0.1 s it shows endingEffect and plays endingSound, then hides the
        /// effect 0.5 s later.
        /// </summary>
        IEnumerator EndingEffect()
        {
            yield return new WaitForSeconds(0.1f);
            endingEffect.SetActive(true);
            G.UI.PlaySound(endingSound);
            yield return new WaitForSeconds(0.5f);
            endingEffect.SetActive(false);
        }

        void HideEndingEffect()
        {
            endingEffect.SetActive(false);
        }

        //いまの会話を終了して、次の会話に進める
        public void NextSequence()
        {
            _sequenceIndex++;
            if (_sequenceIndex >= _currentSequences.Sequences.Length) //もし終了していたら、会話シーケンスを終了してゲームプレイに戻す
            {
                // The flash starts before the fade and runs on this component alongside it.
                if (_currentSequences.Order == "28" && _currentSequences.AfterLevel) //２８連相の特別演出
                {
                    StartCoroutine(EndingEffect());
                }

                // Set before the fade starts, so taps during the transition are ignored.
                _talkEnd = true;
                // Teardown runs in the fade-in callback, once the screen is covered, and the
                // fade-out is started from inside that callback.
                G.UI.TransitionFadeIn(() =>
                {
                    talkPanel.gameObject.SetActive(false);
                    dialogPanel.gameObject.SetActive(false);
                    G.Ad.ShowBannerAd(true);
                    G.Ad.ShowIconAd(false, false);
                    G.UI.TransitionFadeOut();
                    G.UI.EnableUIButton(true); //ボタンを有効化する
                    G.UI.ShowUIPanel(); //UIパネルを表示

                    if (isTruthDoorSequences) //見抜眼だったら復元する
                    {
                        obj_truthDoor_enemy.SetActive(false);
                        obj_truthDoor_man.SetActive(false);

                        scr_truthDoor_enemy.Idle();
                        scr_truthDoor_enemy.Facing(true);

                        // Fixed local positions put both characters back for the next truth-door
                        // run. In this mode the level BGM resumes and gameplay touch is left off.
                        obj_truthDoor_enemy.transform.localPosition = new Vector3(0f, -9f, 0);
                        obj_truthDoor_man.transform.localPosition = new Vector3(-352.9997f, 0f, 0f);
                        isTruthDoorSequences = false;
                        LevelSequences seqs = G.GM.GetLevelSequences(G.Profile.DisplayLevel);
                        G.UI.PlayMusic(seqs.BGM);
                    }
                    else
                    {
                        // Gameplay touch comes back only after a regular talk.
                        G.GC.EnableTouchGameplay = true;
                    }
                    if (OnEndTalkSequence != null)
                    {
                        // The callback is copied and the field cleared before the call. A callback
                        // that starts a new talk can therefore set its own callback without it
                        // being wiped afterwards.
                        Action action = OnEndTalkSequence;
                        OnEndTalkSequence = null;
                        action();
                    }
                });

            }
            else
            {
                ShowSequence(_currentSequences.Sequences[_sequenceIndex]);
            }
        }

        /// <summary>
        /// Rebuilds the screen from one entry: spawned sprites, text, background, character, the
        /// four sprite layers, text box visibility, music cues, one story-specific alert and zoom.
        /// It reads _sequenceIndex and _currentSequences, so those must already point at this
        /// entry.
        /// </summary>
        public void ShowSequence(TalkSequence sequence)
        {
            ClearAllItems();
            G.Ad.ShowBannerAd(true); //Adsquareの広告を表示にする 
            SetText(sequence.Text, sequence.Color, sequence.FontSize);
            SetBackground(sequence.Background);
            SetManSprite(sequence.ManSprite, sequence.PosXMan);
            SetItems(sequence.EffectBacks, "EffectBack");
            SetItems(sequence.EffectFronts, "EffectFront");
            SetItems(sequence.Items, "Item");
            SetItems(sequence.Accessories, "Accessory");
            // HideTextBox hides both the box and its label.
            textBox.SetActive(!sequence.HideTextBox);
            frameText.gameObject.SetActive(!sequence.HideTextBox);


            //曲の切り替え、停止、再生シーケンス演出(ハードコードですまない)
            if (_currentSequences.Order == "1" && !isTruthDoorSequences) //２連相
            {
                if (_sequenceIndex == 17 && !_replay)
                {
                    G.UI.StopMusic();
                }

            }
            else if (_currentSequences.Order == "2") //３連相
            {
                if (_sequenceIndex == 5 && !_replay)
                {
                    G.UI.StopMusic();
                }
            }


            // The Music field is a cue. "0" stops the music, "1" restarts the level BGM, and "2"
            // plays the "ending" track, but only in truth-door mode. Any other non-empty value
            // names a sound effect. A value of "2" outside truth-door mode falls through to the
            // sound-effect branch.
            if (sequence.Music == "0" && !_replay)
            {
                G.UI.StopMusic();
            }
            else if (sequence.Music == "1" && !_replay)
            {
                //今のBGMが再生されて無かったら、ここで立ち上がるはず
                LevelSequences seqs = G.GM.GetLevelSequences(G.Profile.DisplayLevel);
                G.UI.PlayMusic(seqs.BGM);

            }
            else if (sequence.Music == "2" && isTruthDoorSequences)
            {
                G.UI.PlayMusic("ending");
            }
            else if (!string.IsNullOrEmpty(sequence.Music) && !_replay)
            {
                // The name is trimmed and loaded from Resources under Audio/Effect. Taps are then
                // blocked for 1.2 s while the effect plays.
                AudioClip ac = Resources.Load<AudioClip>("Audio/Effect/" + sequence.Music.Trim());
                G.UI.PlaySound(ac, 1f);
                isCanClickNext = false;
                WaitAndDo(1.2f,() => { isCanClickNext = true; });
            }

            if (_currentSequences.Order == "①" && _sequenceIndex == 12) //①連相パタンの例外処理
            {
                // Shows a native Yes/No alert. Yes calls the UI's LinkMyStalker, and No calls
                // NextSequence, so choosing No also advances the talk.
                Action Yes = new Action(G.UI.LinkMyStalker);
                Action No = new Action(NextSequence);
                NativeAlert.Show(string.Empty, Language.Get("Link_myStalker", "Alert"), Language.Get("Yes", "CommonStrings"), Language.Get("No", "CommonStrings"), Yes, No);
            }

            // Both zooms run if both flags are set, zoom-in first.
            if (sequence.ZoomIn)
            {
                zoomScript.ZoomInDefault();
            }

            if (sequence.ZoomOut)
            {
                zoomScript.ZoomOut();
            }
        }

        //背景の指定
        public void SetBackground(string backgroundSprite)
        {
            // A null or empty name keeps the current texture, so an entry without a background
            // carries over the previous one.
            if (!string.IsNullOrEmpty(backgroundSprite))
            {
                bgSprite.mainTexture = Resources.Load<Texture>("Textures/Talk Page/1_talkBackground/" + backgroundSprite);
            }
        }

        //男キャラの指定
        public void SetManSprite(string spriteName, float posX)
        {
            // The position is applied even when the sprite is cleared. A blank or whitespace-only
            // name clears the sprite, and the name must not be null because of the Trim call.
            manSprite.transform.localPosition = new Vector3(posX, 0, 0);
            if (spriteName.Trim() == string.Empty)
            {
                manSprite.sprite2D = null;
            }else
            {
                manSprite.sprite2D = Resources.Load<Sprite>("Textures/Talk Page/3_talkHuman/" + spriteName);
            }
        }
 
        //フキダシオブジェクトの指定
        public void SetItems(string[] listItems, string type)
        {
            // A null array adds nothing. Each name spawns one prefab child under the root for its
            // type, with the sprite loaded from that type's Resources folder. Type strings other
            // than the four checked here add nothing.
            if (listItems != null)
            {
                foreach (var itemName in listItems)
                {
                    if (type == "EffectBack")
                    {
                        GameObject obj = NGUITools.AddChild(obj_effectsBack_root, pf_effectBack);
                        obj.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Textures/Talk Page/2_talkEffectBack/talkEffectBack" + itemName);
                    }
                    if (type == "EffectFront") 
                    {
                        GameObject obj = NGUITools.AddChild(obj_efftectsFront_root, pf_efftectFront);

                        obj.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Textures/Talk Page/6_talkEffectFront/talkEffectFront" + itemName);

                        // When the displayed level is 2 and the current entry index is 5, the
                        // front effect is resized to 854 by 1520 and moved to y -94.
                        if (G.Profile.DisplayLevel == 2 && _sequenceIndex == 5)
                        {
                            obj.GetComponent<UI2DSprite>().height = 1520;
                            obj.GetComponent<UI2DSprite>().width = 854;
                            obj.transform.localPosition = new Vector3(0f,-94f,0f);
                        }
                    }
                    if (type == "Item")
                    {
                        GameObject obj = NGUITools.AddChild(obj_items_root, pf_item);
                        obj.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Textures/Talk Page/5_talkItem/" + itemName);
                    }
                    if (type == "Accessory")
                    {
                        GameObject obj = NGUITools.AddChild(obj_accessories_root, pf_accessory);
 
                        obj.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Textures/Talk Page/4_talkAccessory/talkAccessory" + itemName);

                    }
                }
            }

        }

        /// <summary>
        /// A font size of 0 means GameMaster.DEFAULT_FONT_SIZE. The colour may be red, green or
        /// blue in any letter case; any other name, or none, gives black. The text then gets its
        /// escapes converted, is trimmed, and goes through the story-specific substitutions below.
        /// </summary>
        public void SetText(string text, string color, int fontSize)
        {
            if (text == null)
            {
                text = string.Empty;
            }

            if (fontSize == 0)
            {
                frameText.fontSize = GameMaster.DEFAULT_FONT_SIZE;
            }
            else
            {
                frameText.fontSize = fontSize;
            }

            if (!string.IsNullOrEmpty(color))
            {
                switch (color.ToLower())
                {
                    case "red":
                        frameText.color = Color.red;
                        break;
                    case "green":
                        frameText.color = Color.green;					
                        break;
                    case "blue":
                        frameText.color = Color.blue;					
                        break;
					default:
						frameText.color = Color.black;					
						break;
                }
            }else
            {
                frameText.color = Color.black;
            }

            // Turns the two literal characters backslash and n from the data into a real newline;
            // for example, a\nb becomes two lines.
            text = text.Replace ("\\n", System.Environment.NewLine).Trim();

            if (_currentSequences.Order == "1" && !isTruthDoorSequences) //2連相だけ文章の改変をすることにした。
            {
                // Each %d is replaced with the clear count plus an offset. With 2 clears, entry 0
                // shows 5, and entries 5 and 7 show 3.
                if (_sequenceIndex == 0)
                {
                    text = text.Replace("%d", (G.Profile.GetClearTimes() + 3).ToString());
                }
                if (_sequenceIndex == 5)
                {
                    text = text.Replace("%d", (G.Profile.GetClearTimes() + 1).ToString());
                }
                if (_sequenceIndex == 7)
                {
                    text = text.Replace("%d", (G.Profile.GetClearTimes() + 1).ToString());
                }
                // With more than 10 clears, entry 10's text is replaced outright by a fixed line.
                if (_sequenceIndex == 10 && G.Profile.GetClearTimes() > 10)
                {
                    text = "ウソだーーー！！！！";
                }               
                // From the first clear onward, entry 12's text is replaced by a fixed long
                // passage.
                if (_sequenceIndex == 12 && G.Profile.GetClearTimes() >= 1 && !isTruthDoorSequences)
                {
                    text = "いいい、い、いつだ！？・・・そーいえば、３回目のデートの最後のほうの記憶が曖昧だ・・・、あの時か！？・・・い、いやまさか！？だだだ、だって俺は・・・。いやいやいや、よく思い出せ。そもそも付き合ってすぐそういうことはしないみたいなこと言ってたのはいちかじゃなかったか？俺だってそりゃ男だし・・そうゆう状況になったら絶対しないかって断言はできないけど・・・。それにしても全く覚えてないとかないだろ・・・そんな勿体ない・・・じゃなくて、大事なこと忘れるハズが・・・。そ、そうか、これは夢か。ちょ、ちょっと頬っぺたつねってみるか・・・、痛いなぁ、おかしいなぁ。おかしいなぁ。やっぱ夢じゃないのか、これ！？むしろ今までのことが夢で今が現実なのか・・・？そもそも今いちかは何て言ったんだっけ？・・・あれ？俺の聞き間違いじゃなければ、ににににに・・・に、妊娠？・・・いやいやいやいや！だって、いちかはまだ学生なわけで・・・俺の収入はスズメの涙程度なわけで・・・ごごご、ご両親にも会ったこともないし。いろいろ順番がおかしいわけで…ｺﾞﾆｮｺﾞﾆｮ";
                }
            }

            frameText.text = text;
        }

        /// <summary>
        /// Destroys every spawned child of the four layer roots. Destroy is deferred to the end of
        /// the frame, so the old children still exist while ShowSequence adds new ones straight
        /// after.
        /// </summary>
        private void ClearAllItems()
        {
            foreach (Transform child in obj_accessories_root.transform) Destroy(child.gameObject);
            foreach (Transform child in obj_effectsBack_root.transform) Destroy(child.gameObject);
            foreach (Transform child in obj_efftectsFront_root.transform) Destroy(child.gameObject);
            foreach (Transform child in obj_items_root.transform) Destroy(child.gameObject);
        }

        /// <summary>
        /// Stages truth-door mode using the index just advanced to. At 1 the enemy character
        /// appears and its component is cached, and at 4 it turns. At 5 taps are blocked while both
        /// characters walk off-screen over 2.7 s.
        /// </summary>
        public void NextSequenceActionTruthDoor()
        {
            if(_sequenceIndex == 1)
            {
                obj_truthDoor_enemy.SetActive(true);
                scr_truthDoor_enemy = obj_truthDoor_enemy.GetComponent<EnemyCharacter>();
            }

            if(_sequenceIndex == 4)
            {
                scr_truthDoor_enemy.Facing(false);
            }


            if (_sequenceIndex == 5)
            {
                isCanClickNext = false;
                obj_truthDoor_man.SetActive(true);
                scr_truthDoor_man = obj_truthDoor_man.GetComponent<EnemyCharacter>();
                scr_truthDoor_enemy.WalkToX(posOutScreen_enemy, 2.7f, () => { });
                // When the man's walk finishes, both characters are hidden, taps are allowed again
                // and the talk moves on to entry 6 without a tap.
                scr_truthDoor_man.WalkToX(posOutScreen_man, 2.7f, () => 
                { 
                    obj_truthDoor_enemy.SetActive(false);
                    obj_truthDoor_man.SetActive(false);
                    isCanClickNext = true;
                    NextSequence();
                });
            }

        }

        /// <summary>
        /// Runs onComplete after the given seconds through a coroutine on this component. A null
        /// callback is skipped after the wait.
        /// </summary>
        void WaitAndDo(float time, System.Action onComplete)
        {
            StartCoroutine(WaitAndRun(time, onComplete));
        }
        protected IEnumerator WaitAndRun(float time, System.Action function)
        {
            yield return new WaitForSeconds(time);
            if (function != null) function();
        }



    }
}
