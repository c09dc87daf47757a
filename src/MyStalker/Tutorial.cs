/*
 * Scripts two in-game tutorials as chains of dialog boxes. Each ShowTut call receives a callback
 * that shows the next entry, so the order of tutorialTalks and tutorialTalks2 items is fixed by
 * the nesting here. The battle tutorial spawns an enemy whose unconscious and dead events call
 * back into this component to continue the script. It ends by marking the profile, resuming spawns
 * and random movement, removing the tutorial player objects and starting gameplay. The second
 * tutorial pauses spawning and waits for outside calls reporting that the status panel opened and
 * a pheromone was used. Throughout, flags on G.UI and G.GC decide which buttons and touches the
 * player may use at each step.
 */
using UnityEngine;
using System.Collections;

namespace MyStalker
{
    public class Tutorial : MonoBehaviour
    {
        /// <summary>
        /// Hidden at the very end of the battle tutorial.
        /// </summary>
        [SerializeField]
        public GameObject container = null;

        /// <summary>
        /// Parent of the spawned tutorial enemy.
        /// </summary>
        [SerializeField]
        public GameObject gameplayRoot = null;

        [SerializeField]
        public Transform mcInitialPos = null;

        /// <summary>
        /// Spawn position of the tutorial enemy.
        /// </summary>
        [SerializeField]
        public Transform enemyInitialPos = null;

        /// <summary>
        /// Walk-in target handed to the spawned enemy.
        /// </summary>
        [SerializeField]
        public Transform IntroEnemyPos = null;

        /// <summary>
        /// The dialog's touch hint is moved to these positions for the two attack prompts.
        /// </summary>
        [SerializeField]
        public Transform touchBelowPos1 = null;

        [SerializeField]
        public Transform touchBelowPos2 = null;

        /// <summary>
        /// Where the player character walks after the enemy dies.
        /// </summary>
        [SerializeField]
        public Transform IntroPos2 = null;

        [SerializeField]
        public Transform touchStatus = null;

        [SerializeField]
        public Transform touchUsePheromone = null;

        [SerializeField]
        public TutorialEnemy dummyEnemy = null;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Idles the player character facing one way, pauses spawning and closes every tutorial
        /// permission, then shows item 0. After item 0 only opening the status panel is allowed,
        /// and item 1 is shown. The script continues when NotifyStatusPanelState reports state 1.
        /// </summary>
        public void StartTutorial2()
        {
            G.GM.LoadTutorialSequence();
            G.GC.mc.Idle2();
            G.GC.mc.Facing(true);
            G.GC.EnableTouchGameplay = false;
            G.Spawn.PauseSpawning();
            G.UI.isTutorial2Running = true;
            G.UI.isTutorialAllowClosingStatusPanel = false;
            G.UI.isTutorialAllowOpenStatusPanel = false;
            G.UI.isTutorialAllowUsingPheromone = false;
            G.UI.allowUIButtonInput = false;

            IngameSequence sequence = G.GM.tutorialTalks2.Items[0];
            G.UI.ingameDialog.ShowTut(sequence, () =>
            {
                G.UI.isTutorialAllowOpenStatusPanel = true;
                G.UI.EnableUIButton(true);
                G.UI.allowUIButtonInput = false;

                    G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks2.Items[1], () =>
                    {

                    });
            }
            );
            
        }

