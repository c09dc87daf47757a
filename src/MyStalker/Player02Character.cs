/*
 * Throws a coffee prefab from the hand point to the enemy's weapon point to knock the enemy out.
 * Both attack methods run in the same order: stop this character, lock the enemy and this
 * character, face the enemy, spawn the projectile under the gameplay root and tween it. The hit
 * work (sound, destroying the projectile, the enemy's unconscious state, unlocking) runs only in
 * the tween's completion.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player02Character : PlayerCharacter 
	{
		public GameObject coffeePrefab;
		public Transform handPos;

		/// <summary>
		/// Returns early only while a dispose is in progress. The attack lock taken here is
		/// released in the tween callback, so it is held for the full attackSpeed duration.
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
			
			// The target is read once, before the tween starts, so later enemy movement does not
			// redirect the projectile.
			Vector3 weaponPos = enemy.weaponPos.position;

			animator.Play("Attk");

			GameObject obj_coffee = NGUITools.AddChild(G.GC.gameplayRoot,coffeePrefab);
			obj_coffee.transform.position = handPos.position;
			
			obj_coffee.transform.DOMove(weaponPos,attackSpeed).OnComplete(()=>
			{
				G.UI.PlaySound(attackSound);
				Destroy(obj_coffee);

				enemy.OnUnconcious ("Unconcious");
			
				UnLockInAttack();
				StartRandomMove();
			});
    	}

    	public override void AttackLvl1NLvl2(EnemyCharacter enemy,bool ignoreDelay = false, System.Action onCompleteAttack = null)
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

			GameObject coffee = NGUITools.AddChild(G.GC.gameplayRoot,coffeePrefab);
			coffee.transform.position = handPos.position;
			FacingWeapon(enemy, coffee);

			coffee.transform.DOMove(weaponPos,attackSpeed).OnComplete(()=>
			{
				G.UI.PlaySound(attackSound);

				// Kills coroutines and DOTween tweens targeting this component before unlocking,
				// so nothing pending on this character keeps running after the hit.
				StopAllCoroutines();
				this.DOKill(false);

				Destroy(coffee);

				enemy.OnUnconcious ("Unconcious");
			
				UnLockInAttack();

				// Unlike Attack, random movement here depends on isRandomMoveAfterAttack, and the
				// caller's callback runs last, after the lock is released.
				if(isRandomMoveAfterAttack == true)
				{
					StartRandomMove();
				}

				if(onCompleteAttack != null)
				onCompleteAttack();
			});
    	}

    	/// <summary>
    	/// At display levels 1 and 2 random movement never starts. Otherwise it requires a
    	/// RandomMove component on the same GameObject.
    	/// </summary>
    	public override void StartRandomMove()
		{
			if(G.Profile.DisplayLevel == 1 || G.Profile.DisplayLevel == 2)
			return;

			this.GetComponent<RandomMove>().StartMoving();
		}

		/// <summary>
		/// Turns the projectile 180 degrees around Y when it starts to the right of the enemy. For
		/// example, weapon x 2 against enemy x 0 gives 180, so it faces the enemy.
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
