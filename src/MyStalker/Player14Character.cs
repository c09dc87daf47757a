/*
 * Attack throws one of three weapon prefabs picked at random from the hand position to the enemy's
 * weapon position. One time in ten the cat weapon replaces the pick and plays its own sound. On
 * arrival the thrown copy is destroyed, the enemy is knocked unconscious, the attack lock is
 * released and random movement restarts.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player14Character: PlayerCharacter 
	{
		public GameObject weapon_1;
		public GameObject weapon_2;
		public GameObject weapon_3;
		public GameObject weapon_cat;

		public Transform handPos;

		public AudioClip attackSoundCat;

		public override void Attack (EnemyCharacter enemy, bool ignoreDelay = false)
		{
			if(_lockedInDisposed)
				return;

			StopAllAnimationAndMovement();

			enemy.Lock();
			LockInAttack();
			Idle();

			Debug.Log(name + " Attack " + enemy.gameObject.name);

			ForceFacing(enemy);

			Vector3 position = enemy.weaponPos.position;

			animator.Play("Attk");

			// The int overload of Random.Range excludes its upper bound, so rand is 1, 2 or 3 and
			// the switch always assigns a weapon.
			int rand = UnityEngine.Random.Range(1, 4);
			GameObject weapon = null;

			switch(rand)
			{	
			case 1:

				weapon = weapon_1;

				break;

			case 2:
				
				weapon = weapon_2;
				
				break;

			case 3:
				
				weapon = weapon_3;
				
				break;
			}

			// rand2 runs from 1 to 10, so rand2 == 1 gives the cat a 10% chance and overrides the
			// earlier pick.
			int rand2 = UnityEngine.Random.Range(1, 11);

			if(rand2 == 1)
			{
				weapon = weapon_cat;

				G.UI.PlaySound(attackSoundCat);
			}
			else
			{
				G.UI.PlaySound(attackSound);
			}

			GameObject weaponObject = NGUITools.AddChild(G.GC.gameplayRoot, weapon);
			weaponObject.transform.position = handPos.position;
			FacingWeapon(enemy, weaponObject);

			weaponObject.transform.DOMove(position, attackSpeed).OnComplete(() =>{

				Destroy(weaponObject);

				enemy.OnUnconcious("Unconcious");


				UnLockInAttack ();
				StartRandomMove();
			});
		}


		void FacingWeapon(EnemyCharacter enemy, GameObject weapon)
		{
			if (gameObject.transform.position.x > enemy.transform.position.x)
			{
				weapon.transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));
			}
			else
			{
				weapon.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
			}
		}
	}
}
