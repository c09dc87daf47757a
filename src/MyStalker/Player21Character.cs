/*
 * Attack launches an arrow, parented to the player, at the enemy's position, destroys it on
 * arrival and knocks the enemy unconscious. Dispose tweens the player to the attacked position in
 * 0.3 seconds and picks the death state from the enemy's facing, then unlocks after 0.7 seconds.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player21Character: PlayerCharacter 
	{
		public GameObject arrowPrefab;

		public override void Attack (EnemyCharacter enemy, bool ignoreDelay = false)
		{
			// Only the disposal lock blocks a new attack; an attack already in flight does not.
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

			arrow.transform.DOMove(position, 0.3f).OnComplete(() =>{

				Destroy(arrow);

				enemy.OnUnconcious("Unconcious");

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

				// The death state is read from the enemy's facing flag at arrival time: facing
				// left gives DeadV14, otherwise DeadV14R.
				if(enemy.facingLeft)
				{
					enemy.OnDead("DeadV14");
				}
				else
				{
					enemy.OnDead("DeadV14R");
				}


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
