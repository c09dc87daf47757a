/*
 * Attacks by moving onto the enemy, and disposes of it with a spawned prefab that charges in from
 * off screen and carries the enemy out the other side. All positions derive from the
 * OutOfScreenPos marker and the enemy's position at dispose time. The dispose lock is released
 * only once the enemy's exit tween finishes.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player07Character : PlayerCharacter 
	{
		public GameObject pf_obj_lion;

		public override void Attack(EnemyCharacter enemy,bool ignoreDelay = false)
    	{
    		// Both locks must be free. The enemy is locked before this character, and both stay
    		// locked until the tween completes.
    		if(_lockedInDisposed == true)	
    		return;
    		if(_lockedInAttack == true)	
    		return;

    		StopAllAnimationAndMovement();

    		enemy.Lock();
    		LockInAttack();

    		Debug.Log( gameObject.name + " Attack " + enemy.gameObject.name );
			ForceFacing(enemy);
    	
    		Vector3 enemyAttackedPos = enemy.attackedPos.position;

			animator.Play("Attk");
			
			transform.DOMove(enemyAttackedPos, attackSpeed).OnComplete(()=>
			{
				G.UI.PlaySound(attackSound);
				enemy.OnUnconcious ("Unconcious");
				UnLockInAttack();

				if(isRandomMoveAfterAttack == true)
				{
					StartRandomMove();
				}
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

			animator.Play("Dispose");

			G.UI.PlaySound(disposeSound);

			Vector3 posLion;
			Transform outOfScreenPos = GameObject.Find("OutOfScreenPos").transform;
			
			// The spawn point is 0.2 beyond the marker, on the side decided by the enemy's facing,
			// and 0.3 above the enemy.
			if(enemy.facingLeft == true)
			posLion = new Vector3(-outOfScreenPos.position.x - 0.2f, enemy.transform.position.y + 0.3f,outOfScreenPos.position.z);
			else
			posLion = new Vector3(outOfScreenPos.position.x + 0.2f, enemy.transform.position.y + 0.3f,outOfScreenPos.position.z);

			GameObject obj_lion = NGUITools.AddChild(G.GC.gameplayRoot,pf_obj_lion);
			obj_lion.transform.position = posLion;
			FacingWeapon(enemy, obj_lion);
			
			// Targets the enemy's position as it is when the tween is created.
			obj_lion.transform.DOMove(enemy.transform.position,disposeSpeed).OnComplete(()=>
			{
				// The exit point mirrors the spawn x and drops 0.1. For example, spawn (-3.2, 1.3)
				// gives exit (3.2, 1.2), so the pair crosses the screen.
				Vector3 posLionOut = new Vector3(-posLion.x, posLion.y - 0.1f,posLion.z);
				obj_lion.transform.DOMove(posLionOut, disposeSpeed).OnComplete(()=>
				{
				});

				// The enemy's tween is fixed at 0.7 s while the carrier uses disposeSpeed.
				// Destruction and the callback follow only the enemy's tween.
				enemy.transform.DOMove(posLionOut, 0.7f).OnComplete(()=>
				{
					Destroy(obj_lion);
					enemy.OnDead1();
                	UnLockInDisposed();

					if(isRandomMoveAfterAttack == true)
					{
						StartRandomMove();
					}

					if(onDisposeComplete != null)
					onDisposeComplete();
				});
			});	
    	}

    	/// <summary>
    	/// Flips the carrier 180 degrees around Y when it starts to the right of the enemy.
    	/// </summary>
    	private void FacingWeapon(EnemyCharacter enemy, GameObject weapon)
		{
			if(weapon.transform.position.x > enemy.transform.position.x)
			weapon.transform.rotation = Quaternion.Euler(new Vector3(0f,180f,0f));
			else
			weapon.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,0f));
		}
	}
}
