/*
 * Drives an attacking character's weapon from animation user triggers. "showWeapon"/"hideWeapon"
 * toggle per-animation visibility and "resetWeapon" restores it to the persistent choice made
 * through SetIsWeaponShown. Melee triggers resolve a hit. "throwRelease" detaches the weapon and
 * launches it as a Projectile. Every hit, melee or thrown, ends in AttackComplete, which calls
 * Attacked on the target's Attackable with knockbackAmount and raises OnAttackHit. Tags not
 * handled here are forwarded to the weapon by SendMessage. The trigger subscription follows the
 * same once-only flag pattern as Attackable.
 */
using UnityEngine;

public class Attacker : MonoBehaviour
{
	private MovementComplexController movementComplexController = null;

	/// <summary>
	/// Set by SetTarget; used both as the melee impact target and as the throw destination.
	/// </summary>
	private Transform target = null;
	/// <summary>
	/// Receives this attacker and the hit Attackable, which is null when the target has none.
	/// </summary>
	public System.Action<Attacker, Attackable> OnAttackHit = null;
	public float knockbackAmount = 5f;

	private bool isAnimationUserTriggerEventAdded = false;

	//if it has weapon, hide and unhide weapon based on animation (happen in survivor)
	//also you can throw stuff
	private bool doesHaveWeapon = false;
	public bool DoesHaveWeapon
	{
		get
		{
			return doesHaveWeapon;
		}
		set
		{
			doesHaveWeapon = value;
            // For a SurvivorController the new value is mirrored into a world variable named after
            // the actor plus "HasWeapon"; the property is read after the field is set, so the new
            // value is written.
            if (movementComplexController is SurvivorController)
            {
                var actorName = ((SurvivorController)movementComplexController).ActorObj.Name;
                GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(actorName + "HasWeapon").SetValBoolean(DoesHaveWeapon);
            }
		}
	}
	/// <summary>
	/// The persistent visibility choice, changed only by SetIsWeaponShown.
	/// </summary>
	private bool shouldWeaponBeShown = false;
	/// <summary>
	/// The current visibility, toggled by animation triggers and reset to shouldWeaponBeShown.
	/// </summary>
	private bool isPerAnimationWeaponShown = false;
	private Weapon weapon = null;
	public Weapon Weapon
	{
		get { return weapon;}
	}

