/*
 * Disposes of an enemy by throwing two spawned objects at it and then carrying it off screen. A
 * fish object spawned at the hand tweens to the enemy's center, and when it lands a cat object
 * follows the same path. When the cat arrives, the fish, the cat and the enemy all tween to one
 * off-screen point. Only the enemy's tween finishing destroys both spawned objects, releases the
 * disposal lock, calls OnDead1 and fires the callback.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player11Character: PlayerCharacter 
	{
		public GameObject pf_obj_cat;
		public GameObject pf_obj_fish;
		public Transform tf_handPos;

		public override void Dispose (EnemyCharacter enemy, System.Action onDisposeComplete = null)
		{
			if(_lockedInAttack || _lockedInDisposed)
				return;
			
			StopAllAnimationAndMovement();


			enemy.Lock();
			LockInDisposed();
			Idle();

			Debug.Log(name + " Dispose " + enemy.gameObject.name);

			Facing(!enemy.facingLeft);

			Vector3 disposePos =  enemy.attackedPosCenter.position;

			GameObject obj_fish = NGUITools.AddChild(G.GC.gameplayRoot, pf_obj_fish);
			obj_fish.transform.position = tf_handPos.position;
			FacingWeapon(enemy, obj_fish);

			animator.Play("Dispose");
			G.UI.PlaySound(disposeSound);

			obj_fish.transform.DOMove(disposePos, disposeSpeed).OnComplete(() =>
			{
				GameObject obj_cat = NGUITools.AddChild(G.GC.gameplayRoot, pf_obj_cat);
				obj_cat.transform.position = tf_handPos.position;
				FacingWeapon(enemy, obj_cat);
		
				obj_cat.transform.DOMove(disposePos, disposeSpeed).OnComplete(() =>
				{
					// Requires a scene object named OutOfScreenPos; Find returns null when none
					// exists, and reading its transform then throws.
					Transform outScreenPoint = GameObject.Find("OutOfScreenPos").transform;
					Vector3 outScreenPos;

					// A player right of the enemy sends everything to the negated marker x,
					// otherwise to the marker x as is. The y sits 0.08 above the enemy, so all
					// three objects share one line of travel. Example: marker x 5, player x 2,
					// enemy x 1 gives target x -5.
					if(transform.position.x > enemy.transform.position.x)
					{
						outScreenPos = new Vector3(-outScreenPoint.position.x, enemy.transform.position.y + 0.08f, outScreenPoint.position.z);
					}
					else
					{
						outScreenPos = new Vector3(outScreenPoint.position.x, enemy.transform.position.y + 0.08f, outScreenPoint.position.z);
					}

					obj_fish.transform.DOMove(outScreenPos, disposeSpeed).OnComplete(() =>
					{

					});

					obj_cat.transform.DOMove(outScreenPos, disposeSpeed).OnComplete(() =>
					{

					});

					enemy.transform.DOMove(outScreenPos, disposeSpeed).OnComplete(() =>
					{
						Destroy(obj_fish);
						Destroy(obj_cat);

						UnLockInDisposed ();

						enemy.OnDead1();

						if(isRandomMoveAfterAttack)	StartRandomMove();

						if (onDisposeComplete != null)
							onDisposeComplete ();
					});
				});
			});
		}

		/// <summary>
		/// Rotates the weapon 180 degrees about Y when the player is right of the enemy, otherwise
		/// resets it to identity, so both thrown objects are oriented by the player's side.
		/// </summary>
		void FacingWeapon(EnemyCharacter enemy, GameObject weapon)
		{
			if (transform.position.x > enemy.transform.position.x)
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
