/*
 * Makes a character wander. While it is moving and not globally paused, it counts down a random
 * wait, then picks one of eight directions whose target lies on the floor, tweens there linearly
 * and returns the character to idle. StartMoving and StopMoving switch one instance, while the
 * static pause flag holds every instance at once.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using System;

namespace MyStalker{
[RequireComponent(typeof(Character))]
public class RandomMove : MonoBehaviour {

	private const float STARTING_WAIT_TIMER_MIN = 0;
	private const float STARTING_WAIT_TIMER_MAX = 2.5f;
	public const float AVERAGE_WAIT_TIME = 5f;
	public const float AMPLITUDE_WAIT_TIME = 2.5f;
	/// <summary>
	/// Static, so PauseAllRandomMove and ResumeAllRandomMove affect every instance.
	/// </summary>
	private static bool _globalPause;
	
	public float _initialWaitTime = 1f;
	public float stepTime = 1.5f;
	
	private Character character;
	private float _waitTimer;
	private bool _isMoving;
	
	
	// Use this for initialization
	void Awake () {
		character = this.GetComponent<Character>();
	
	}
	
	void Start () {
		// The first wait is 0 to 2.5 seconds; StartMoving sets a fresh 2.5 to 7.5 second wait.
		_waitTimer = UnityEngine.Random.Range(STARTING_WAIT_TIMER_MIN, STARTING_WAIT_TIMER_MAX);
		
	}
	// Update is called once per frame
	void Update () {
		
		if(!_isMoving || _globalPause)
			return;
		
		_waitTimer -= Time.deltaTime;
		
		
		
		if(_waitTimer <= 0f){
			// Reset first, so a failed search below still waits a full interval before trying
			// again.
			SetWaitTimer();
			
				// Integer Range excludes the maximum, giving indexes 0 to 7.
				int randDirectionIndex = UnityEngine.Random.Range(0,8);
	
				Vector2 randDirection =  GameMaster.DIRECTIONS[randDirectionIndex];
				
				// The target is in the parent's local space, one MOVE_CHECK_RANGE step away;
				// TransformPoint converts it to world space for the floor test and the tween.
				Vector2 targetPos = this.transform.localPosition + (Vector3)randDirection * GameMaster.MOVE_CHECK_RANGE;
			
				// Picks new directions until the target lands on the floor; after 64 misses the
				// character stays put until the next wait ends, as no direction may fit.
				int tries = 0;
				while(!GameController.Instance.floor.IsInside(this.transform.parent.TransformPoint(targetPos)))
				{
					if(++tries > 64)
						return;
					randDirectionIndex = UnityEngine.Random.Range(0,8);
					randDirection =  GameMaster.DIRECTIONS[randDirectionIndex];
					
					targetPos = this.transform.localPosition + (Vector3)randDirection * GameMaster.MOVE_CHECK_RANGE;
			
				}
					
				
				character.Walk();
			
				this.transform.DOMove(this.transform.parent.TransformPoint(targetPos), stepTime).SetEase(Ease.Linear).OnComplete(() => 
				{ 
					
					//EnemyCharacter
					if(character.GetType() == typeof(EnemyCharacter) || character.GetType().IsSubclassOf(typeof(EnemyCharacter)))
						character.Idle(0);
					else
						character.Idle(-1);
					
					
				}); 
				// A negative x means moving left, which calls Facing(true).
				if(randDirection.x <0)
					character.Facing(true);
				else
					character.Facing(false);
		}
	}
	
	public static void PauseAllRandomMove()
	{
		_globalPause = true;	
	}
	public static void ResumeAllRandomMove()
	{
		_globalPause = false;	
	}
	
	private void SetWaitTimer()
	{
		 // 5 ± 2.5 gives a wait between 2.5 and 7.5 seconds.
		 _waitTimer = UnityEngine.Random.Range(AVERAGE_WAIT_TIME - AMPLITUDE_WAIT_TIME, AVERAGE_WAIT_TIME + AMPLITUDE_WAIT_TIME);
	}

	
	public void StartMoving(){
		
		this.enabled = true;
		
		SetWaitTimer();
		
		_isMoving = true;
	}
	
	public void StopMoving(){
		
		_isMoving = false;
		
		// Pauses tweens on this transform and disables the component so Update stops running.
		this.transform.DOPause();
		this.enabled = false;
	}
}
}
