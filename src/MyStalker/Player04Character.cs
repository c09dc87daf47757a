/*
 * Walks onto the enemy to knock it out, and disposes of it by dragging it off screen with the
 * enemy's WeaponRope child. Dispose chains tweens: walk to attackedPos2, turn to the enemy's
 * facing and show the rope, then send both past the OutOfScreenPos marker. Finally it teleports
 * the player to the opposite edge and walks back to the start x before marking the enemy dead and
 * unlocking.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player04Character : PlayerCharacter 
	{
		public override void Attack(EnemyCharacter enemy,bool ignoreDelay = false)
    	{
    		if(_lockedInAttack == true)	
    		return;
    		if(_lockedInDisposed == true)	
    		return;

    		StopAllAnimationAndMovement();
    		
    		enemy.Lock();
    		LockInAttack();

    		Debug.Log( gameObject.name + " Attack " + enemy.gameObject.name );
			ForceFacing(enemy);
    	
    		Vector3 enemyAttackedPos = enemy.attackedPos.position;
			
			// The attack animation, the sounds and the unlock all wait until the player reaches
			// the enemy. Random movement restarts 0.8 s later through a coroutine.
			transform.DOMove(enemyAttackedPos, attackSpeed).OnComplete(()=>
			{
				G.UI.PlaySound(attackSound);
				UnLockInAttack();
				Debug.Log(enemy.name + " unconcious");
				animator.Play("Attk");
				enemy.PlayAttackedSound();
				enemy.OnUnconcious ("Unconcious");
				StartCoroutine(WaitAndRun(0.8f,()=>
				{
					StartRandomMove();
				}));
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

			Vector3 disposePos = enemy.attackedPos2.position;
			
			transform.DOMove(disposePos, disposeSpeed).OnComplete(()=>
			{
				Facing(enemy.facingLeft);

				animator.Play("Dispose");

				G.UI.PlaySound(disposeSound);

				GameObject weapon = enemy.gameObject.transform.Find("WeaponRope").gameObject;
				weapon.SetActive(true);

				float xOutOfScreen;
				Transform outOfScreenPos = GameObject.Find("OutOfScreenPos").transform;

                // The exit x lies 0.2 beyond the marker, on the side decided by the enemy's
                // facing. For example, marker x 3 with the enemy facing left gives -3.2.
                if(enemy.facingLeft == true)
                xOutOfScreen = -outOfScreenPos.position.x - 0.2f;
                else
                xOutOfScreen = outOfScreenPos.position.x + 0.2f;

				transform.DOMoveX(xOutOfScreen,0.4f).OnComplete(()=>
				{
				});

				// The enemy's tween lasts 0.5 s, longer than the player's 0.4 s, so its completion
				// fires after the player has already left the screen.
				enemy.transform.DOMoveX(xOutOfScreen,0.5f).OnComplete(()=>
				{
					// The player reappears at the mirrored x (3.2 for -3.2) and walks back to the
					// recorded dispose x.
					transform.position = new Vector3(-xOutOfScreen, transform.position.y, transform.position.z);

	                transform.DOMoveX(disposePos.x,0.7f).OnComplete(()=>
					{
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
			});	
    	}
	}
}
