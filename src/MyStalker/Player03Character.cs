/*
 * Knocks an enemy out by moving onto its attacked point, and disposes of it with a spawned car. In
 * Dispose the player walks to the enemy while the car enters from the off-screen marker's x on the
 * player's facing side. On arrival the enemy is pulled to the car's PosThrowBucket child, the car
 * swaps sprites and drives to the mirrored x. Only then is the car destroyed, the dispose lock
 * released and the callback run.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player03Character : PlayerCharacter 
	{
		public GameObject pf_obj_bucket;
		public Transform bucketPos_1;
		public Transform bucketPos_2;

		public GameObject pf_obj_car;

		/// <summary>
		/// Both locks are checked, so an attack cannot start during another attack or a dispose.
		/// </summary>
		public override void Attack(EnemyCharacter enemy,bool ignoreDelay = false)
    	{
    		if(_lockedInAttack == true)	
    		return;
    		if(_lockedInDisposed == true)	
    		return;

    		StopAllAnimationAndMovement();
    		LockInAttack();
    		
    		Idle();
			Debug.Log( gameObject.name + " Attack " + enemy.gameObject.name );
			ForceFacing(enemy);
			
			Vector3 enemyAttackedPos= enemy.attackedPos.position;

			enemy.Lock();
			
			// Starts the attack clip on layer 0 at normalized time 0.1 rather than from the
			// beginning.
			animator.Play("Attk",0, 0.1f);

			transform.DOMove(enemyAttackedPos,attackSpeed).OnComplete(()=>
			{
				// The lock is released before the enemy's unconscious call, so the character
				// accepts new commands from this point on.
				UnLockInAttack();

				G.UI.PlaySound(attackSound);
				enemy.OnUnconcious ("UnconciousLv3 1");

				if(isRandomMoveAfterAttack == true)
				{
					StartRandomMove();
				}
			});
    	}

    	/// <summary>
    	/// Holds the current car's starting x for the nested callbacks, so the exit tween can drive
    	/// to its negation. For example, 5 becomes -5, which carries the car across to the other
    	/// side.
    	/// </summary>
    	private float firstXCar;
    	public override void Dispose(EnemyCharacter enemy, System.Action onDisposeComplete = null)
    	{
    		if(_lockedInAttack == true)	
    		return;
    		if(_lockedInDisposed == true)	
    		return;

    		StopAllAnimationAndMovement();
    		enemy.Lock();
    		LockInDisposed();

    		G.UI.PlaySound(disposeSound);

    		Idle();
			Debug.Log( gameObject.name + " Dispose " + enemy.gameObject.name );
			Facing(!enemy.facingLeft);

			Vector3 enemyAttackedPos = enemy.attackedPos.position;
			
			transform.DOMove(enemyAttackedPos, disposeSpeed).OnComplete(()=>
			{
				
			});

			GameObject obj_car = NGUITools.AddChild(G.GC.gameplayRoot,pf_obj_car);

			Transform outOfScreenPos = GameObject.Find("OutOfScreenPos").transform;

			GameObject obj_spr_1 = obj_car.transform.Find("Sprite1").gameObject;
			GameObject obj_spr_2 = obj_car.transform.Find("Sprite2").gameObject;

			obj_spr_1.SetActive(true);
			obj_spr_2.SetActive(false);
			
			// The car starts at the marker's x when the player faces left and at its negation
			// otherwise, always at the enemy's height.
			if(facingLeft == true)
			obj_car.transform.position = new Vector3(outOfScreenPos.position.x, enemy.transform.position.y,outOfScreenPos.position.z);
			else
			obj_car.transform.position = new Vector3(-outOfScreenPos.position.x, enemy.transform.position.y,outOfScreenPos.position.z);

			firstXCar = obj_car.transform.position.x;
			FacingCar(obj_car,facingLeft);
			
			Vector3 carPos = enemy.attackedPosRight.position;

			obj_car.transform.DOMove(carPos,disposeSpeed).OnComplete(()=>
			{
				animator.StopPlayback();
				animator.Play("Dispose");

				// Snaps the enemy to the car's PosThrowBucket child in 0.1 s. The car prefab must
				// contain that child, as well as Sprite1 and Sprite2, because all three are looked
				// up by name.
				Vector3 disposePos = obj_car.transform.Find("PosThrowBucket").gameObject.transform.position;

				enemy.transform.DOMove(disposePos,0.1f).OnComplete(()=>
				{
					enemy.OnDead1();
					
					// Swaps Sprite1 for Sprite2 once the enemy is on the car, before the car
					// leaves.
					obj_spr_1.SetActive(false);
					obj_spr_2.SetActive(true);

					obj_car.transform.DOMoveX(-firstXCar, disposeSpeed).OnComplete(()=>
					{
						Destroy(obj_car);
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

    	/// <summary>
    	/// Rotates the car 180 degrees around Y for a left-facing player and resets the rotation
    	/// otherwise.
    	/// </summary>
    	void FacingCar(GameObject car, bool isLeft)
    	{
    		if(isLeft == true)
    		car.transform.rotation = Quaternion.Euler(new Vector3(0f,180f,0f));
    		else
    		car.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,0f));
    	}

    	public override void StartRandomMove()
    	{
			if(G.Profile.DisplayLevel == 1 || G.Profile.DisplayLevel == 2)
			return;

    		this.GetComponent<RandomMove>().StartMoving();
    	}
	}
}
