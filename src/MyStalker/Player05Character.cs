/*
 * Throws a bag prefab to knock an enemy out, and picks one of two disposal sequences at random.
 * Random.Range(1,3) over integers returns 1 or 2, so each branch is equally likely. Branch 1 walks
 * in, plays a dispose clip and calls OnDead3, then waits 0.7 s. Branch 2 plays the wind sound,
 * walks in, shows the enemy's WeaponUmbrella child and lifts the enemy to the OutOfScreenPosY
 * marker's height. Unlocking, optional random movement and the callback come last in both
 * branches.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player05Character : PlayerCharacter 
	{
		public GameObject pf_obj_bag;
		public Transform tf_handPos;
		public AudioClip windSound;

		/// <summary>
		/// Only the dispose lock is checked here. The attack lock is taken below and released in
		/// the projectile's tween callback.
		/// </summary>
		public override void Attack(EnemyCharacter enemy,bool ignoreDelay = false)
    	{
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

			GameObject obj_bag = NGUITools.AddChild(G.GC.gameplayRoot,pf_obj_bag);
			obj_bag.transform.position = tf_handPos.position;
			
			obj_bag.transform.DOMove(attackPos,attackSpeed).OnComplete(()=>
			{
				G.UI.PlaySound(attackSound);
				Destroy(obj_bag);

				enemy.OnUnconcious("UnconciousLv5");
			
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

			Vector3 disposePos = enemy.attackedPos.position;
			int rand = Random.Range(1,3);

			if(rand == 1)
			{
				animator.Play("Dispose_Lv5_1",0,0.1f);

				transform.DOMove(disposePos,disposeSpeed).OnComplete(()=>
				{
					G.UI.PlaySound(disposeSound);

					enemy.OnDead3();

					// Keeps the dispose lock held for another 0.7 s after the hit before returning
					// control.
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
			else // wind
			{
				// The wind sound plays before the walk, whereas branch 1's sound waits for
				// arrival.
				G.UI.PlaySound(windSound);

				transform.DOMove(disposePos,disposeSpeed).OnComplete(()=>
				{
					animator.Play("Dispose_Lv5_2");

					float yOutOfScreen;
					Transform outOfScreenPos = GameObject.Find("OutOfScreenPosY").transform;

					yOutOfScreen = outOfScreenPos.position.y;
					GameObject weapon = enemy.transform.Find("WeaponUmbrella").gameObject;
					weapon.SetActive(true);

					// Only y is tweened, so the enemy rises straight up over 0.7 s. In this branch
					// the unlock comes before OnDead1.
					enemy.transform.DOMoveY(yOutOfScreen, 0.7f).OnComplete(()=>
					{
						UnLockInDisposed();
						enemy.OnDead1();

						if(isRandomMoveAfterAttack == true)
						{
							StartRandomMove();
						}

						if(onDisposeComplete != null)
						onDisposeComplete();
					});
				});
			}
    	}

    	/// <summary>
    	/// At display levels 1 and 2 random movement never starts. Otherwise it needs a RandomMove
    	/// component on this GameObject.
    	/// </summary>
    	public override void StartRandomMove()
    	{
			if(G.Profile.DisplayLevel == 1 || G.Profile.DisplayLevel == 2)
			return;

    	 	this.GetComponent<RandomMove>().StartMoving();
    	}

	}
}
