/*
 * Overrides Attack and Dispose, both as tweens of the player itself onto the enemy's attacked
 * position. Attack plays Attk during the move, applies UnconciousLv12 on arrival and releases the
 * attack lock at once. Dispose plays Dispose during the move, calls OnDead3 on arrival and
 * releases the disposal lock 0.4 seconds later. Random movement resumes in both only when
 * isRandomMoveAfterAttack is set.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player12Character: PlayerCharacter 
	{
		public override void Attack (EnemyCharacter enemy, bool ignoreDelay = false)
		{
			if(_lockedInAttack || _lockedInDisposed)
				return;

			StopAllAnimationAndMovement();

			enemy.Lock();
			LockInAttack();

			Debug.Log(name + " Attack " + enemy.gameObject.name);

			ForceFacing(enemy);

			Vector3 position = enemy.attackedPos.position;

			animator.Play("Attk");

			transform.DOMove(position, attackSpeed).OnComplete(() =>{
			
				G.UI.PlaySound(attackSound);

                enemy.OnUnconcious("UnconciousLv12");

				UnLockInAttack ();

				if(isRandomMoveAfterAttack)	StartRandomMove();
			});
		}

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

            animator.Play("Dispose");

			Vector3 position = enemy.attackedPos.position;

			transform.DOMove(position, disposeSpeed).OnComplete(() =>{
			
				animator.StopPlayback();

				G.UI.PlaySound(disposeSound);

                enemy.OnDead3();

				StartCoroutine(WaitAndRun(0.4f, () =>{

					UnLockInDisposed ();

					if(isRandomMoveAfterAttack)	StartRandomMove();

					if (onDisposeComplete != null)
						onDisposeComplete ();
				}));
				
			});
		}
	}
}
