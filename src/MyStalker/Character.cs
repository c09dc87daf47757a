/*
 * Wraps one on-screen character. Animator states are played by name, and facing is set by rotating
 * the transform 180 degrees about Y. Walks are DOTween moves with an optional completion callback,
 * and wandering is handed to a RandomMove component on the same GameObject. A flag guarded by a
 * private lock object lets callers mark the character as busy in an animation.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace MyStalker
{
	public class Character : MonoBehaviour
	{
		public System.Collections.IEnumerator randomMoveCoroutine;
		public SpriteRenderer sprite;
		public CharacterData characterData;
		[HideInInspector] public Animator animator;
		public bool facingLeft;
		
		public bool IsLockedInAnimation
		{
			get {
				lock(thisLock) {
					return _locked;
				}
			}
		}

		public bool IsUnconcious
		{
			get {
				return _unconcious;
			}
		}

		protected bool _locked;
		protected bool _unconcious;
		protected bool _moving;
		
		public bool randomMoveFromStart = true;
		
		/// <summary>
		/// Guards _locked for Lock, UnLock and IsLockedInAnimation.
		/// </summary>
		Object thisLock = new Object();
		
		void Awake()
		{
			animator = GetComponent<Animator>();
		}
		
		// Use this for initialization
		public virtual void Start ()
		{
			if (randomMoveFromStart)
			{
				// Requires a RandomMove component, because StartRandomMove does not check for
				// null.
				StartRandomMove();
			}
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}

		public virtual void Idle(int idleIndex = -1)
		{
			if (idleIndex == 0)
			{
				animator.Play("Idle");
			}else{
				// Any index other than 0 gives a 1-in-4 chance of Idle2, since Random.Range(0, 4)
				// returns 0 to 3.
				int roll = UnityEngine.Random.Range (0, 4);

				if (roll == 0)
				{
					animator.Play("Idle2");
					
					if (gameObject.name.Contains("MC_06"))
					{
						Facing(true);
					}
				}else{
					animator.Play("Idle");
				}
			}
		}
		
		public virtual void Idle2()
		{
			animator.Play("Idle2");

			if (gameObject.name.Contains("MC_06"))
			{
				Facing(true);
			}
		}

		public virtual void Walk()
		{
			// At DisplayLevel 9, objects whose name contains "MC" use the Walk_lv9 state.
			if (G.Profile.DisplayLevel == 9)
			{
				if (gameObject.name.Contains("MC"))
				{
					animator.Play("Walk_lv9");
				}else{
					animator.Play("Walk");
				}
			}else{
				animator.Play("Walk");
			}
		}
		
		public virtual void StartRandomMove()
		{	
			GetComponent<RandomMove>().StartMoving();
		}
		
		public void StopRandomMove()
		{
			RandomMove rm = GetComponent<RandomMove>();
			
			if (rm != null)
			{
				rm.StopMoving();
			}
		}

		public void RemoveRandomMoveComponent()
		{
			RandomMove rm = GetComponent<RandomMove>();
			
			if (rm != null)
			{
				Destroy(rm);
			}
		}

		public void ForceSortLayer(int sortOrder)
		{
			// The sprite's object must have an UpdateSortLayer component; it is disabled before
			// the order is set.
			sprite.GetComponent<UpdateSortLayer>().enabled = false;
			sprite.sortingOrder = sortOrder;
		}
		
		public void StopAllAnimationAndMovement()
		{
			StopRandomMove();
			// DOPause pauses the tweens on this transform without killing them, so a walk can be
			// resumed.
			transform.DOPause();
		}
		
		public void Facing(bool isLeft)
		{
			facingLeft = isLeft;

			if (isLeft)
			{
				// Zero rotation faces left; 180 degrees about Y mirrors the character to face
				// right.
				transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
			}
			else
			{
				transform.rotation = Quaternion.Euler(new Vector3(0,180,0));
			}
		}
		
		public void Lock()
		{
			lock(thisLock) {
				_locked = true;
			}
		}
		
		public void UnLock()
		{
			lock(thisLock) {
				_locked = false;
			}   
		}
		
		public void ForceFacing(Character character)
		{
			// Turns this character toward the other and then the other to the opposite side, so
			// they face each other; at equal x, this one faces right.
			if (character.transform.position.x < transform.position.x)
			{
				Facing(true);
			}
			else
			{
				Facing(false);
			}
			
			character.Facing(!facingLeft);
		}
		
		public void DestroyCollider()
		{
			BoxCollider2D _collider = GetComponent<BoxCollider2D>();
			
			if (_collider != null)
			{
				Destroy(_collider);
			}
		}

		public void ScheduleAutoDestroy(float time = 5.0f)
		{
			// Invoked by method name, so renaming AutoDestroy breaks this without a compile error.
			Invoke("AutoDestroy", time);
		}

		public void AutoDestroy()
		{
			Destroy(gameObject);
		}

		public void WalkToX(Transform toPos, float duration, System.Action onComplete = null)
		{
			if (G.Profile.DisplayLevel == 9)
			{
				if (gameObject.name.Contains("MC"))
				{
					animator.Play("Walk_lv9");
				}else{
					animator.Play("Walk");
				}
			}else{
				animator.Play("Walk");
			}

			if (transform.position.x > toPos.position.x)
			{
				Facing(true);
			}
			else
			{
				Facing (false);
			}
			
			// Only X is tweened, at constant speed; the walk animation keeps playing after the
			// tween ends unless onComplete changes it.
			this.transform.DOMoveX(toPos.position.x, duration).SetEase(Ease.Linear).OnComplete(() => 
			          {
				if (onComplete != null)
					onComplete();
			});
		}

		public void WalkTo(Transform toPos, float duration, System.Action onComplete = null)
		{
			if (G.Profile.DisplayLevel == 9)
			{
				if (gameObject.name.Contains("MC"))
				{
					animator.Play("Walk_lv9");
				}else{
					animator.Play("Walk");
				}
			}else{
				animator.Play("Walk");
			}

			if (transform.position.x > toPos.position.x)
			{
				Facing(true);
			}
			else
			{
				Facing (false);
			}

			this.transform.DOMove(toPos.position, duration).SetEase(Ease.Linear).OnComplete(() => 
			          {
				if (onComplete != null)
					onComplete();
			});
		}

		public void DoWaitAndRun(float time, System.Action function)
		{
			// The coroutine runs on this MonoBehaviour, so destroying or deactivating the object
			// before the delay ends means the function never runs.
			StartCoroutine(WaitAndRun(time, function));
		}

		protected IEnumerator WaitAndRun(float time, System.Action function)
		{
			yield return new WaitForSeconds (time);

			if (function != null)
				function();
		}

	}
}
