/*
 * Holds a hero's two locks and its default attack and dispose. Each checks both locks, stops the
 * hero, locks the enemy and itself, plays an animation and tweens the hero to the enemy's
 * attackedPos. On completion the tween plays the sound, knocks out or kills the enemy, clears the
 * lock, restarts random movement if enabled and runs the optional callback.
 */
using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	/// <summary>
	/// Base of each level's hero: the attack and dispose locks, and the default attack (walk to the
	/// enemy and knock it out) and dispose (walk to it and finish it) for heroes that keep them.
	/// </summary>
	public class PlayerCharacter : Character
	{
		public float attackSpeed = 0.5f;
		public float disposeSpeed = 0.5f;
		public AudioClip attackSound;
		public AudioClip disposeSound;
		public bool isRandomMoveAfterAttack = true;

		/// <summary>
		/// Only the tween's OnComplete clears these; while either is set, Attack and Dispose return
		/// at once, so a second order during a move is dropped.
		/// </summary>
		protected bool _lockedInAttack;
		protected bool _lockedInDisposed;

		public bool IsLockedInDisposed
		{
			get { return _lockedInDisposed; }
		}

		protected void LockInAttack() { _lockedInAttack = true; }
		protected void UnLockInAttack() { _lockedInAttack = false; }
		protected void LockInDisposed() { _lockedInDisposed = true; }
		protected void UnLockInDisposed() { _lockedInDisposed = false; }

		public virtual void Attack(EnemyCharacter enemy, bool ignoreDelay = false)
		{
			AttackLvl1NLvl2(enemy, ignoreDelay);
		}

		public virtual void AttackLvl1NLvl2(EnemyCharacter enemy, bool ignoreDelay = false, System.Action onCompleteAttack = null)
		{
			if (_lockedInAttack || _lockedInDisposed)
				return;

			StopAllAnimationAndMovement();
			enemy.Lock();
			LockInAttack();
			Idle();
			Debug.Log(gameObject.name + " Attack " + enemy.gameObject.name);
			ForceFacing(enemy);

			animator.Play("Attk");

			// With the default attackSpeed, the hero reaches the point at the enemy's local (−80,
			// 0) after 0.5 seconds, and only then does the enemy fall unconscious.
			transform.DOMove(enemy.attackedPos.position, attackSpeed).OnComplete(() =>
			{
				G.UI.PlaySound(attackSound);
				enemy.OnUnconcious("Unconcious");

				UnLockInAttack();

				if (isRandomMoveAfterAttack)
					StartRandomMove();

				if (onCompleteAttack != null)
					onCompleteAttack();
			});
		}

		public virtual void Dispose(EnemyCharacter enemy, System.Action onDisposeComplete = null)
		{
			if (_lockedInAttack || _lockedInDisposed)
				return;

			StopAllAnimationAndMovement();
			enemy.Lock();
			LockInDisposed();
			Idle();
			Debug.Log(gameObject.name + " Dispose " + enemy.gameObject.name);
			Facing(!enemy.facingLeft);

			animator.Play("Dispose");

			transform.DOMove(enemy.attackedPos.position, disposeSpeed).OnComplete(() =>
			{
				animator.StopPlayback();
				G.UI.PlaySound(disposeSound);
				enemy.OnDead3();

				UnLockInDisposed();

				if (isRandomMoveAfterAttack)
					StartRandomMove();

				if (onDisposeComplete != null)
					onDisposeComplete();
			});
		}
	}
}
