/*
 * Makes a character hittable and killable. A hit plays the defend-failure animation, turns the
 * character toward the attacker after a short delay, plays the hit particles and pushes it away
 * horizontally. Death comes from a direct Die call or from a "death" animation user trigger. It
 * sets the dead animation state, spawns the death effect and sound, stops NavMeshAgent position
 * updates and raises OnDeath. Start reparents the impact points onto bones of the animated child
 * and subscribes to animation triggers if OnEnable could not.
 */
using UnityEngine;
using SmoothMoves;

public class Attackable : MonoBehaviour {

	[SerializeField]
	private Transform[] impactPoints = null;
	[SerializeField]
	private string[] impactPointParentPath = null;
	private MovementComplexController movementComplexController = null;
	[SerializeField]
	private Transform injuryStarsContainer = null;
	[SerializeField]
	protected GameObject deathEffect = null;
	[SerializeField]
	private ParticleSystem[] hitParticle = null;
	[SerializeField]
	private AudioClip deathSound = null;

	/// <summary>
	/// Guards the user-trigger subscription so OnEnable and Start never add AnimationUserTrigger
	/// twice; OnDisable clears it so a later enable subscribes again.
	/// </summary>
	private bool isAnimationUserTriggerEventAdded = false;

	/// <summary>
	/// Raised at the end of Die, after the state, effects and NavMeshAgent change, with this
	/// component as argument.
	/// </summary>
	public System.Action<Attackable> OnDeath = null;
	
	protected bool _isDead = false;
	public bool IsDead
	{
		get
		{
			return _isDead;
		}
		private set
		{
			if (_isDead != value)
			{
				_isDead = value;
			}
		}
	}

	[SerializeField]
	private bool willProjectilesStick = false;
	public bool WillProjectilesStick
	{
		get { return willProjectilesStick; }
	}

	private void Awake()
	{
		// Injury stars start hidden; injuryStarsContainer must be assigned.
		ToggleInjuryStars(false);
		movementComplexController = GetComponent<MovementComplexController>();
	}

	private void OnEnable()
	{
		if (!isAnimationUserTriggerEventAdded)
		{
			// When CharacterAnimController is still null here, subscribing is left to Start.
			if (movementComplexController.CharacterAnimController != null)
			{
				isAnimationUserTriggerEventAdded = true;
				movementComplexController.CharacterAnimController.OnAnimationUserTrigger += AnimationUserTrigger;
			}
		}
	}
	private void OnDisable()
	{
		if (isAnimationUserTriggerEventAdded)
		{
			movementComplexController.CharacterAnimController.OnAnimationUserTrigger -= AnimationUserTrigger;
			isAnimationUserTriggerEventAdded = false;
		}
	}

	private void Start()
	{
		//parent up the existing impact points to the characters hard points
		for (int i = 0; i < impactPointParentPath.Length; i++)
		{
			// impactPointParentPath and impactPoints are parallel arrays: entry i is a child path
			// under the AnimationController's transform that impactPoints[i] is moved under, and
			// an empty string leaves that point where it is.
			string pathStr = impactPointParentPath[i];
			if (pathStr != string.Empty)
			{
				Transform targetParent = GetComponentInChildren<AnimationController>().transform.FindChild(pathStr);
				impactPoints[i].parent = targetParent;
			}
		}

		if (!isAnimationUserTriggerEventAdded)
		{
			isAnimationUserTriggerEventAdded = true;
			movementComplexController.CharacterAnimController.OnAnimationUserTrigger += AnimationUserTrigger;
		}
	}

	public void AnimationUserTrigger(UserTriggerEvent triggerEvent)
	{
		string triggerTag = triggerEvent.tag;
		// Only "death" is acted on here; every other tag falls through and is ignored.
		switch (triggerTag)
		{
			case "death":
			{
				Die();
				break;
			}
			default:
			{
				break;
			}
		}
	}

	private void DelayFaceLeft()
	{
		DelayFace(true);
	}

	private void DelayFaceRight()
	{
		DelayFace(false);
	}

	private void DelayFace(bool isLeft)
	{
		// Facing is forced first, then locked for 0.5 seconds through the movement controller.
		movementComplexController.ForceFaceDirection(isLeft);
		movementComplexController.SetlockCharacterFacingDelay(0.5f);
	}
	
	public void Attacked(Vector3 attackSourcePosition, float knockbackForce)
	{
		if (movementComplexController != null)
		{
			movementComplexController.CharacterAnimController.InitiateDefendFailure();

			// Facing changes 0.075 seconds after the hit: left when the attacker's x is smaller,
			// right when larger, unchanged when equal.
			float lookDelay = 0.075f;

			if (attackSourcePosition.x < movementComplexController.transform.position.x)
			{
				TimeManager.Invoke(DelayFaceLeft, lookDelay);
			}
			else if (attackSourcePosition.x > movementComplexController.transform.position.x)
			{
				TimeManager.Invoke(DelayFaceRight, lookDelay);
			}
		}
		
		//hit particle
		if (hitParticle.Length > 0)
		{
			foreach (ParticleSystem particle in hitParticle)
			{
				particle.Play ();
			}
		}

		if (knockbackForce > 0)
		{
			// Y is zeroed on both ends so the push is horizontal and points from attacker to this
			// object; e.g. self (3,2,0), attacker (1,0,0) gives (1,0,0), and knockbackForce 5
			// makes (5,0,0).
			Vector3 sourcePosition = transform.position; sourcePosition.y = 0;
			Vector3 targetPosition = attackSourcePosition; targetPosition.y = 0;
			Vector3 pushbackVector = (sourcePosition - targetPosition).normalized;
			
			//disable the movement/AI so that there's no way to pick up during during an attack knockback
			if (movementComplexController != null)
			{
				// The movement phase is reset to Default before the impulse is added.
				movementComplexController.MovementPhase = MovementController.MovementPhases.Default;
				movementComplexController.ApplyAdditionalImpactForce (pushbackVector * knockbackForce);
			}
		}
	}

	//for instant death (like from a spear)
	public void Die(bool silent = false)
	{
		// Later calls return here, so the effects and OnDeath run only on the first call.
		if (IsDead)
		{
			return;
		}

		IsDead = true;

		// silent suppresses only the effect and sound below; the state change, NavMeshAgent change
		// and OnDeath still happen.
		movementComplexController.CharacterAnimController.MainAnimationState = CharacterAnimationController.MainAnimationStates.Dead;

		//deathEffect prefab/////////////////////
		if (deathEffect != null && !silent)
		{
			Instantiate(deathEffect, transform.position, Quaternion.identity);
		}
		
		//death sound///////////////////////
		if (deathSound != null && !silent)
		{
			AudioManager.Instance.Play (transform.position, deathSound, 1f, 1f, false);
		}
		
		NavMeshAgent nma = gameObject.GetComponent<NavMeshAgent>();
		if (nma != null)
		{
			// The agent stops moving the transform but is not disabled.
			nma.updatePosition = false;
		}

		if (OnDeath != null)
		{
			OnDeath(this);
		}
	}

	public void ToggleInjuryStars(bool on)
	{
		injuryStarsContainer.gameObject.SetActive(on);
	}

	public Transform GetImpactPointByIndex(int index)
	{
		// An out-of-range index falls back to this object's transform; with two impact points,
		// index 2 or -1 returns transform.
		if (index < 0 || index >= impactPoints.Length)
		{
			return transform;
		}

		return impactPoints [index];
	}
}
