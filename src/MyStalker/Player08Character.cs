/*
 * Throws a watermelon prefab for the knockout. Disposal moves the player to the enemy's
 * attackedPosLv8 point and calls the enemy's OnDead with the DeadLv8 state. After the hit, two
 * nested DoWaitAndRun delays keep the dispose lock held before release, optional random movement
 * and the callback.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player08Character : PlayerCharacter 
	{
		public GameObject pf_obj_watermelon;
		public Transform tf_handPos;

		public override void Attack(EnemyCharacter enemy,bool ignoreDelay = false)
    	{
    		// Only the dispose lock is checked. The attack lock is released in the projectile's
    		// tween callback.
    		if(_lockedInDisposed == true)	
    		return;

    		StopAllAnimationAndMovement();
    		enemy.Lock();
    		LockInAttack();
			
    		Idle();
			Debug.Log( gameObject.name + " Attack " + enemy.gameObject.name );
			ForceFacing(enemy);
			
			Vector3 attackPos = enemy.weaponPos.position;

			animator.Play("Attk");

			GameObject obj_watermelon = NGUITools.AddChild(G.GC.gameplayRoot,pf_obj_watermelon);
			obj_watermelon.transform.position = tf_handPos.position;
			
			obj_watermelon.transform.DOMove(attackPos,attackSpeed).OnComplete(()=>
			{
				G.UI.PlaySound(attackSound);
				Destroy(obj_watermelon);

				enemy.OnUnconcious ("UnconciousLv8");

				UnLockInAttack();
				StartRandomMove();
			});
    	}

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

			// Restarts the dispose clip from normalized time 0 on layer 0, so it begins with the
			// move.
			animator.Play("Dispose_Lv8",0,0f);
			Vector3 pos = enemy.attackedPosLv8.position;
			
			transform.DOMove(pos,disposeSpeed).OnComplete(()=>
			{
				G.UI.PlaySound(disposeSound);
				enemy.OnDead("DeadLv8");

				// The total hold after the hit is 0.2 + 0.5 = 0.7 s.
				DoWaitAndRun(0.2f,()=> 
				{
					DoWaitAndRun(0.5f,()=> 
					{
						UnLockInDisposed();

						if(isRandomMoveAfterAttack == true)
						{
							StartRandomMove();
						}

						if(onDisposeComplete != null)
						onDisposeComplete();
					});
				});
			});	
    	}
	}
}
