/*
 * Attack throws a knife from the hand position to the enemy's weapon position, then destroys it,
 * knocks the enemy unconscious and restarts random movement. StartRandomMove is overridden so that
 * on some display levels the player stays still.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player13Character: PlayerCharacter 
	{
		public GameObject pf_obj_knife;
		public Transform handPos;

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

            G.UI.PlaySound(attackSound);
			animator.Play("Attk");

			GameObject obj_knife = NGUITools.AddChild(G.GC.gameplayRoot, pf_obj_knife);
			obj_knife.transform.position = handPos.position;
			FacingWeapon(enemy, obj_knife);

			obj_knife.transform.DOMove(position, attackSpeed).OnComplete(() =>{

				Destroy(obj_knife);

				enemy.OnUnconcious("Unconcious");

				UnLockInAttack ();

				StartRandomMove();
			});
		}

		public override void StartRandomMove ()
		{
			// Display levels 1 and 2 return before RandomMove is touched, so after an attack on
			// those levels the player stays where it is.
			if (G.Profile.DisplayLevel == 1 || G.Profile.DisplayLevel == 2) 
			{

				return;
			}

			GetComponent<RandomMove>().StartMoving();
		}



		void FacingWeapon(EnemyCharacter enemy, GameObject weapon)
		{
			if (weapon.transform.position.x > enemy.transform.position.x)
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
