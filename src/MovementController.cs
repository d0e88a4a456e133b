/*
 * Base movement component: each frame it turns player input, impact forces or NavMeshAgent
 * steering into a desired velocity. It moves the object through whichever mover is present and
 * flips the character to face its direction of travel. Update runs MovementUpdate, records
 * ActualVelocity as the position change this frame, then runs AnimationUpdate (orientation and the
 * animation hook). Assignments to MovementPhase call the overridable MovementPhaseChange. Impact
 * forces temporarily block input on the axes they push along, and those axes are released once the
 * force decays.
 */
using UnityEngine;

public abstract class MovementController : MonoBehaviour 
{

	#region Attributes
	public enum MovementPhases
	{
		Default, //Usually sitting or wandering around randomly
		GoToPosition, //Go to a desired position and stop
		GoToTarget, //Go to the target and stop
		GoToTargetContinuous, //Keep going to the target until MovementPhase is changed
		FollowTargetAndStop, //Follow Target then stop at a certain distance
		ReturnToWaitPosition, //Going back to our desired spot
		Unset
	}

	protected CharacterController controller;
	protected NavMeshAgent navMeshAgent;
	protected Transform tr;
	protected Rigidbody rigid;

	/// <summary>
	/// Written directly only by IsMovementEnabled. All other writes go through MovementPhase so
	/// MovementPhaseChange runs.
	/// </summary>
	private MovementPhases _movementPhase;
	
	
	public float movementSpeed = 2.0f;

	public bool IsPlayer {get;protected set;}

	/// <summary>
	/// Snapshot of movementSpeed taken in Awake, used as the 100% base for
	/// SetPercentageOfMovementSpeed.
	/// </summary>
	private float storedMovementSpeed;
	
	private Vector3 additionalImpactForce = Vector3.zero;
	
	protected Vector3 desiredWaitingPos = Vector3.zero;

	protected Vector3 lastUpdatePosition; //used for calculating "actual velocity"
	protected Vector3 lastDesiredVelocity; //used for calculating "actual velocity"
	/// <summary>
	/// Overwritten in Update with this frame's position change, which is a per-frame displacement
	/// rather than a per-second speed.
	/// </summary>
	public Vector3 ActualVelocity {get;private set;}
	public Vector3 DesiredVelocity {get;private set;}

	private bool facingLeft = true;
	protected GameObject model;
	public float modelAnimHeight;
	public float waterDepth;
	public bool isLeftInputMovementEnabled = true;
	public bool isRightInputMovementEnabled = true;
	public bool isForwardInputMovementEnabled = true;
	public bool isBackwardInputMovementEnabled = true;
	/// <summary>
	/// Sum of |DesiredVelocity.x| over frames spent moving against the current facing. It is reset
	/// on flip and when the facing lock expires.
	/// </summary>
	private float distanceMovedInDirection= 0.0f;
	private float lockCharacterFacingDelay = 0.0f;
	private float pauseMovementDelay = 0.0f;
	private bool isMovementEnabled = true;
	#endregion

	#region Properties

	public GameObject Model
	{
		get {
			return model;
		}
	}
	
	public bool FacingLeft{
		get{
			return facingLeft;
		}
		set{
			if(facingLeft!= value)
			{
				facingLeft = value;
				
				InternalFlipCharacter();
			}
		}
	}
	
	public MovementPhases MovementPhase{
		get{
			return _movementPhase;
		}
		set
		{
			// The setter calls MovementPhaseChange every time, even if the value is unchanged.
			_movementPhase = value;
			MovementPhaseChange();
		}
	}

	public bool IsMovementEnabled
	{
		get{
			return isMovementEnabled;
		}
		set
		{
			if(isMovementEnabled != value)
			{
				isMovementEnabled = value;
				
				
				// Raw field write without a callback. The Default assignment below then runs
				// MovementPhaseChange under the new enabled state.
				_movementPhase = MovementPhases.Unset;
				MovementPhase = MovementPhases.Default;
			}
		}
	}
	

	/// <summary>
	/// For example, a speed of 2 needs more than 2.5 of accumulated opposite x velocity before
	/// OrientCharacter flips.
	/// </summary>
	public float GetMinDistanceToFlip()
	{
		return movementSpeed * 1.25f;
	}

	public bool IsSearching
	{
		get
		{
			// FollowTargetAndStop and ReturnToWaitPosition are not counted.
			return MovementPhase == MovementPhases.GoToPosition || MovementPhase == MovementPhases.GoToTarget || MovementPhase == MovementPhases.GoToTargetContinuous;
		}
	}

