/*
 * Attack tosses a meat object, parented to the player, onto the enemy's position and knocks the
 * enemy unconscious on arrival. Dispose runs on the spot without any tween. It picks one of three
 * death states with a random roll and releases the disposal lock after one second.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player17Character: PlayerCharacter 
	{
		public GameObject meatPrefab;

		public AudioClip disposedSoundDove;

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

			Vector3 position = enemy.transform.position;

			animator.Play("Attk");

			GameObject meat = NGUITools.AddChild(this.gameObject, meatPrefab);
			meat.transform.position = this.transform.position;

			meat.transform.DOMove(position, 0.3f).OnComplete(() =>{

				G.UI.PlaySound(attackSound);
				Destroy(meat);


                // Draws the enemy's weapon object one sorting step above its body sprite before
                // the unconscious state is applied.
                enemy.weaponObject.sortingOrder = enemy.sprite.sortingOrder + 1;

                enemy.OnUnconcious("UnconciousV5");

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

			animator.StopPlayback();
			animator.Play("Dispose");

			// Layers the enemy's hook object just above its weapon object, which Attack already
			// placed above the body.
			enemy.hookObject.sortingOrder = enemy.weaponObject.sortingOrder + 1;

			// Random.value lies in [0, 1]. A roll of 0.15 gives DeadV12b with the dove sound
			// (about 20%), 0.45 gives DeadV12c (about 40%), and 0.8 gives Dead12 (the rest).
			float roll = UnityEngine.Random.value;

			if(roll <= 0.2f)
			{
				G.UI.PlaySound(disposedSoundDove);

				enemy.OnDead("DeadV12b");
				
			}
			else if(roll >0.2f && roll <= 0.6f)
			{
				G.UI.PlaySound(disposeSound);

				enemy.OnDead("DeadV12c");
			}
			else
			{
				G.UI.PlaySound(disposeSound);

				enemy.OnDead("Dead12");
			}

			StartCoroutine(WaitAndRun(1f, () =>{
				
				UnLockInDisposed ();
				StartRandomMove();
				
				if (onDisposeComplete != null)
					onDisposeComplete ();
			}));
				
		}
	}
}
