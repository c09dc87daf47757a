/*
 * Dispose tweens the player onto the enemy's attacked position in 0.3 seconds, plays the dispose
 * animation and sound, and kills the enemy with DeadV8. 0.7 seconds later it unlocks, restarts
 * random movement and runs the callback.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player16Character: PlayerCharacter 
	{
		public override void Dispose (EnemyCharacter enemy, System.Action onDisposeComplete = null)
		{
			if(_lockedInAttack || _lockedInDisposed)
				return;

			StopAllAnimationAndMovement();

			enemy.Lock();
			LockInDisposed();
			Idle();

			Debug.Log(name + " Dispose " + enemy.gameObject.name);

			Facing(!enemy.facingLeft);

			Vector3 position = enemy.attackedPos.position;

			transform.DOMove(position, 0.3f).OnComplete(() =>{

				animator.StopPlayback();

                G.UI.PlaySound(disposeSound);

                animator.Play("Dispose");

                // Puts the enemy's zap sprite one sorting step behind its body sprite before the
                // death animation starts.
                enemy.zapSprite.sortingOrder = enemy.sprite.sortingOrder - 1;

                enemy.OnDead("DeadV8");

				StartCoroutine(WaitAndRun(0.7f, () =>{

					UnLockInDisposed ();
					StartRandomMove();

					if (onDisposeComplete != null)
						onDisposeComplete ();
				}));
				
			});
		}
	}
}
