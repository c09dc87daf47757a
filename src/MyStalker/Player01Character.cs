/*
 * Performs the player-1 disposal: the character faces the enemy and plays the dispose animation
 * while tweening to the enemy's attacked position, then kills the enemy.
 */
using UnityEngine;
using MyStalker;
using System;
using DG.Tweening;

namespace MyStalker
{
	public class Player01Character : PlayerCharacter
	{
		#region implemented abstract members of PlayerCharacter
		
		public override void Dispose( EnemyCharacter enemy, Action onDisposeComplete = null )
		{

		
			// Returns without effect while an attack or a disposal is under way, so disposals
			// never overlap.
			if( _lockedInAttack || _lockedInDisposed )
				return;

			this.StopAllAnimationAndMovement();
		
			enemy.Lock();
			LockInDisposed();
			this.Idle( 0 );
		

			
			Debug.Log ( this.gameObject.name + " Dispose " + enemy.gameObject.name );
			Facing( !enemy.facingLeft );
			Vector3 attackedPos = enemy.attackedPos.position;						

			animator.Play( "Dispose" );


		
			transform.DOMove( attackedPos, disposeSpeed )
				.OnComplete(() => {
					animator.StopPlayback(); 
					
					G.UI.PlaySound(disposeSound);

					enemy.OnDead3();

			

			
					// Releases the disposed lock 0.7 seconds after the kill, then resumes random
					// movement and runs the callback.
					StartCoroutine( WaitAndRun(0.7f, () => { UnLockInDisposed(); if( this.isRandomMoveAfterAttack ) StartRandomMove(); if(onDisposeComplete != null) onDisposeComplete(); } ));	

				});
			}
		#endregion
	}
}
