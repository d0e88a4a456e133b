/*
 * Binds a SmoothMoves bone animation to a PlayMaker FSM. Awake indexes the FSM's bool variables by
 * name. MainAnimationState is mirrored into one-hot state bools, writing only those the FSM
 * defines. Other flags like moving or injured read and write FSM bools directly. SmoothMoves user
 * triggers are re-raised through OnAnimationUserTrigger, which Attackable and Attacker subscribe
 * to. Registration follows enable and disable, and SetBoneAnimation moves it to a new animation.
 * The Initiate methods and SendFSMEvent send named FSM events, so fsm must be assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;
using HutongGames.PlayMaker;

//this class is probably going to have to be expanded often
public class CharacterAnimationController : AnimationController
{
	public PlayMakerFSM fsm = null;
	
	private const string IS_DEFAULT_VARIABLE_NAME = "isDefaultState";
	private const string IS_DEAD_VARIABLE_NAME = "isDeadState";
	private const string IS_SITTING_VARIABLE_NAME = "isSittingState";
	private const string IS_SLEEPING_VARIABLE_NAME = "isSleepingState";
	private const string IS_LIFTING_VARIABLE_NAME = "isLiftingState";
	private const string IS_GRASPING_VARIABLE_NAME = "isGraspingState";
	private const string IS_SWIMMING_VARIABLE_NAME = "isSwimmingState";
	
	private const string IS_MOVING_VARIABLE_NAME = "isMoving";
	private const string IS_DRAGGING_VARIABLE_NAME = "isDragging";
	private const string IS_INJURED_VARIABLE_NAME = "isInjured";
	private const string IS_EATING_VARIABLE_NAME = "isEating";
	private const string IS_TORCH_VARIABLE_NAME = "isTorch";
	private const string IS_RUMMAGING_VARIABLE_NAME = "isRummaging";
	private const string IS_CLIMBING_VARIABLE_NAME = "isClimbing";
	private const string IS_TIED_VARIABLE_NAME = "isTied";
	private const string IS_FORCE_ANIM_NO_BLENDING = "isForceAnimNoBlending";
	
	/// <summary>
	/// Built in Awake only when fsm is set; state and flag accessors rely on it.
	/// </summary>
	private Dictionary<string,FsmBool> fsmBooleans = null;
	
	private bool isAwake = false;
	public bool IsAwake
	{
		get { return isAwake; }
	}
	
	public enum MainAnimationStates
	{
		Default,
		Sitting,
		Sleeping,
		Dead,
		Lifting,
		Swimming,
		Grasping
	}
	
	private MainAnimationStates _mainAnimationState;
	
	public MainAnimationStates MainAnimationState
	{
		get
		{
			return _mainAnimationState;
		}
		set
		{
			// Outside play mode the assignment is dropped entirely; in play mode the FSM bools are
			// rewritten at once.
			if (Application.isPlaying)
			{
				_mainAnimationState = value;
				ResetupMainAnimationStates();
			}
		}
	}
	
	/// <summary>
	/// Multipliers from movement speed to walk clip speed, used by SetCurrentMovementSpeed.
	/// </summary>
	private float walkingAnimationSpeed = 0.25f;
	private float hurtWalkingAnimatonSpeed = 0.3f;
	public bool syncWalkAnimationSpeeds = true;

	private void Awake()
	{
		if (fsm != null)
		{
			fsmBooleans = new Dictionary<string, FsmBool>();
			
			foreach (FsmBool fsmBoolean in fsm.FsmVariables.BoolVariables)
			{
				fsmBooleans.Add(fsmBoolean.Name, fsmBoolean);
			}
				
			// Assigning through the property pushes the initial Default state into the FSM bools.
			MainAnimationState = MainAnimationStates.Default;
		}

		// Set even without an fsm, so it marks only that Awake has run.
		isAwake = true;
	}
	private void OnEnable()
	{
		if (BoneAnimation != null)
		{
			BoneAnimation.RegisterUserTriggerDelegate(BoneAnimationUserTrigger);
		}
	}
	private void OnDisable()
	{
		if (BoneAnimation!= null)
		{
			BoneAnimation.UnregisterUserTriggerDelegate(BoneAnimationUserTrigger);
		}
	}

	/// <summary>
	/// Sets the bone animation.
	/// </summary>
	public void SetBoneAnimation(BoneAnimation boneAnimation)
	{
		// Trigger registration happened in OnEnable against the previous animation, so while
		// enabled the delegate moves to the new one.
		bool isRegistered = enabled && gameObject.activeInHierarchy;
		if (isRegistered)
		{
			OnDisable();
		}
		this.boneAnimation = boneAnimation;
		if (isRegistered)
		{
			OnEnable();
		}
	}
	
	/// <summary>
	/// if we're using a character controller, we always want
	/// to know when the animation's over
	/// </summary>
	public System.Action<UserTriggerEvent> OnAnimationUserTrigger;
	public void BoneAnimationUserTrigger(UserTriggerEvent triggerEvent)
	{
		// Fans each SmoothMoves trigger out to all subscribers; with none it is dropped.
		if (OnAnimationUserTrigger != null)
		{
			OnAnimationUserTrigger(triggerEvent);
		}
	}

	private void ResetupMainAnimationStates()
	{
		// Each present state bool is true only for the current state; e.g. Dead sets isDeadState
		// true and the other six false. Missing variables are skipped.
		if (fsmBooleans.ContainsKey(IS_DEAD_VARIABLE_NAME))
		{
			fsmBooleans[IS_DEAD_VARIABLE_NAME].Value = (MainAnimationState == MainAnimationStates.Dead);
		}
		if (fsmBooleans.ContainsKey(IS_SITTING_VARIABLE_NAME))
		{
			fsmBooleans[IS_SITTING_VARIABLE_NAME].Value = (MainAnimationState == MainAnimationStates.Sitting);
		}
		if (fsmBooleans.ContainsKey(IS_SLEEPING_VARIABLE_NAME))
		{
			fsmBooleans[IS_SLEEPING_VARIABLE_NAME].Value = (MainAnimationState == MainAnimationStates.Sleeping);
		}
		if (fsmBooleans.ContainsKey(IS_DEFAULT_VARIABLE_NAME))
		{
			fsmBooleans[IS_DEFAULT_VARIABLE_NAME].Value = (MainAnimationState == MainAnimationStates.Default);
		}
		if (fsmBooleans.ContainsKey(IS_LIFTING_VARIABLE_NAME))
		{
			fsmBooleans[IS_LIFTING_VARIABLE_NAME].Value = (MainAnimationState == MainAnimationStates.Lifting);
		}
		if (fsmBooleans.ContainsKey(IS_GRASPING_VARIABLE_NAME))
		{
			fsmBooleans[IS_GRASPING_VARIABLE_NAME].Value = (MainAnimationState == MainAnimationStates.Grasping);
		}
		if (fsmBooleans.ContainsKey(IS_SWIMMING_VARIABLE_NAME))
		{
			fsmBooleans[IS_SWIMMING_VARIABLE_NAME].Value = (MainAnimationState == MainAnimationStates.Swimming);
		}
	}

	public bool IsDefaultState
	{
		get { return MainAnimationState == MainAnimationStates.Default; }
	}
	public bool IsSittingState
	{
		get { return MainAnimationState == MainAnimationStates.Sitting; }
	}
	public bool IsSleepingState
	{
		get { return MainAnimationState == MainAnimationStates.Sleeping; }
	}
	public bool IsDeadState
	{
		get { return MainAnimationState == MainAnimationStates.Dead; }
	}
	public bool IsLiftingState
	{
		get { return MainAnimationState == MainAnimationStates.Lifting; }
	}
	public bool IsGraspingState
	{
		get { return MainAnimationState == MainAnimationStates.Grasping; }
	}
	public bool IsSwimmingState
	{
		get { return MainAnimationState == MainAnimationStates.Swimming; }
	}
	public bool IsMoving
	{
		// These flags need their variable in the FSM; a missing name makes the dictionary indexer
		// throw KeyNotFoundException.
		get { return fsmBooleans [IS_MOVING_VARIABLE_NAME].Value;}
		set 
		{ 
			fsmBooleans [IS_MOVING_VARIABLE_NAME].Value = value;
		}
	}
	public bool IsClimbing
	{
		get { return fsmBooleans [IS_CLIMBING_VARIABLE_NAME].Value;}
		set { fsmBooleans [IS_CLIMBING_VARIABLE_NAME].Value = value;}
	}
	public bool IsRummaging
	{
		get { return fsmBooleans [IS_RUMMAGING_VARIABLE_NAME].Value;}
		set { fsmBooleans [IS_RUMMAGING_VARIABLE_NAME].Value = value;}
	}
	public bool IsTorch
	{
		get { return fsmBooleans [IS_TORCH_VARIABLE_NAME].Value;}
		set { fsmBooleans [IS_TORCH_VARIABLE_NAME].Value = value;}
	}
	public bool IsTied
	{
		get { return fsmBooleans [IS_TIED_VARIABLE_NAME].Value;}
		set { fsmBooleans [IS_TIED_VARIABLE_NAME].Value = value;}
	}
	public bool IsInjured
	{
		get { return fsmBooleans [IS_INJURED_VARIABLE_NAME].Value;}
		set { fsmBooleans [IS_INJURED_VARIABLE_NAME].Value = value;}
	}
	public bool IsEating
	{
		get { return fsmBooleans [IS_EATING_VARIABLE_NAME].Value;}
		set { fsmBooleans [IS_EATING_VARIABLE_NAME].Value = value;}
	}
	public bool IsDragging
	{
		get { return fsmBooleans [IS_DRAGGING_VARIABLE_NAME].Value;}
		set { fsmBooleans [IS_DRAGGING_VARIABLE_NAME].Value = value;}
	}

	public bool IsForceAnimNoBlending
	{
		get { return fsmBooleans [IS_FORCE_ANIM_NO_BLENDING].Value;}
		set { fsmBooleans [IS_FORCE_ANIM_NO_BLENDING].Value = value;}
	}

	
	//for the shortcut fsm only set up to take 
	//one character
	public void InitiateMelee()
	{
		fsm.SendEvent ("Melee");
	}
	public void InitiateThrow()
	{
		fsm.SendEvent("Throw");
	}
	public void InitiatePick()
	{
		fsm.SendEvent("Pick");
	}
	public void InitiatePickup()
	{
		fsm.SendEvent("Pickup");
	}
	public void InitiateDefendSuccess()
	{
		fsm.SendEvent ("DefendSuccess");
	}
	public void InitiateDefendFailure()
	{
		fsm.SendEvent ("DefendFailure");
	}
	public void SetCurrentMovementSpeed(float speed)
	{
		if (syncWalkAnimationSpeeds)
		{
			// Scales both walk clips from one speed; e.g. speed 2 gives walk 0.5 and walkHurt 0.6.
			// Clips that don't exist are skipped by SetAnimationSpeed.
			SetAnimationSpeed("walk", speed * walkingAnimationSpeed);
			SetAnimationSpeed("walkHurt", speed * hurtWalkingAnimatonSpeed);
		}
	}

	public void AnimateFace()
	{
		// Forwards an empty clip suffix with talking on.
		AnimateFace(string.Empty);
	}
	public void AnimateFace(string _anim, bool _definitelyDoTalk = true)
	{
		// "stop" stops the talk clip and plays talkStop if present. Any other name plays that face
		// clip unless sleeping, then the talk clip when _definitelyDoTalk is true.
		if (_anim != "stop")
		{
			//just in case we ever have one of these immovable characters with faces (ie crabs)
			string animToPlay = boneAnimation.name + "_" + _anim;
			// Clip existence is checked through the Animation component so a missing clip is
			// skipped, not played.
			if ((boneAnimation.GetComponent<Animation>()[animToPlay] != null) && !IsSleepingState)
			{
				boneAnimation.Play (animToPlay);
			}			
			
			if (boneAnimation.GetComponent<Animation>()[boneAnimation.name + "_talk"] != null && _definitelyDoTalk)
			{
				boneAnimation.Play (boneAnimation.name + "_talk");
			}
		}
		else
		{
			if (boneAnimation.GetComponent<Animation>()[boneAnimation.name + "_talk"] != null)
			{
				boneAnimation.Stop(boneAnimation.name + "_talk");
			}
			if (boneAnimation.GetComponent<Animation>()[boneAnimation.name + "_talkStop"] != null)
			{
				boneAnimation.Play(boneAnimation.name + "_talkStop");
			}
		}
		
	}
	public void SendFSMEvent(string eventStr)
	{
		fsm.SendEvent(eventStr);
	}
}
