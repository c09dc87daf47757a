/*
 * Throws a book prefab at the enemy's weapon point for the knockout. Disposal uses a second
 * spawned prefab that carries the enemy off screen. Dispose plays sound and animation up front and
 * spawns the carrier 0.2 past the OutOfScreenPos marker. The carrier moves along x to the enemy,
 * then carrier and enemy return to that start x. The enemy's tween completion destroys the
 * carrier, marks the enemy dead and releases the lock.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player06Character : PlayerCharacter 
	{
		public GameObject pf_obj_book;
		public GameObject pf_obj_teacher;
		public Transform handPos;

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
			
			Vector3 weaponPos = enemy.weaponPos.position;

			animator.Play("Attk");

			GameObject obj_book = NGUITools.AddChild(G.GC.gameplayRoot,pf_obj_book);
			obj_book.transform.position = handPos.position;
			// Turns the book toward the enemy before it flies, using the x comparison in
			// FacingWeapon.
			FacingWeapon(enemy, obj_book);

			obj_book.transform.DOMove(weaponPos,attackSpeed).OnComplete(()=>
			{
				G.UI.PlaySound(attackSound);
				Destroy(obj_book);

				enemy.OnUnconcious ("Unconcious");
			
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

    		G.UI.PlaySound(disposeSound);
    		LockInDisposed();

    		Idle();
			Debug.Log( gameObject.name + " Dispose " + enemy.gameObject.name );
			Facing(!enemy.facingLeft);

			animator.Play("Dispose");
			
			Vector3 posTeacher;
			Transform outOfScreenPos = GameObject.Find("OutOfScreenPos").transform;
			
			// The spawn side depends on the enemy's facing. For example, marker x 3 with the enemy
			// facing left gives carrier x -3.2, and facing right gives 3.2.
			if(enemy.facingLeft == true)
			posTeacher = new Vector3(-outOfScreenPos.position.x - 0.2f, enemy.transform.position.y,outOfScreenPos.position.z);
			else
			posTeacher = new Vector3(outOfScreenPos.position.x + 0.2f, enemy.transform.position.y,outOfScreenPos.position.z);

			GameObject obj_teacher = NGUITools.AddChild(G.GC.gameplayRoot,pf_obj_teacher);
			obj_teacher.transform.position = posTeacher;
			FacingWeapon(enemy, obj_teacher);
			
			// Only x is tweened, so the carrier keeps the enemy's y captured at spawn time.
			obj_teacher.transform.DOMoveX(enemy.transform.position.x,disposeSpeed).OnComplete(()=>
			{
				obj_teacher.transform.DOMoveX(posTeacher.x, disposeSpeed).OnComplete(()=>
				{
				});

				// Carrier and enemy leave with the same duration, so they travel together. Cleanup
				// and the callback wait only on the enemy's tween.
				enemy.transform.DOMoveX(posTeacher.x, disposeSpeed).OnComplete(()=>
				{
					Destroy(obj_teacher);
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

    	public override void StartRandomMove()
    	{
			if(G.Profile.DisplayLevel == 1 || G.Profile.DisplayLevel == 2)
			return;

    		this.GetComponent<RandomMove>().StartMoving();
    	}

    	/// <summary>
    	/// Rotates the spawned object 180 degrees around Y when it sits to the right of the enemy,
    	/// and to 0 otherwise.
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