	public void SetAsPlayer()
	{
		IsPlayer = true;
	}
	
	#endregion
	
	#region Unity Functions
	public virtual void Awake()
	{
		IsPlayer = false;

		ActualVelocity = Vector3.zero;
		DesiredVelocity = Vector3.zero;

		
		tr = transform;
		rigid = GetComponent<Rigidbody>();
		controller = GetComponent<CharacterController> ();
		navMeshAgent = GetComponent<NavMeshAgent>();
		
		storedMovementSpeed = this.movementSpeed;
		
		if(navMeshAgent != null)
		{
			// The agent starts with no control over the transform. MovementPhaseChange enables
			// updatePosition when a movement phase needs it.
			navMeshAgent.updateRotation = false;
			navMeshAgent.updatePosition = false;
		}
		
		lastUpdatePosition = tr.position;
		lastDesiredVelocity = Vector3.zero;
		
	}

	public virtual void OnEnable()
	{

	}
	public virtual void OnDisable()
	{
		MovementPhase = MovementPhases.Default;
	}

	public virtual void Start()
	{
		desiredWaitingPos = transform.position;
	}
	public virtual void OnDestroy()
	{
	}
	
	public virtual void Update()
	{
		if(Time.timeScale == 0.0f)
			return;
		
		if(model != null)
		{
			// Eases the model toward height modelAnimHeight minus waterDepth at a rate of 3 times
			// deltaTime.
			model.transform.localPosition = Vector3.Lerp(model.transform.localPosition, new Vector3(0, modelAnimHeight-waterDepth,0), Time.deltaTime*3.0f);
		}
		MovementUpdate();
		
		
		
		ActualVelocity = tr.position - lastUpdatePosition;
		
		AnimationUpdate();
		
		// Refreshed last, so AnimationUpdate can still compare against the previous frame.
		lastUpdatePosition = tr.position;
	}
	
	public virtual void LateUpdate()
	{
	}
	#endregion
	
	#region Movement
	/// <summary>
	/// Scales from the stored base, not the current value. A base of 2 at 50 gives 1.
	/// </summary>
	public void SetPercentageOfMovementSpeed(float percentageOfOriginal)
	{
		this.movementSpeed = storedMovementSpeed*(percentageOfOriginal/100.0f);
		
		if(navMeshAgent != null)
		{
			navMeshAgent.speed = this.movementSpeed;
		}
	}
	
	protected void MoveVelocity(Vector3 dir)
	{
		// Callers pass horizontal velocities. y is expected to be 0.
		if(dir.y != 0)
		{
			Debug.LogWarning("Major velocity problem");
		}
		
		// Movers are tried in order: the agent while it drives the position, then the
		// CharacterController, then a non-kinematic Rigidbody, then a plain world translate.
		if(dir != Vector3.zero)
		{
			ActualVelocity = dir;

			// Velocity times deltaTime gives this frame's step. The gravity term below is a fixed
			// per-frame drop, for example -0.1962 at 0.02 s, and it does not build up.
			Vector3 offset = (dir*Time.deltaTime);

			if(navMeshAgent != null && navMeshAgent.enabled && navMeshAgent.updatePosition)
			{
				navMeshAgent.Move(offset);
			}
			else if(controller != null)
			{
				//apply gravity
				offset.y -= 9.81f*Time.deltaTime;
			
				controller.Move (offset);
			}
			else if(rigid != null && rigid.isKinematic == false)
			{
				rigid.AddForce(offset);
			}
			else
			{
				transform.Translate(offset, Space.World);
			}
		}
	}
	/// <summary>
	/// Same mover order as MoveVelocity, but it takes a ready-made offset, adds no gravity and
	/// moves a Rigidbody by MovePosition.
	/// </summary>
	protected void MoveOffset(Vector3 offset)
	{
		if(navMeshAgent != null && navMeshAgent.enabled && navMeshAgent.updatePosition)
		{
			navMeshAgent.Move(offset);
		}
		else if(controller != null)
		{
			controller.Move (offset);
		}
		else if(rigid != null && rigid.isKinematic == false)
		{
			rigid.MovePosition(this.transform.position + offset);
		}
		else
		{
			transform.Translate(offset, Space.World);
		}
	}
	#endregion
	
	#region Core Movement Stuff
	
	protected float CheckDistanceIgnoringY(Vector3 pos1, Vector3 pos2)
	{
		float dist = Vector2.Distance(new Vector2(  desiredWaitingPos.x,desiredWaitingPos.z), 
		                  new Vector2(this.transform.position.x,this.transform.position.z) );
		
		return dist;
	}
	
