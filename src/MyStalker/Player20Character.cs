/*
 * Attack throws a dart, parented to the player, to the enemy's weapon position in 0.3 seconds,
 * applies Unconcious on arrival, then unlocks and restarts random movement. Dispose tweens the
 * player to the attacked position and kills the enemy with DeadV11. 0.7 seconds later it unlocks,
 * resumes random movement and runs the callback.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player20Character: PlayerCharacter 
	{
		public GameObject dartPrefab;

		public override void Attack (EnemyCharacter enemy, bool ignoreDelay = false)
		{
			if(_lockedInDisposed)
				return;
			
			StopAllAnimationAndMovement();

			enemy.Lock();
			LockInAttack();
			Idle();

			ForceFacing(enemy);

			Vector3 position = enemy.weaponPos.position;

			animator.Play("Attk");
			G.UI.PlaySound(attackSound);

			GameObject dart = NGUITools.AddChild(this.gameObject, dartPrefab);
			dart.transform.position = this.transform.position;

			dart.transform.DOMove(position, 0.3f).OnComplete(() =>{

				enemy.OnUnconcious("Unconcious");
				Destroy(dart);

				UnLockInAttack ();
				StartRandomMove();
			});
		}



		/// <summary>
		/// Rejected while any attack or disposal is underway. enemy.Lock runs before the tween, so
		/// the enemy stays locked for the whole move.
		/// </summary>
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

			Vector3 position = enemy.attackedPos.position;

			transform.DOMove(position, 0.3f).OnComplete(() =>{

				animator.StopPlayback();

                G.UI.PlaySound(disposeSound);

                animator.Play("Dispose");

                enemy.OnDead("DeadV11");

				StartCoroutine(WaitAndRun(0.7f, () =>{

					UnLockInDisposed ();
					StartRandomMove();

					if (onDisposeComplete != null)
						onDisposeComplete ();
				}));
				
			});
		}
	}
}
