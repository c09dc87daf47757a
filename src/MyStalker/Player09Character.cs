/*
 * Provides a disposal only: the player walks to the enemy's attacked point while its dispose clip
 * plays. It then stops animator playback, plays the sound and calls OnDead3. After a 0.7 s
 * coroutine wait it releases the lock, optionally resumes random movement and runs the callback.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player09Character : PlayerCharacter 
	{
    	public override void Dispose(EnemyCharacter enemy, System.Action onDisposeComplete = null)
    	{
    		if(_lockedInAttack == true)	
    		return;
    		if(_lockedInDisposed == true)	
    		return;

    		StopAllAnimationAndMovement();
    		enemy.Lock();
    		LockInDisposed();

    		Idle();
			Debug.Log( gameObject.name + " Dispose " + enemy.gameObject.name );
			Facing(!enemy.facingLeft);

			Vector3 enemyAttackedPos = enemy.attackedPos.position;
			
			animator.Play("Dispose");
			
			transform.DOMove(enemyAttackedPos, disposeSpeed).OnComplete(()=>
			{
				animator.StopPlayback();
				G.UI.PlaySound(disposeSound);
				enemy.OnDead3();

				StartCoroutine(WaitAndRun(0.7f,()=>
				{
					UnLockInDisposed();

					if(isRandomMoveAfterAttack == true)
					{
						StartRandomMove();
					}


					if(onDisposeComplete != null)
					onDisposeComplete();
				}));
			});	
    	}
	}
}