	protected virtual void MovementUpdate()
	{
		DesiredVelocity = Vector3.zero;

		if(!IsMovementEnabled)
		{
			lastDesiredVelocity = Vector3.zero;
		}
		
		if(MovementPhase == MovementPhases.Default && IsPlayer && IsMovementEnabled)
		{
			DesiredVelocity = GetUserInputDesiredVelocity();
		}
		else if(!IsPlayer && MovementPhase == MovementPhases.Default && IsMovementEnabled)
		{
			if(tr.hasChanged)
			{
				if(CheckDistanceIgnoringY(desiredWaitingPos, transform.position) > 0.1f)
				{
					MovementPhase = MovementPhases.ReturnToWaitPosition;
				}

			}
		}

		
		// Both delay timers count down by deltaTime and clamp at 0. When the facing lock expires,
		// the flip distance count resets.
		if(pauseMovementDelay>0.0f)
		{
			pauseMovementDelay -= Time.deltaTime;
			
			if(pauseMovementDelay < 0.0f)
			{
				pauseMovementDelay = 0.0f;
			}
		}
		
		if(lockCharacterFacingDelay > 0.0f)
		{
			lockCharacterFacingDelay -= Time.deltaTime;
			
			if(lockCharacterFacingDelay <= 0.0f)
			{
				lockCharacterFacingDelay = 0.0f;
				
				distanceMovedInDirection = 0f;
			}
		}
		
		if(additionalImpactForce.magnitude > 0.01f)
		{
			DesiredVelocity += additionalImpactForce;
			
			// Decays by 5 times deltaTime each frame. For example, a magnitude of 10 at 0.02 s
			// becomes 9. Once it drops to 0.01 or below, the axes blocked by
			// ApplyAdditionalImpactForce are re-enabled.
			additionalImpactForce = Vector3.Lerp(additionalImpactForce, Vector3.zero, Time.deltaTime*5.0f);
		}
		else
		{
			if(!isLeftInputMovementEnabled || !isRightInputMovementEnabled || !isForwardInputMovementEnabled || !isBackwardInputMovementEnabled)
			{
				isLeftInputMovementEnabled = true;
				isRightInputMovementEnabled = true;
				isForwardInputMovementEnabled = true;
				isBackwardInputMovementEnabled = true;
			}
		}

		
		//Simple scaled movement
		MoveVelocity(DesiredVelocity);

		// Added after MoveVelocity, so the agent's velocity is not applied as motion here, but
		// OrientCharacter still reads it for facing.
		if(MovementPhase != MovementPhases.Default || !IsPlayer)
		{
			//apply desired velocity as well to properly do avoidance techniques
			if(navMeshAgent != null)
			{
				DesiredVelocity += navMeshAgent.desiredVelocity;
			}
		}
	}

	protected virtual Vector3 GetUserInputDesiredVelocity()
	{
		Vector3 newDesiredVelocity = Vector3.zero;
		
		if(pauseMovementDelay <= 0.0f)
		{
			int xAxis = 0;
			int zAxis = 0;
			
			// Pressing one direction re-enables its opposite. If both are pressed, the later check
			// wins, so right beats left and down beats up.
			if(isLeftInputMovementEnabled && InputManagerGlobal.Instance.IsLeftPressed)
			{
				xAxis = -1;
				isRightInputMovementEnabled = true;
			}
			if(isRightInputMovementEnabled && InputManagerGlobal.Instance.IsRightPressed)	
			{
				xAxis = 1;
				isLeftInputMovementEnabled = true;
			}
			if(isForwardInputMovementEnabled && InputManagerGlobal.Instance.IsUpPressed)		
			{
				zAxis = 1;
				isBackwardInputMovementEnabled = true;
			}
			if(isBackwardInputMovementEnabled && InputManagerGlobal.Instance.IsDownPressed)	
			{
				zAxis = -1;
				isForwardInputMovementEnabled = true;
			}
			
			newDesiredVelocity = new Vector3(xAxis,0,zAxis);

			newDesiredVelocity += new Vector3(InControl.InputManager.ActiveDevice.Direction.X, 0, InControl.InputManager.ActiveDevice.Direction.Y);

			// Keys and stick are combined, normalized to unit length and scaled to movementSpeed,
			// so diagonals are no faster than straight moves.
			newDesiredVelocity.Normalize();
			
			newDesiredVelocity *= movementSpeed;
			
		}
		
		
		float lerpFactor = 0.2f;
		
		// Moves 20% of the way toward the target each frame. From 0 toward 2 this gives 0.4, then
		// 0.72. During a pause the target is zero, so the character eases to a stop.
		newDesiredVelocity = Vector3.Lerp(lastDesiredVelocity,newDesiredVelocity,lerpFactor);
		
		
		lastDesiredVelocity = newDesiredVelocity;

		return newDesiredVelocity;
	}