        /// <summary>
        /// 戦闘チュートリアルを開始する
        /// </summary>
        public void StartTutorial()
        {
            // Loads the tutorial talks, clears experience and turns off the player's random
            // movement before the first dialog. The enemy is spawned only after item 0 is
            // dismissed.
            G.GM.LoadTutorialSequence();
            G.Profile.ClearExp();
            G.GC.mc.randomMoveFromStart = false;
            G.GC.mc.isRandomMoveAfterAttack = false;
            G.UI.isTutorialRunning = true;
            G.GC.EnableTouchGameplay = false;
            G.UI.allowUIButtonInput = false;

            IngameSequence sequence = G.GM.tutorialTalks.Items[0];
            G.UI.ingameDialog.ShowTut(sequence, () =>
            {
                // The enemy prefab is added under gameplayRoot at enemyInitialPos. Its unconscious
                // and dead callbacks point back here, which is how the rest of the script resumes.
                GameObject obj = NGUITools.AddChild(gameplayRoot,Resources.Load<GameObject>("Prefabs/Enemy/enemyTutorial"));
                obj.transform.position = enemyInitialPos.transform.position;
                obj.GetComponent<TutorialEnemy>().onUnconciousFinished = OnTutorialEnemyUnconcious;
				obj.GetComponent<TutorialEnemy>().onDeadFinished = OnTutorialEnemyDead;
                obj.GetComponent<TutorialEnemy>().posWalkInto = IntroEnemyPos;
				obj.layer = LayerMask.NameToLayer("Character");

                // While the enemy walks in, buttons, touch and the upper touch area stay off;
                // TutorialEnemy turns them back on when it arrives.
                G.UI.EnableUIButton(false);
                G.GC.EnableTouchGameplay = false;
                G.GC.btn_touchAbove.SetActive(false);
                //LTは相対位置になる模様
                G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks.Items[1], () =>
                {
                    // Item 2 prompts the attack, with the touch hint at the first position. Its
                    // callback is empty, so progress waits for the enemy's unconscious event.
                    G.GC.EnableTouchGameplay = true;
                    G.UI.EnableUIButton(false);
                    G.UI.ingameDialog.touchBelowGO.transform.position = touchBelowPos1.position;
                    G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks.Items[2], () =>
                    {
                    });
                }
                );
            });

            
        }

        /// <summary>
        /// Only state 1 continues the script: items 2 and 3 are shown, and pheromone use is allowed
        /// between them. Other states do nothing, and a repeated 1 shows the pair again.
        /// </summary>
        public void NotifyStatusPanelState(int state)
        {
            if (state == 1)//opened
            {
                G.UI.PlaySound(G.UI.talkFrameSound);
                G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks2.Items[2], () =>
                {
                    G.UI.PlaySound(G.UI.talkFrameSound);
                    G.UI.isTutorialAllowUsingPheromone = true;
                    G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks2.Items[3], () =>
                    {
                    });
                });

            }
        }

        /// <summary>
        /// Ends the second tutorial. Input is locked, spawning and random movement resume, and
        /// completion is saved before items 5 to 8 play; item 4 is not shown here. The last
        /// callback dismisses the dialog and clears the tutorial flags.
        /// </summary>
        public void NotifyUsePheromone()
        {
            G.UI.allowUIButtonInput = false;
            G.GC.EnableTouchGameplay = false;
            G.UI.isTutorialAllowOpenStatusPanel = false;
            G.Spawn.ResumeSpawning();
            G.GC.mc.StartRandomMove();
            G.GC.mc.randomMoveFromStart = true;
            RandomMove.ResumeAllRandomMove();
            
            // Completion is saved before the closing dialogs, so it is recorded even if those
            // dialogs are never finished.
            G.Profile.FinishTutorial2();
            G.Profile.Save();

            G.UI.PlaySound(G.UI.talkFrameSound);
            G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks2.Items[5], () =>
            {
                G.UI.PlaySound(G.UI.talkFrameSound);
                G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks2.Items[6], () =>
                {
                    G.UI.PlaySound(G.UI.talkFrameSound);
                    G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks2.Items[7], () =>
                    {
                        G.UI.PlaySound(G.UI.talkFrameSound);
                        G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks2.Items[8], () =>
                        {
                            G.GC.EnableTouchGameplay = true;
                            G.UI.ingameDialog.Dismiss();
                            G.UI.allowUIButtonInput = true;
                            G.UI.EnableUIButton(true);

                            G.UI.isTutorialRunning = false;
                            G.UI.isTutorial2Running = false;
                            G.UI.isTutorialAllowUsingPheromone = false;
                            G.UI.allowUIButtonInput = true;
                        });
                    });
                });
            });


        }

        /// <summary>
        /// Called from the enemy's unconscious event. It locks touch, idles the player after 0.5 s
        /// and plays items 3 to 6. Before item 6 the touch hint moves to the second position so the
        /// player can strike again, and the next step comes from the dead event.
        /// </summary>
        public void OnTutorialEnemyUnconcious()
        {
            G.GC.EnableTouchGameplay = false;
            G.UI.EnableUIButton(true);
            DoWaitAndRun(0.5f, () =>
                { 
                    G.GC.mc.Idle();
                });
            G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks.Items[3], () =>
                            {
                                G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks.Items[4], () =>
                                {
                                    G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks.Items[5], () =>
                                    {
                                        G.GC.EnableTouchGameplay = true;
                                        G.UI.EnableUIButton(false);
                                        G.UI.ingameDialog.touchBelowGO.transform.position = touchBelowPos2.position;
                                        G.UI.ingameDialog.ShowTut(G.GM.tutorialTalks.Items[6], () =>
                                        {
                                        });
                                    }
                                    );
                                }
                                );
                            }
                            );
        }

        /// <summary>
        /// Plays items 7 to 13, starting with the level-up sound. The sequence variable is
        /// reassigned before each dialog, so every callback shows the item set just above it.
        /// </summary>
        public void OnTutorialEnemyDead()
        {
            G.GC.EnableTouchGameplay = false;
            G.UI.EnableUIButton(true);
            IngameSequence sequence = G.GM.tutorialTalks.Items[7];
            G.UI.PlaySound(G.UI.levelUpSound);
            G.UI.ingameDialog.ShowTut(sequence,() =>
            {
                sequence = G.GM.tutorialTalks.Items[8];
                G.UI.ingameDialog.ShowTut(sequence, () =>
                {
                    // The walk's callback is empty, so the player walks to IntroPos2 over 3.5 s
                    // while item 9 is already showing.
                    G.GC.mc.WalkTo(IntroPos2, 3.5f, () =>
                    {

                    });
                    sequence = G.GM.tutorialTalks.Items[9];
                    G.UI.ingameDialog.ShowTut(sequence, () =>
                    {
                        sequence = G.GM.tutorialTalks.Items[10];
                        G.UI.ingameDialog.ShowTut(sequence, () =>
                        {
                            sequence = G.GM.tutorialTalks.Items[11];
                            G.UI.ingameDialog.ShowTut(sequence, () =>
                            {
                                sequence = G.GM.tutorialTalks.Items[12];
                                G.UI.ingameDialog.ShowTut(sequence, () =>
                                {
                                    sequence = G.GM.tutorialTalks.Items[13];
                                    G.UI.ingameDialog.ShowTut(sequence, () =>
                                    {
                                        G.UI.ingameDialog.Dismiss();
                                        // The final delay runs on the player's component; after
                                        // 0.5 s the container hides and a fade-in covers the
                                        // screen.
                                        G.GC.mc.DoWaitAndRun(0.5f, () =>
                                        {
                                            container.SetActive(false);
                                            G.UI.ingameDialog.Dismiss();
                                            G.UI.TransitionFadeIn(() =>
                                            {
                                                // Inside the fade, completion is saved, spawning and
                                                // random movement resume, and the tutorial player
                                                // objects are destroyed before StartGameplay is
                                                // called.
                                                G.Profile.FinishTutorial();
                                                G.Profile.Save();
                                                G.UI.isTutorialRunning = false;
                                                G.UI.allowUIButtonInput = true;
                                                G.Spawn.ResumeSpawning();
                                                G.GC.mc.StartRandomMove();
                                                G.GC.mc.randomMoveFromStart = true;
                                                RandomMove.ResumeAllRandomMove();

                                                Destroy(GameObject.Find("Boy(Clone)"));
                                                Destroy(G.GC.mc.gameObject);

                                                G.GC.StartGameplay();
                                                // The one-second delay before the fade-out runs on
                                                // this component, not on the player object destroyed
                                                // just above.
                                                DoWaitAndRun(1, () =>
                                                {
                                                    G.UI.TransitionFadeOut(); 
                                                });
                                            });

                                        });
                                    });
                                }
                                );
                            }
                            );
                        }
                        );
                    }
                    );
                });
            }
            );
        }

        /// <summary>
        /// Starts WaitAndRun on this component. A null function is skipped after the wait.
        /// </summary>
        public void DoWaitAndRun(float time, System.Action function)
        {
            StartCoroutine(WaitAndRun(time, function));
        }
        protected IEnumerator WaitAndRun(float time, System.Action function)
        {
            yield return new WaitForSeconds(time);
            if (function != null) function();
        }
    }

}
