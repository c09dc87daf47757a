/*
 * Adds cutscene variants of attack and dispose beside the gameplay overrides. The gameplay Attack
 * throws one of four prefabs chosen at random from the hand to the enemy's weapon position.
 * Dispose moves the player to the weapon position, then lunges onto the enemy's own position in
 * 0.1 seconds, kills it with DeadV4 and unlocks 0.8 seconds later. The cutscene methods neither
 * check nor take locks and never restart random movement, leaving sequencing to their callbacks.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	public class Player15Character: PlayerCharacter 
	{
		public GameObject pf_obj_knife;
		public GameObject pf_obj_bottle;
		public GameObject pf_obj_ashtray;
		public GameObject pf_obj_bycicle;

		public Transform handPos;

		/// <summary>
		/// Cutscene attack that takes no lock and checks none. The knife is parented to the player,
		/// not the gameplay root, and starts at the player's own position. The caller learns of the
		/// hit only through onAttackComplete.
		/// </summary>
		public void Attack4Cutscene (EnemyCharacter enemy, System.Action onAttackComplete)
		{
			ForceFacing(enemy);

			Vector3 position = enemy.weaponPos.position;

			animator.Play("Attk", 0, 0);
			GameObject knife = NGUITools.AddChild(this.gameObject, pf_obj_knife);
			knife.transform.position = this.transform.position;

			knife.transform.DOMove(position, attackSpeed).OnComplete(() =>{

				G.UI.PlaySound(attackSound);
				Destroy(knife);

				enemy.OnUnconcious("UnconciousV3");

				if (onAttackComplete != null)
					onAttackComplete ();
			});
		}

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

			// Range(1, 5) yields 1 to 4, one case per prefab, so weapon is never left null.
			int rand = UnityEngine.Random.Range(1, 5);
			GameObject weapon = null;

			switch(rand)
			{	
			case 1:

				weapon = pf_obj_knife;

				break;

			case 2:
				
				weapon = pf_obj_bottle;
				
				break;

			case 3:
				
				weapon = pf_obj_ashtray;
				
				break;

			case 4:
				
				weapon = pf_obj_bycicle;
				
				break;
			}

			GameObject weaponObject = NGUITools.AddChild(G.GC.gameplayRoot, weapon);
			weaponObject.transform.position = handPos.position;
			FacingWeapon(enemy, weaponObject);

			weaponObject.transform.DOMove(position, attackSpeed).OnComplete(() =>{

				G.UI.PlaySound(attackSound);
				Destroy(weaponObject);

				enemy.OnUnconcious("Unconcious");

				UnLockInAttack ();

				StartRandomMove();
			});
		}

		/// <summary>
		/// Two-stage cutscene move: 2.2 seconds to the enemy's weapon position under
		/// Dispose_cutscene, then 0.2 seconds onto the enemy's captured position. The callback
		/// fires 0.8 seconds after death, with no unlock because nothing was locked.
		/// </summary>
		public void Dispose4Cutscene (EnemyCharacter enemy, System.Action onDisposeComplete = null)
		{
			Debug.Log(name + " Dispose " + enemy.gameObject.name);

			Facing(!enemy.facingLeft);

			Vector3 position = enemy.weaponPos.position;
			Vector3 disposePos =  enemy.transform.position;

			animator.Play("Dispose_cutscene");
			
			transform.DOMove(position, 2.2f).OnComplete(() =>{

				animator.Play("DisposeV2");

                transform.DOMove(disposePos, 0.2f).OnComplete(() =>{

                    enemy.OnDead("DeadV7");

                    G.UI.PlaySound(disposeSound);

				    StartCoroutine(WaitAndRun(0.8f, () =>{

					if (onDisposeComplete != null)
						onDisposeComplete ();
				    }));

                });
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

			Vector3 position = enemy.weaponPos.position;
            // Captured before any tween starts, so the lunge targets where the enemy stood when
            // Dispose was called, even if it moves during the first tween.
            Vector3 disposePos =  enemy.transform.position;

			animator.Play("Dispose");
			
			transform.DOMove(position, disposeSpeed).OnComplete(() =>{

                animator.Play("DisposeV2");

                transform.DOMove(disposePos, 0.1f).OnComplete(() =>{



				    animator.StopPlayback();

                    enemy.OnDead("DeadV4");

				    G.UI.PlaySound(disposeSound);


				    StartCoroutine(WaitAndRun(0.8f, () =>{

					    UnLockInDisposed ();
                        StartRandomMove();

					    if (onDisposeComplete != null)
						    onDisposeComplete ();
				    }));
                });	
			});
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
