/*
 * Plays the game's ending: it empties the enemy list, locks input and then scripts a scene in
 * which the main character, a boy and an ending enemy walk into place between in-game dialog
 * lines, before switching to a talk panel of ending items. StartEndingCutscene must run first,
 * since it stores the callback that EndEnding later invokes. NextStep nests each beat in the
 * completion callback of a walk or dialog, so the order comes from the nesting, though a few walks
 * start alongside a dialog. NextSequence and ShowTalkSequence share talkSequenceIndex to step
 * through the panel until the items run out.
 */
using System;
using UnityEngine;

namespace MyStalker
{
    public partial class EndingCutscene : MonoBehaviour
    {
        public GameObject container;
        public GameObject obj_talkContainer;
        /// <summary>
        /// NextStep reads posMC[0..1], posMan[0..2] and posEnemy[0..2], so these arrays need at
        /// least two, three and three entries.
        /// </summary>
        public Transform[] posMC;
        public Transform[] posMan;
        public Transform[] posEnemy;
        public GameObject gameplayerRoot;
        public bool IsEndingCutsceneRunning;

        private EnemyCharacter man;
        private EnemyCharacter enemy;

        public IngameDialog ingameDialog;

        public GameObject obj_endingObject;

        public Sprite spr_manGetHit;

        public UITexture talkBackground;

        public UITexture talkFrameButton;
        public UITexture talkPic;
        public UITexture face;
        public UILabel lbl_talkText;

        private Action onComplete;

        /// <summary>
        /// Index into G.GM.endingTalks.Items; at 0, the first ShowTalkSequence call from NextStep
        /// shows the first item.
        /// </summary>
        private int talkSequenceIndex = 0;

        public AudioClip endingAttackSound;
        public AudioClip nextButtonClicked;

        private void Start()
        {

        }

        private void Update()
        {

        }

        public void StartEndingCutscene(Action onComplete)
        {
            IsEndingCutsceneRunning = true;

            G.Spawn.PauseSpawning();

            // remove all enemies
            while (G.GC.EnemyList.Count > 0)
            {
                // Each pass removes the first enemy from the list and destroys its GameObject,
                // ending once EnemyList reports zero entries; Clear then runs as a final reset.
                EnemyCharacter enemy = G.GC.EnemyList[0];
                G.GC.enemyList.RemoveAt(0);
                Destroy(enemy.gameObject);
            }
            G.GC.EnemyList.Clear();


            // lock all ui during cutscenes
            G.UI.allowUIButtonInput = false;
            // Buttons stay off until the boy reaches his spot in NextStep, which re-enables them
            // just before the first dialog.
            G.GC.EnableTouchGameplay = false;
            G.UI.EnableUIButton(false);
            container.SetActive(true);
            this.onComplete = onComplete;
            NextStep();
        }

        private void NextStep()
        {
            // The second walk to posMC[1] and the boy's spawn start from the same callback, so
            // they run side by side.
            G.GC.MCWalkIntro(posMC[0], 1.5f, () =>
            {
                G.GC.MCWalkIntro(posMC[1], 0.4f, () =>
                {
                    G.GC.mc.Idle2();
                });


                GameObject man_object = NGUITools.AddChild(gameplayerRoot, Resources.Load<GameObject>("Prefabs/Others/Boy"));
                man_object.transform.position = posMan[0].position;
                man = man_object.GetComponent<EnemyCharacter>();

                // start man walk
                man.WalkTo(posMan[1], 1f, () =>
                {
                    man.Idle();
                    man.Facing(false);

                    obj_endingObject.SetActive(false);
                    G.UI.EnableUIButton(true);
                    // play dialog 1
                    ShowTalkEndingInGame(0, () =>
                    {
                        G.GC.mc.Idle();
                        G.GC.mc.Facing(true);
                        // show talk 2
                        ShowTalkEndingInGame(1, () =>
                        {
                            // Button blinking and the UI buttons stay off while the enemy walks in
                            // and are restored in its walk callback, so the button stays inactive
                            // until the enemy reaches posEnemy[1] even though dialog 2 shows at
                            // once.
                            G.UI.ingameDialog.buttonTexture.gameObject.GetComponent<BlinkUITexture>().isActive = false;
                            G.UI.EnableUIButton(false);
                            // enemy walk
                            GameObject enemy_object = NGUITools.AddChild(gameplayerRoot, Resources.Load<GameObject>("Prefabs/Others/EnemyEnding"));
                            enemy_object.transform.position = posEnemy[0].position;
                            enemy = enemy_object.gameObject.GetComponent<EnemyCharacter>();
                            enemy.WalkTo(posEnemy[1], 0.8f, () =>
                            {
                                G.UI.ingameDialog.buttonTexture.gameObject.GetComponent<BlinkUITexture>().isActive = true;
                                G.UI.EnableUIButton(true);
                                enemy.Idle();
                                enemy.Facing(true);
                            });

                            // show talk 3
                            ShowTalkEndingInGame(2, () =>
                            {
                                // show talk 4
                                ShowTalkEndingInGame(3, () =>
                                {
                                    // show talk 5
                                    ShowTalkEndingInGame(4, () =>
                                    {
                                        // show talk 6
                                        ShowTalkEndingInGame(5, () =>
                                        {

                                        });
                                        // Dialog 5 gets an empty callback, so the turn and both
                                        // walks below start together with it.
                                        G.GC.mc.Idle();
                                        G.GC.mc.Facing(false);

                                        man.WalkTo(posMan[2], 0.5f, () =>
                                        {
                                            man.Idle();
                                            // The Animator and CharacterSkinChange are removed
                                            // before the sprite becomes spr_manGetHit, leaving the
                                            // boy on that still image; the prefab needs a child
                                            // named Sprite, as Find returns null otherwise.
                                            Destroy(man.gameObject.GetComponent<Animator>());
                                            GameObject spriteBoy = man.gameObject.transform.Find("Sprite").gameObject;
                                            Destroy(spriteBoy.GetComponent<CharacterSkinChange>());
                                            spriteBoy.gameObject.GetComponent<SpriteRenderer>().sprite = spr_manGetHit;
                                        });

                                        enemy.WalkTo(posEnemy[2], 0.5f, () =>
                                        {
                                            // show talk 7
                                            G.UI.StopMusic();
                                            G.UI.PlaySound(endingAttackSound, 0.5f);
                                            enemy.Idle();
                                            enemy.Facing(true);
                                            ShowTalkEndingInGame(6, () =>
                                            {

                                            });
                                            // Dialog 6 has an empty callback too; after a 0.8
                                            // delay the in-game dialog is dismissed and the talk
                                            // panel opens with its background, first item and
                                            // ending music.
                                            G.GC.mc.DoWaitAndRun(0.8f, () =>
                                            {
                                                G.UI.ingameDialog.Dismiss();
                                                obj_talkContainer.SetActive(true);
                                                talkBackground.mainTexture = Resources.Load<Texture>("Textures/Ending/endingBackground");
                                                ShowTalkSequence();
                                                G.UI.PlayMusic("ending");
                                            });
                                        });
                                    });
                                });
                            });
                        });
                    });
                });
            }
            );
        }

