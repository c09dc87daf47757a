/*
 * Overrides Dispose so the player tweens onto the enemy's attacked position and then plays the
 * dispose animation and sound. It kills the enemy with the DeadLv10 state, and 0.8 seconds later
 * releases the disposal lock, restarts random movement and runs the optional callback.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player10Character: PlayerCharacter 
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

			transform.DOMove(position, disposeSpeed).OnComplete(() =>{

				animator.StopPlayback();

				G.UI.PlaySound(disposeSound);
				
				animator.Play("Dispose_Lv8", 0, 0.1f);

                enemy.OnDead("DeadLv10");

				StartCoroutine(WaitAndRun(0.8f, () =>{

					UnLockInDisposed ();
					StartRandomMove();

					if (onDisposeComplete != null)
						onDisposeComplete ();
				}));
				
			});
		}
	}
}