	public void SetPauseMovementDelay(float delay)
	{
		this.pauseMovementDelay = delay;
	}
	
	public void SetlockCharacterFacingDelay(float delay)
	{
		this.lockCharacterFacingDelay = delay;
	}
	
	protected virtual void AnimationUpdate()
	{
		OrientCharacter();
		
		AnimationControllerUpdate();
	}
	
	protected virtual void AnimationControllerUpdate()
	{
	}

	public virtual void Teleport(Vector3 pos)
	{

		// A player in Default is moved directly. Otherwise the phase is reset and
		// desiredWaitingPos is set to pos after the reset records the old spot, so an NPC waits at
		// the new place.
		if(MovementPhase == MovementPhases.Default && IsPlayer)
		{
			if(controller != null)
			{
				transform.position = pos;
			}
			else if(rigid != null && rigid.isKinematic == false)
			{
				rigid.MovePosition(pos);
			}
			else
			{
				transform.position = pos;
			}
		}
		else
		{
			MovementPhase = MovementPhases.Default;
			
			desiredWaitingPos = pos;
			
			if(navMeshAgent != null)
			{
				navMeshAgent.Warp(pos);
			}
			else if(controller != null)
			{
				transform.position = pos;
			}
			else if(rigid != null && rigid.isKinematic == false)
			{
				rigid.MovePosition(pos);
			}
			else
			{
				transform.position = pos;
			}
		}
		
		// Prevents the jump from showing up as velocity or walking speed next frame.
		lastUpdatePosition = tr.position;
	}

	protected virtual void MovementPhaseChange()
	{
	}
	
	public void ApplyAdditionalImpactForce(Vector3 impactForce)
	{
		additionalImpactForce += impactForce;
		
		
		//disable movement on axis when "air drifting"
		float minMovementRequired = 0.1f;
		
		// A push along +x blocks left input and a push along -x blocks right input. The same holds
		// for z. Forces of 0.1 or less block nothing.
		if(impactForce.x > minMovementRequired)
		{
			isLeftInputMovementEnabled = false;
		}
		else if(impactForce.x < -minMovementRequired)
		{
			isRightInputMovementEnabled = false;
		}
		
		if(impactForce.z > minMovementRequired)
		{
			isBackwardInputMovementEnabled = false;
		}
		else if(impactForce.z < -minMovementRequired)
		{
			isForwardInputMovementEnabled = false;
		}
	}
	#endregion
	
	#region Direction Stuff
	private void OrientCharacter()
	{
		// Counts only frames moving against the current facing. A flip also waits for
		// lockCharacterFacingDelay to reach 0.
		if(DesiredVelocity.x < 0f && !FacingLeft || DesiredVelocity.x > 0f && FacingLeft)
		{
			distanceMovedInDirection += Mathf.Abs(DesiredVelocity.x);
			
			if(distanceMovedInDirection > GetMinDistanceToFlip() && lockCharacterFacingDelay<=0.0f)
			{
				FlipCharacter();
			}
		}
	}
	
	public void LookAtPosition(Vector3 pos)
	{
		// Equal x leaves the facing unchanged.
		if(pos.x < this.transform.position.x && !FacingLeft)
		{
			this.FlipCharacter();
		}
		if(pos.x > this.transform.position.x && FacingLeft)
		{
			this.FlipCharacter();
		}
	}
	
	public void ForceFaceDirection(bool isLeft)
	{
		if(isLeft && !FacingLeft)
		{
			FlipCharacter();
		}
		else if(!isLeft && FacingLeft)
		{
			FlipCharacter();
		}
	}
	
	public void FlipCharacter()
	{
		FacingLeft = !FacingLeft;
	}
	
	private void InternalFlipCharacter()
	{
		bool flipCrudely = true;
		
		if(flipCrudely)
		{
			// Mirrors the whole object, including children, by negating the x scale.
			Vector3 newScale = transform.localScale;
			
			newScale.x *= -1;
			
			transform.localScale = newScale;
		}
		else
		{
			transform.Rotate(new Vector3(0,180,0));
		}

		distanceMovedInDirection = 0.0f;
	}
	#endregion
	
	#region Hide Stuff
	public void SetModelActive(bool isActive)
	{
		model.SetActive(isActive);
	}
	#endregion
}