        private void ShowTalkEndingInGame(int indexTalk, Action nextAction)
        {
            // For example, indexTalk 0 reads entry 8 and indexTalk 6 reads entry 14, so the
            // IngameSequences of G.Profile.DisplayLevel need at least 15 entries.
            indexTalk = 8 + indexTalk; // 8 first index is for intro, cut remove it
            LevelSequences sqs = G.GM.GetLevelSequences(G.Profile.DisplayLevel);
            IngameSequence sq = sqs.IngameSequences[indexTalk];

            // show dialog
            G.UI.ingameDialog.Show(sq.Text, sq.Frame, sq.BackgroundLevel, 0, !sq.ShowNextButton, 32, () =>
            {
                nextAction();
            });
        }

        public void NextSequence()
        {
            // The index moves first: with 5 items, a call at index 4 reaches 5, equals Length and
            // ends the ending rather than reading past the array.
            talkSequenceIndex++;
            if (talkSequenceIndex >= G.GM.endingTalks.Items.Length)
            {
                EndEnding();
            }
            else
            {
                ShowTalkSequence();
            }
        }

        public void ShowTalkSequence()
        {
            G.UI.PlaySound(nextButtonClicked, 0.5f);
            EndingTalkItem item = G.GM.endingTalks.Items[talkSequenceIndex];
            this.ShowItem(1, item.TalkFrame);
            this.ShowItem(2, item.TalkPic);
            this.ShowItem(3, item.Face);

            this.SetText(item.Text, item.FontSize);
        }

        private void EndEnding()
        {
            G.UI.TransitionFadeIn(() =>
            {
                this.container.SetActive(false);
                this.obj_talkContainer.SetActive(false);
                // Destroying man and enemy here relies on NextStep having created both.
                Destroy(G.GC.mc.gameObject);
                Destroy(man.gameObject);
                Destroy(enemy.gameObject);
                // onComplete fires only when the level 16 talk screen finishes, while
                // TransitionFadeOut starts right away without waiting for it.
                G.Talk.StartTalkScreenByLevel(16, () =>
                 {
                     this.onComplete();
                 });
                G.UI.TransitionFadeOut(null);
            });
        }

        private void ShowItem(int type, string nameItemWantToShow)
        {
            string prefix = "Textures/Ending/";

            // A type other than 1, 2 or 3 changes nothing; a missing or non-Texture resource
            // becomes null through the as cast.
            switch (type)
            {
                case 1:
                    this.talkFrameButton.mainTexture = Resources.Load(prefix + nameItemWantToShow) as Texture;

                    break;
                case 2:
                    this.talkPic.mainTexture = Resources.Load(prefix + nameItemWantToShow) as Texture;

                    break;
                case 3:
                    this.face.mainTexture = Resources.Load(prefix + nameItemWantToShow) as Texture;

                    break;
            }
        }


        private void SetText(string text, int fontSize)
        {
            // Data text encodes line breaks as a backslash followed by n; these become real
            // newlines before trimming.
            this.lbl_talkText.text = text.Replace("\\n", Environment.NewLine).Trim();
            // Length is measured on the raw text before replacement; at 45 characters or more the
            // size drops to 28. A shorter text takes fontSize, 0 meaning the default.
            if (text.Length >= 45)
            {
                lbl_talkText.fontSize = 28;
            }
            else
            {
                lbl_talkText.fontSize = fontSize == 0 ? GameMaster.DEFAULT_FONT_SIZE : fontSize;
            }
        }
    }
}
