/*
 * Controls one enemy's stun and death: OnUnconcious stops movement and starts a countdown that
 * Update runs down each frame and OnApplicationPause cuts by the time spent paused; when it ends,
 * a living enemy idles and starts random movement again. The death methods set _isDead so a
 * running countdown cannot revive it, then remove the object at once or after a delay.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace MyStalker
{
    public class EnemyCharacter : Character
    {
        protected float _unconciousTimer = 0;

        protected bool _isDead = false;

        private DateTime _lastPauseTime;
        public Transform attackedPos;

        public Transform attackedPosRight;

        public Transform attackedPos2;

        public Transform weaponPos;

        public Transform attackedPosLv8;

        public Transform attackedPosCenter;

        public CharacterSkinChange skinChangeScript;

        public string enemyId;

        public SpriteRenderer zapSprite;

        public SpriteRenderer charredBody;

        public SpriteRenderer weaponObject;

        public SpriteRenderer hookObject;

        public bool cutscene;

        private Vector3 randomPos;

        void Update()
        {
            if (cutscene)
            {
                return;
            }

            // After the timer crosses zero it is not decremented again, so the wake-up block runs
            // once per stun.
            if (this._unconciousTimer > 0)
            {
                this._unconciousTimer -= Time.deltaTime;
                if (this._unconciousTimer <= 0)
                {
                    if (this._isDead == false)
                    {
                        this._unconcious = false;
                        this.Idle();
                        this.StartRandomMove();
                    }
                }
            }

        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                _lastPauseTime = DateTime.Now;
            }
            else
            {
                // Paused time comes off the stun: 5 left and 3 paused leaves 2, while 10 paused
                // gives -5, which is raised to 0.2 so Update still performs the wake-up. A
                // negative span, from a clock set back, is ignored.
                double diffTime = (DateTime.Now - _lastPauseTime).TotalSeconds;

                if (diffTime < 0)
                {
                    return;
                }

                if (_unconciousTimer > 0)
                {
                    _unconciousTimer -= (float)diffTime;
                    if (_unconciousTimer <= 0)
                    {
                        _unconciousTimer = 0.2f;
                    }
                }
            }
        }

        public void WakeUp()
        {
            // Update then wakes the enemy a second later, unless it is dead or a cutscene enemy.
            this._unconciousTimer = 1;
        }

        public virtual void OnUnconcious(string clipName)
        {
            this.transform.DOPause();
            this.StopRandomMove();
            this.DoWaitAndRun(0.7f, () =>
            {
                this.UnLock();
            });
            this._unconcious = true;
            this._unconciousTimer = GameMaster.UNCONCIOUS_TIME;
            this.animator.Play(clipName);
            this.PlayAttackedSound();
        }

        public virtual void OnDead(string clipName)
        {
            this._isDead = true;
            this.animator.Play(clipName);
            // AutoDestroy is invoked by its name as a string, so renaming that method breaks the
            // delayed removal.
            this.Invoke("AutoDestroy", 1.2f);
        }

        public void OnDead1()
        {
            this._isDead = true;
            Destroy(gameObject);
        }

        public void OnDead2()
        {
            this._isDead = true;
            this.sprite.enabled = false;
            this.Invoke("AutoDestroy", 1.2f);
        }

        public virtual void OnDead3()
        {



            this._isDead = true;
            this.collider2D.enabled = false;
            if (facingLeft)
            {
                // When facingLeft is set, the body is flung 500 local units right, otherwise left,
                // plus 90 to 249 up; the 0.7 move ends before the removal at 1.2.
                randomPos = new Vector3(500, UnityEngine.Random.Range(90, 250), 0);
            }
            else
            {
                randomPos = new Vector3(-500, UnityEngine.Random.Range(90, 250), 0);
            }

            Vector3 newRandomPos = this.transform.localPosition + randomPos;
            this.transform.DOLocalMove(newRandomPos, 0.7f);
            this.Invoke("AutoDestroy", 1.2f);
        }

        public void AutoDestroy()
        {
            Destroy(gameObject);
        }

        public void Disable()
        {
            this.Idle();
            this._unconcious = false;
            this._unconciousTimer = 0.0f;
            this.Invoke("InActive", 0.2f);
        }

        private void InActive()
        {
            this.gameObject.SetActive(false);
        }

        public void PlayAttackedSound()
        {
            // rand runs from 0 to 99, so 10 of 100 values play a sound; randIndex runs from 0 to
            // 4, so attackedSounds needs at least five clips.
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < 10)
            {
                int randIndex = UnityEngine.Random.Range(0, 5);
                AudioClip clip = G.GM.attackedSounds[randIndex];
                G.UI.PlaySound(clip, 0.5f);
            }

        }
    }
}