	private void Awake()
	{
		movementComplexController = GetComponent<MovementComplexController>();
	}
	private void OnEnable()
	{
		if (!isAnimationUserTriggerEventAdded)
		{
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
		if (!isAnimationUserTriggerEventAdded)
		{
			isAnimationUserTriggerEventAdded = true;
			movementComplexController.CharacterAnimController.OnAnimationUserTrigger += AnimationUserTrigger;
		}
	}
	public void SetWeapon(Weapon replacementWeapon)
	{
		if (replacementWeapon != null)
		{
			DoesHaveWeapon = true;
		}
		else
		{
			DoesHaveWeapon = false;
		}
		// Only a different weapon replaces the old one: the old weapon is removed from its
		// UniqueWorldElement list and its game object destroyed. Passing the current weapon again
		// only resyncs visibility.
		if (weapon != replacementWeapon)
		{
			if (weapon != null)
			{
				UniqueWorldElement uniqueWorldElement = weapon.GetComponent<UniqueWorldElement>();
				uniqueWorldElement.ManualRemoveFromList();
				Destroy (uniqueWorldElement.gameObject);
			}
			weapon = replacementWeapon;
		}
		// Visibility restarts from the persistent choice whether or not the weapon changed.
		isPerAnimationWeaponShown = shouldWeaponBeShown;

		if (weapon != null)
		{
			weapon.gameObject.SetActive(isPerAnimationWeaponShown);
		}
	}
	public void SetTarget(Transform target)
	{
		this.target = target;
	}
	public void AnimationUserTrigger(UserTriggerEvent triggerEvent)
	{
		string triggerTag = triggerEvent.tag;
		switch (triggerTag)
		{
			case "showWeapon":
			{
				SetPerAnimationWeaponShown(true);
				break;
			}
			case "hideWeapon":
			{
				SetPerAnimationWeaponShown (false);
				break;
			}
			case "resetWeapon":
			{
				ResetPerAnimationWeaponShown ();
				break;
			}
			case "meleeImpact":
			{
				//do the sound for the melee but let the complex controller delay for the sound effect
				MeleeImpactComplete(weapon, target);
				break;
			}
			case "meleeImpactSilent":
			{
				MeleeImpactComplete(weapon, target, false);
				break;
			}
			case "throwRelease":
			{
				InitThrow(weapon, triggerEvent.spriteTransform);
				break;
			}
			// "death" is consumed here so it is not forwarded to the weapon; Attackable handles
			// it.
			case "death":
			{
				break;
			}
			default:
			{
				//otherwise, this should be a weapon animation
				if (weapon != null)
				{
					Debug.Log ("Weapon Send Message:" + triggerTag);
					// Any other tag is treated as a method name on the weapon.
					weapon.SendMessage(triggerTag);
				}
				else
				{
					Debug.LogWarning("AnimationUserTrigger:" + triggerTag + " can not be used because weapon is null");
				}
				break;
			}
		}
	}

	private void MeleeImpactComplete(Weapon weapon, Transform target, bool doSound = true)
	{
		if (weapon != null && weapon.SuccessfulMeleeSound != null && doSound)
		{
			// The melee sound plays at the target's position, so target must be set when sound is
			// wanted.
			AudioManager.Instance.Play(target.position, weapon.SuccessfulMeleeSound, 1f, 1f, false);
		}
		
		AttackComplete(target);
	}

	private void SetPerAnimationWeaponShown(bool isShown)
	{
		// Acts only on a change. Survivors swap hand grips even without a weapon, while the weapon
		// object is toggled only when one is held.
		if (isShown != isPerAnimationWeaponShown)
		{
			isPerAnimationWeaponShown = isShown;

			if (movementComplexController is SurvivorController)
			{
				((SurvivorController)movementComplexController).SwapHandGraps(isPerAnimationWeaponShown);
			}

			if (DoesHaveWeapon && weapon != null)
			{
				weapon.gameObject.SetActive(isPerAnimationWeaponShown);
			}
		}
	}

	//somehow mark it so that it is the viable weapon shown so that the survivor animator doesn't reshow it again
	public void SetIsWeaponShown(bool isShown)
	{
		// The flag is stored even without a weapon, but the ShowWeapon or HideWeapon FSM event is
		// sent only while DoesHaveWeapon is true.
		if (isShown != shouldWeaponBeShown)
		{
			shouldWeaponBeShown = isShown;
			if (DoesHaveWeapon)
			{
				if (isShown)
				{
					movementComplexController.CharacterAnimController.SendFSMEvent("ShowWeapon");
				}
				else
				{
					movementComplexController.CharacterAnimController.SendFSMEvent("HideWeapon");
				}
			}
		}
	}

	private void ResetPerAnimationWeaponShown()
	{
		SetPerAnimationWeaponShown(shouldWeaponBeShown);
	}

	private void InitThrow(Weapon weapon, Transform weaponMountPoint)
	{
		//lazy throwing
		if (DoesHaveWeapon)
		{
			if (weapon != null)
			{
				var go = weapon.gameObject;
				Vector3 weaponTrueScale = weapon.transform.localScale;

				// The weapon leaves this character's hierarchy before flying, so it no longer
				// follows its movement.
				go.transform.parent = null;

				// A mirrored character (negative x scale) carries its flip into the detached
				// weapon; e.g. weapon x 1 with character x -1 becomes -1.
				if (transform.localScale.x < 0)
				{
					weaponTrueScale.x *= transform.localScale.x;
				}
				
				go.transform.localScale = weaponTrueScale;

				Projectile projectile = go.GetComponent<Projectile>();
				Attackable targetAttackable = target.GetComponent<Attackable>();
				
				// An Attackable target is aimed at its first impact point, which falls back to its
				// own transform when none exist.
				if (targetAttackable != null)
				{
					projectile.SetTarget(targetAttackable.GetImpactPointByIndex(0), targetAttackable);
				}
				else
				{
					projectile.SetTarget(target, null);
				}
				
				projectile.OnTargetReached += ProjectileReachedTargetComplete;
				projectile.enabled = true;

				projectile.MoveForward();
				
				// When shown persistently, SetIsWeaponShown runs before DoesHaveWeapon is cleared
				// so the HideWeapon FSM event still fires. Otherwise the flag is cleared first, so
				// SetPerAnimationWeaponShown only swaps grips and leaves the flying weapon's
				// object active.
				if (shouldWeaponBeShown)
				{
					SetIsWeaponShown(false);
					DoesHaveWeapon = false;
				}
				else
				{
					DoesHaveWeapon = false;
					SetPerAnimationWeaponShown(false);
				}
			}
			else
			{
				Debug.LogError("Could not throw weapon as weapon was null");
			}
		}
		else
		{
			Debug.LogWarning ("Can not throw weapon you do not have");
		}
	}
	private void ProjectileReachedTargetComplete(Projectile projectile)
	{
		// Unsubscribes so each throw reports only once.
		projectile.OnTargetReached -= ProjectileReachedTargetComplete;

		Weapon _weapon = projectile.GetComponent<Weapon>();

		// The impact sound plays only when the projectile hit an Attackable. A miss passes the
		// projectile's own transform, and AttackComplete looks for an Attackable on it.
		if (projectile.Attackable != null)
		{
			if (_weapon != null && _weapon.SuccessfulThrowImpactSound != null)
			{
				AudioManager.Instance.Play(projectile.transform.position, _weapon.SuccessfulThrowImpactSound, 1f, 1f, false);
			}
			AttackComplete(projectile.Attackable.transform);
		}
		else
		{
			AttackComplete(projectile.transform);
		}

	}
	/// <summary>
	/// A null target or one without an Attackable skips the knockback, but OnAttackHit is still
	/// raised with null.
	/// </summary>
	private void AttackComplete(Transform target)
	{
		Attackable targetAttackable = null;
		if (target != null)
		{
			targetAttackable = target.GetComponent<Attackable>();
			if (targetAttackable != null)
			{
				targetAttackable.Attacked(transform.position, knockbackAmount);
			}
		}
		if (OnAttackHit != null)
		{
			OnAttackHit(this, targetAttackable);
		}
	}
	
	private void Death()
	{
	}
}
