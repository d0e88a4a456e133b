/*
 * Drives a character along a NavMeshAgent path toward a fixed position or a Transform, and reports
 * arrival and passed path nodes through callbacks. It also turns horizontal speed into
 * walking-animation state and keeps the character at y = 0. Assigning MovementPhase runs
 * MovementPhaseChange, which points the agent at its destination and starts
 * WaitForArrivialDestination. That coroutine polls the agent each frame, fires OnPathNodeReached,
 * then calls TargetReached, which sets the phase back to Default and fires OnTargetReached.
 * Because every phase change clears pathNodes, SetPathNodes must be called after the phase is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovementComplexController : MovementController
{
    private const float MIN_FOLLOW_DISTANCE = 0.04f;
    public GameObject visualPrefab;

    protected CharacterAnimationController characterAnimationController;
    public CharacterAnimationController CharacterAnimController{get{return characterAnimationController;}}
    private bool isWaitForPathComplete = false;

    public System.Action<MovementComplexController> OnTargetReached;
	public System.Action<MovementComplexController,PathNode> OnPathNodeReached;
	
	private float currWalkingSpeed;

	protected Transform target;
	protected Vector3 posTarget;

	private bool lockYPosition = true;

	/// <summary>
	/// Kept at or above MIN_FOLLOW_DISTANCE by the setter. For example, SetTarget asks for 0 and
	/// gets 0.04, which is also copied to the agent's stoppingDistance.
	/// </summary>
	private float _followDistance = MIN_FOLLOW_DISTANCE;
	protected float FollowDistance
	{
		get
		{
			return _followDistance;
		}
		set
		{
			_followDistance = value;
			
			if(_followDistance < MIN_FOLLOW_DISTANCE)
			{
				_followDistance = MIN_FOLLOW_DISTANCE;
			}
			if(navMeshAgent != null)
			{
				navMeshAgent.stoppingDistance = _followDistance;
			}
		}
	}
	public float CurrWalkingSpeed {
		get {
			return currWalkingSpeed;
		}
	}


	
	
	private List<PathNode> pathNodes = new List<PathNode>();

	public override void Awake ()
	{
		if(visualPrefab != null)
		{
			// The visual is placed at the origin of this object with no rotation, so it moves and
			// flips with this transform.
			GameObject visual = Object.Instantiate(visualPrefab) as GameObject;
			

			visual.transform.parent = transform;
			visual.transform.localPosition = Vector3.zero;
			visual.transform.localEulerAngles = Vector3.zero;

			//Remove the (Clone) portion of the name
			visual.name = visual.name.Remove(visual.name.Length-7);

			// Runs before base.Awake. The model found here is what base Update lerps to its
			// animation height each frame.
			model = visual.GetComponentInChildren<SmoothMoves.BoneAnimation>().gameObject;

			characterAnimationController = visual.GetComponent<CharacterAnimationController>();
			
			if(characterAnimationController == null)
			{
				Debug.LogError("No CharacterAnimationController on "+visual.name+"!");
			}
		}
		
		base.Awake();
		
		// The setter flips only on a change, so with the field starting true this call leaves the
		// scale alone.
		FacingLeft = true;

	}

	public override void OnEnable ()
	{
		base.OnEnable ();

	}

	/// <summary>
	/// Set only while base.OnDisable runs. Its change to Default lets MovementPhaseChange skip Warp
	/// during disabling.
	/// </summary>
	bool disableInProgress = false;
	public override void OnDisable ()
	{
		disableInProgress = true;

		base.OnDisable ();

		disableInProgress = false;

	}
	
	
	/// <summary>
	/// Called from base Update after MovementUpdate and before lastUpdatePosition is refreshed, so
	/// the speed below compares this frame with the last one.
	/// </summary>
	protected override void AnimationControllerUpdate()
	{
		base.AnimationControllerUpdate();
		
		float walkingSpeed = CalculateWalkingAnimationSpeed();
		currWalkingSpeed = walkingSpeed;

		characterAnimationController.SetCurrentMovementSpeed(walkingSpeed);
		
		if(Time.deltaTime > 0)
		{
			float minWalkingSpeedTolerance = 0.01f;
			if(walkingSpeed < minWalkingSpeedTolerance)
			{
				characterAnimationController.IsMoving = false;
			}
			else
			{
				characterAnimationController.IsMoving = true;
			}
		}
	}
	
	/// <summary>
	/// Horizontal distance per second, ignoring y. For example, moving 0.05 in 0.016 s gives 3.125.
	/// Anything under 0.1 becomes 0, so the result is either 0 or at least 0.1.
	/// </summary>
	private float CalculateWalkingAnimationSpeed()
	{
		float speed = 0.0f;
		
		Vector2 curPos = new Vector2(this.tr.position.x, this.tr.position.z);
		Vector2 oldPos = new Vector2(this.lastUpdatePosition.x, this.lastUpdatePosition.z);
		
		if(Time.deltaTime > 0){
			speed = Vector2.Distance(curPos, oldPos) / Time.deltaTime;

			if(speed < 0.1f)
			{
				speed = 0.0f;
			}
		}
		
		return speed;
	}
	

	public override void LateUpdate()
	{
		base.LateUpdate();

		if(lockYPosition)
		{
			if(transform.position.y != 0.0f)
			{
				Vector3 newPos = transform.position;
				newPos.y = 0.0f;
				transform.position = newPos;
			}
		}
	}

	/// <summary>
	/// When false, LateUpdate no longer pins y to 0.
	/// </summary>
	public void SetLockYPosition(bool val)
	{
		lockYPosition = val;
	}

	public virtual void SetTarget(Transform target)
	{
		this.target = target;
		FollowDistance = 0.0f;
		
		MovementPhase = MovementPhases.GoToTarget;
	}
	/// <summary>
	/// FollowDistance is set before the phase, so the agent's stopping distance is in place when
	/// MovementPhaseChange starts the path.
	/// </summary>
	public virtual void SetTargetContinuous(Transform target, float followDistance = 0.0f)
	{
		this.target = target;
		FollowDistance = followDistance;
		
		MovementPhase = MovementPhases.GoToTargetContinuous;
	}
	public virtual void SetTargetFollowAndStop(Transform target, float followDistance = 0.0f)
	{
		this.target = target;
		FollowDistance = followDistance;
		
		MovementPhase = MovementPhases.FollowTargetAndStop;
	}

	/// <summary>
	/// Sorted by distanceRemaining, largest first. Nodes farther from the destination are reached
	/// first and are popped from the front by WaitForArrivialDestination.
	/// </summary>
	public void SetPathNodes(List<PathNode> additionalPathNodes)
	{
		ClearPathNodes();
		
		pathNodes.AddRange(additionalPathNodes);
		
		pathNodes.Sort((PathNode s1, PathNode s2) => s2.distanceRemaining.CompareTo(s1.distanceRemaining));
	}
	public void ClearPathNodes()
	{
		pathNodes.Clear();
	}

	public virtual void SetTargetPos(Vector3 pos)
	{
		posTarget = pos;
		FollowDistance = MIN_FOLLOW_DISTANCE;
		
		MovementPhase = MovementPhases.GoToPosition;
	}
	public void StopMovingToTarget()
	{
		MovementPhase = MovementPhases.Default;

		StopWaitingForPathToComplete();
	}
	
	/// <summary>
	/// StopAllCoroutines stops every coroutine on this component, not just the wait loop.
	/// </summary>
	private void StopWaitingForPathToComplete ()
	{
		if(isWaitForPathComplete)
		{
			isWaitForPathComplete = false;
			
			StopAllCoroutines();
		}
	}
	
	protected override void MovementUpdate()
	{

		if(!IsPlayer && MovementPhase == MovementPhases.Default && IsMovementEnabled)
		{
			if(tr.hasChanged)
			{
				if(CheckDistanceIgnoringY(desiredWaitingPos, transform.position) > 0.1f)
				{
					MovementPhase = MovementPhases.ReturnToWaitPosition;
				}
			}

		}

		// These phases refresh posTarget from the followed Transform each frame, and pass it to
		// the agent only while the agent drives the position.
		if(MovementPhase == MovementPhases.GoToTargetContinuous || MovementPhase == MovementPhases.FollowTargetAndStop)
		{
			posTarget = target.transform.position;

			if(navMeshAgent != null && navMeshAgent.enabled && navMeshAgent.updatePosition)
			{
				navMeshAgent.destination = posTarget;
			}
		}

		base.MovementUpdate();
	}


	
	
	/// <summary>
	/// Runs on every MovementPhase assignment, including repeats of the same phase, and drops any
	/// pending path nodes first.
	/// </summary>
	protected override void MovementPhaseChange() {
		pathNodes.Clear();

		if(MovementPhase == MovementPhases.Default)
		{
			if(navMeshAgent != null)
			{
		
				// A player in Default hands position control back to input-driven movement. An NPC
				// re-syncs the agent to where the transform actually is before the agent resumes
				// driving.
				if(navMeshAgent.pathPending || navMeshAgent.hasPath || navMeshAgent.pathStatus != NavMeshPathStatus.PathInvalid)
				{
					navMeshAgent.Stop();
				}
				if(IsMovementEnabled)
				{
					if(IsPlayer)
					{
						navMeshAgent.updatePosition = false;
					}
					else 
					{
						if(!navMeshAgent.updatePosition)
						{
							if(!disableInProgress)
							{
								navMeshAgent.Warp(transform.position);
							}
							navMeshAgent.updatePosition = true;
						}
					}
				}
				else
				{
					navMeshAgent.updatePosition = false;
				}
				

			}
			
			StopWaitingForPathToComplete();
			
			// Becomes the spot an NPC walks back to when MovementUpdate sees it moved more than
			// 0.1 away.
			desiredWaitingPos = transform.position;
		}
		else if(MovementPhase == MovementPhases.GoToPosition || MovementPhase == MovementPhases.GoToTarget || MovementPhase == MovementPhases.GoToTargetContinuous || MovementPhase == MovementPhases.FollowTargetAndStop || MovementPhase == MovementPhases.ReturnToWaitPosition)
		{
			if(navMeshAgent != null)
			{
				if(!navMeshAgent.enabled)
				{
					Debug.LogError("NavMeshAgent should never need to be enabled");
					navMeshAgent.enabled = true;
				}

				// Warp before handing control to the agent, so it does not snap the transform to
				// its stale internal position.
				if(!navMeshAgent.updatePosition)
				{
					navMeshAgent.Warp(transform.position);
					
					navMeshAgent.updatePosition = true;
				}

				// Continuous following never arrives, so no arrival coroutine runs for it. Any
				// running wait is stopped.
				if(MovementPhase == MovementPhases.GoToTargetContinuous)
				{
					navMeshAgent.SetDestination(posTarget);
					navMeshAgent.Resume();
					
					StopWaitingForPathToComplete();
				}
				else if(MovementPhase == MovementPhases.ReturnToWaitPosition)
				{
					navMeshAgent.SetDestination(desiredWaitingPos);
					navMeshAgent.Resume();
					
					if(!isWaitForPathComplete)
					{
						StartCoroutine(WaitForArrivialDestination());
					}
				}
				else
				{
					navMeshAgent.SetDestination(posTarget);
					navMeshAgent.Resume();
				
					// A wait loop that is already running keeps going and serves the new
					// destination too.
					if(!isWaitForPathComplete)
					{
						StartCoroutine(WaitForArrivialDestination());
					}
				}
				
			}
		}
		else
		{
			Debug.LogError("Unknown Movement Phase Type:"+MovementPhase);
		}
	}
	
	private IEnumerator WaitForArrivialDestination()
	{
		if(isWaitForPathComplete)
			yield break;
			
		isWaitForPathComplete = true;

		do
		{
			// Yielding before the first check gives the agent a frame to compute the path.
			yield return null;

			// Fires each node whose distanceRemaining is at least the agent's remaining distance.
			// For example, with nodes 10, 5, 2 and 4.8 remaining, the 10 and 5 nodes fire.
			while(pathNodes.Count > 0 && pathNodes[0].distanceRemaining >= navMeshAgent.remainingDistance)
			{
				if(OnPathNodeReached != null)
				{
					OnPathNodeReached(this, pathNodes[0]);
				}
				
				// A handler may change the phase, and that clears pathNodes, so the list is
				// checked again before removal.
				if(pathNodes.Count > 0)
				{
					pathNodes.RemoveAt(0);
				}
			}

		}while (navMeshAgent.enabled && navMeshAgent.updatePosition && (navMeshAgent.hasPath && navMeshAgent.remainingDistance >= FollowDistance || !navMeshAgent.hasPath && navMeshAgent.pathPending));
		
		isWaitForPathComplete = false;
		
		TargetReached();
	}
	
	/// <summary>
	/// Nodes not yet passed are reported on arrival. Setting Default runs MovementPhaseChange,
	/// which records the new waiting position before OnTargetReached fires. Returning to the wait
	/// position ends silently.
	/// </summary>
	protected virtual void TargetReached()
	{

		for(int i=0;i<pathNodes.Count;i++)
		{
			if(OnPathNodeReached != null)
			{
				OnPathNodeReached(this, pathNodes[i]);
			}
		}
		


		if(MovementPhase == MovementPhases.GoToTargetContinuous)
		{
		}
		else if(MovementPhase == MovementPhases.ReturnToWaitPosition)
		{
			MovementPhase = MovementPhases.Default;
		}
		else
		{
			MovementPhase = MovementPhases.Default;
			
			if(OnTargetReached != null)
			{
				OnTargetReached(this);
			}
		}
	}
}
