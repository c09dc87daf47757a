/*
 * Attack fires an arrow, parented to the player, at the enemy's position in 0.2 seconds. The
 * attack sound plays at launch, and on arrival the burn sound plays and UnconciousV4 is applied.
 * Dispose moves the player onto the attacked position in 0.3 seconds, kills the enemy with DeadV9
 * and unlocks 0.7 seconds later.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player18Character: PlayerCharacter 
	{
		public GameObject arrowPrefab;
		public AudioClip burnSound;

		public override void Attack (EnemyCharacter enemy, bool ignoreDelay = false)
		{
			// Only the disposal lock is checked, so a call made while already attacking still
			// proceeds and takes the attack lock again.
			if(_lockedInDisposed)
				return;

			StopAllAnimationAndMovement();

			enemy.Lock();
			LockInAttack();
			Idle();

			Debug.Log(name + " Attack " + enemy.gameObject.name);

			ForceFacing(enemy);

			Vector3 position = enemy.transform.position;

			animator.Play("Attk");
			G.UI.PlaySound(attackSound);

			GameObject arrow = NGUITools.AddChild(this.gameObject, arrowPrefab);
			arrow.transform.position = this.transform.position;

			arrow.transform.DOMove(position, 0.2f).OnComplete(() =>{

				G.UI.PlaySound(burnSound);
				Destroy(arrow);

				enemy.OnUnconcious("UnconciousV4");

				UnLockInAttack ();

				StartRandomMove();
			});
		}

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

                enemy.OnDead("DeadV9");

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
