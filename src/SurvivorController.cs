/*
 * Drives a survivor character on top of MovementComplexController. The equipped weapon lives in a
 * variable named after the actor plus "Weapon"; SetupWeapon reads it, loads or reuses the weapon
 * object and hangs it on the attack mount, and OnChange keeps it in sync. For the player, it also
 * keeps the character inside the camera's area bounds. It drives face and voice from dialogue, and
 * it walks to interactables before performing them. SetCharacterModelPrefab has to run before
 * weapon setup because it finds the mount transforms, and ActorObj must be set before Start.
 */
using UnityEngine;
using System;
using System.Collections;

public class SurvivorController : MovementComplexController
{
	private const string WEAPON_MOUNTPOINT_NAME = "weaponMountPointAttack";
	private const string DEFAULT_MOUNTPOINT_NAME = "weaponMountPointDefault";
	private const string HAND_MOUNTPOINT_NAME = "handMountPoint";
	private const string HEAD_MOUNTPOINT_NAME = "Head";
	private const float ANIMATION_WALK_SPEED = 0.3f;
	private const float movementThreshold = 0.01f;
	/// <summary>
	/// These are insets from the camera area bounds used by MovementUpdate. With xMax 10 the right
	/// clamp is 9.5, and with yMax 20 the top clamp on z is 14.5. The negative bottom buffer lets
	/// the player go 0.3 past yMin.
	/// </summary>
	public const float AREA_BOUND_TOP_BUFFER = 5.5f;
	public const float AREA_BOUND_BOTTOM_BUFFER = -0.3f;
	public const float AREA_BOUND_RIGHT_LEFT_BUFFER = 0.5f;
	
	[SerializeField]private SurvivorInteractable interactable;
	
	public Action<DraggableItemInteractable> OnPickedUpDraggable;
	public Action<DraggableItemInteractable> OnDroppedDraggable;
	
	private Transform weaponMountTransform;
	private Transform defaultMountTransform;
	private Transform handMountTransform;
	private Transform headMountTransform;
	
	[SerializeField]private NavMeshObstacle navMeshObstacle;
	[SerializeField]private Transform requiredVisibilityTransform;
	
	private Interactable interactWhenInRange;
	private CameraController cameraController;
	
	[SerializeField]private Collider primaryCollider;
	[SerializeField]private Transform focusContainerTransform;
	
	private Rect areaBounds;
	
	[SerializeField]private SurvivorVoice survivorVoice;
	
	private bool hasInitOccurred;
	private float generalInteractionRange = 1.3f;
	
	public ActorObject ActorObj{ get; set; }
	
	public int ID{
		get{ return ActorObj.ID; }
	}
	
	public SurvivorInteractable InteractableObj{
		get{ return interactable; }
	}
	
	public float GeneralInteractionRange{
		get{ return generalInteractionRange; }
	}
	
	/// <summary>
	/// Interaction is allowed exactly when movement is.
	/// </summary>
	public bool IsInteractEnabled{
		get{ return IsMovementEnabled; }
	}
	
	public SurvivorAnimationController SurvivorAnimController{
		get{ return CharacterAnimController as SurvivorAnimationController; }
	}
	
	public Transform WeaponMountTransform{
		get{ return weaponMountTransform; }
	}
	
	public Transform DefaultMountTransform{
		get{ return defaultMountTransform; }
	}
	
	public Transform HandMountTransform{
		get{ return handMountTransform; }
	}
	
	public Transform HeadMountTransform{
		get{ return headMountTransform; }
	}
	
	public Transform RequiredVisibilityTransform{
		get{ return requiredVisibilityTransform; }
	}
	
	public override void Awake(){
		
		base.Awake();
	}
	
	public override void Start(){
		
		base.Start();
		
		if(IsPlayer){
			
			// Needed by MovementUpdate, which runs its bounds clamp only for the player.
			cameraController = GlobalStorage.Instance.WorldData.MainCameraController;
			MovementPhase = MovementController.MovementPhases.Default;
			MovementPhaseChange();
			gameObject.layer = 0;
			
			if(ActorObj.Name == "Cat"){
				focusContainerTransform.localPosition += new Vector3(0.0f, -0.1f, 0.0f);
			}
			
			if(primaryCollider){
				primaryCollider.enabled = false;
			}
		}
		
		// Subscribing before SetupWeapon matters: when the stored name already ends in "Weapon",
		// SetupWeapon rewrites the variable and relies on this handler to do the actual equip.
		VariableObject weaponVar = GetCurrentWeaponVariableObject();
		weaponVar.OnChange += SurvivorWeaponChange;
		
		GlobalStorage.Instance.WorldData.VariableSystem.CreateVariableByIndex(ActorObj.Name + "WeaponDisplayName", VariableObject.VariableType.Text, false);
		GlobalStorage.Instance.WorldData.VariableSystem.CreateVariableByIndex(ActorObj.Name + "HasWeapon", VariableObject.VariableType.Boolean, false);
		
		SetupWeapon(weaponVar);
	}
	
	public void Init(){
		
		// Turns on the nav mesh agent when one exists.
		if(!hasInitOccurred && navMeshAgent != null){
			navMeshAgent.enabled = true;
		}
	}
	
	private VariableObject GetCurrentWeaponVariableObject(){
		
		return GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(ActorObj.Name + "Weapon");
	}
	
	private void SurvivorWeaponChange(VariableObject varObj){
		
		SetupWeapon(varObj);
	}
	
	public void SetupWeapon(){
		
		SetupWeapon(GetCurrentWeaponVariableObject());
	}
	
	private void SetupWeapon(VariableObject weaponVar){
		
		// An unset variable counts as no weapon.
		if(weaponVar.WasSet){
			SetupWeapon(weaponVar.GetValText());
		}
		else{
			SetupWeapon(string.Empty);
		}
	}
	
	public void SetupWeapon(string weaponName){
		
		// An empty name mounts nothing and leaves any current weapon in place.
		if(weaponName == string.Empty){
			return;
		}
		
		// Names are normalised to the prefab and ID form, so "Axe" becomes "AxeWeapon".
		if(!weaponName.EndsWith("Weapon")){
			weaponName += "Weapon";
		}
		
		VariableObject weaponVar = GetCurrentWeaponVariableObject();
		// Stored "Axe" gives "AxeWeapon" and matches, so it equips. Stored "AxeWeapon" gives
		// "AxeWeaponWeapon", so the variable is reset to "Axe" instead.
		if(weaponVar.GetValText() + "Weapon" != weaponName){
			// storing the new weapon triggers SurvivorWeaponChange which equips it
			weaponVar.SetValText(weaponName.Substring(0, weaponName.Length - "Weapon".Length));
			return;
		}
		
		Attacker attacker = GetComponent<Attacker>();
		
		// An element already registered under this ID is reused; otherwise the prefab is loaded
		// from Resources at Prefabs/Weapons/ plus the name.
		UniqueWorldElement element = GlobalStorage.Instance.WorldData.GetUniqueWorldElementByID(weaponName, false);
		GameObject weaponGO = null;
		
		if(element == null){
			
			string path = "Prefabs/Weapons/" + weaponName;
			GameObject prefab = Resources.Load(path) as GameObject;
			
			if(prefab != null){
				
				weaponGO = Instantiate<GameObject>(prefab);
				ExtraHelpers.RemoveCloneFromGameObjectName(weaponGO);
				element = weaponGO.GetComponent<UniqueWorldElement>();
				
				if(element != null){
					if(element.IsManualListInclusion){
						// Registering under weaponName lets the next call find this instance
						// instead of creating another.
						element.ManuallySetID(weaponName);
						element.ManualAddToList();
					}
					else{
						Debug.LogError("Weapon unique world element needs to be set as is manual list inclusion");
					}
				}
				else{
					Debug.LogError("WeaponGO needs a uniqueworldelement");
				}
			}
			else{
				Debug.LogError("Survivor weapon could not be found:" + weaponName);
			}
		}
		else{
			weaponGO = element.gameObject;
		}
		
		if(weaponGO != null){
			
			// Placed on the attack mount found by SetupWeaponMounts, offset 0.01 on local z, with
			// rotation and scale reset.
			weaponGO.transform.parent = weaponMountTransform;
			weaponGO.transform.localPosition = new Vector3(0.0f, 0.0f, 0.01f);
			weaponGO.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			weaponGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			VariableObject displayNameVar = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(ActorObj.Name + "WeaponDisplayName");
			// The weapon object needs a Weapon component for both the display name and the
			// Attacker.
			displayNameVar.SetValText(weaponGO.GetComponent<Weapon>().DisplayName);
			
			attacker.SetWeapon(weaponGO.GetComponent<Weapon>());
		}
	}
	
	public void SetUsingTorch(bool hasTorch){
		
		// Torch mode sets the animation flag and swaps the right-arm textures to the gripping set.
		characterAnimationController.IsTorch = hasTorch;
		SwapHandGraps(hasTorch);
	}
	
	public void SetCharacterModelPrefab(GameObject characterModelPrefab){
		
		GameObject modelGO = Instantiate<GameObject>(characterModelPrefab);
		modelGO.transform.parent = transform;
		modelGO.transform.localPosition = Vector3.zero;
		modelGO.transform.localEulerAngles = Vector3.zero;
		
		// strip "(Clone)"
		modelGO.name = modelGO.name.Remove(modelGO.name.Length - 7);
		
		characterAnimationController = modelGO.GetComponent<CharacterAnimationController>();
		SmoothMoves.BoneAnimation boneAnimation = modelGO.GetComponent<SmoothMoves.BoneAnimation>();
		characterAnimationController.SetBoneAnimation(boneAnimation);
		model = boneAnimation.gameObject;
		
		// This must follow parenting, since the mount points are searched among this object's
		// children, which now include the model.
		SetupWeaponMounts();
	}
	
	public void SwapHandGraps(bool isGrasping){
		
		string actorName = ActorObj.Name;
		// Texture names use the lowercased actor name, so "Cat" gives
		// "cat_arm_right_fingers_default", while the atlas argument keeps the original case.
		string fingersDefault = actorName.ToLower() + "_arm_right_fingers_default";
		string fingersAttack = actorName.ToLower() + "_arm_right_fingers_attack";
		string bottomDefault = actorName.ToLower() + "_arm_right_bottom_default";
		string bottomAttack = actorName.ToLower() + "_arm_right_bottom_attack";
		
		if(isGrasping){
			characterAnimationController.BoneAnimation.SwapTexture(actorName, fingersDefault, actorName, fingersAttack);
			characterAnimationController.BoneAnimation.SwapTexture(actorName, bottomDefault, actorName, bottomAttack);
		}
		else{
			// Releasing the grip restores the bones' own textures instead of swapping back by
			// name.
			characterAnimationController.BoneAnimation.RestoreBoneTexture("Fingers");
			characterAnimationController.BoneAnimation.RestoreBoneTexture("Arm_Right_Bottom");
		}
	}
	
	public void SetSkeletonState(bool isSkeleton){
		
		Debug.LogError("Add loading of skeleton state of survivor");
	}
	
	private void SetupWeaponMounts(){
		
		Transform[] children = gameObject.GetComponentsInChildren<Transform>();
		if(children != null){
			// If several children share a mount name, the last one visited wins; a name that is
			// not found leaves that field as it was.
			foreach(Transform child in children){
				if(child.name == WEAPON_MOUNTPOINT_NAME){
					weaponMountTransform = child;
				}
				if(child.name == DEFAULT_MOUNTPOINT_NAME){
					defaultMountTransform = child;
				}
				if(child.name == HAND_MOUNTPOINT_NAME){
					handMountTransform = child;
				}
				if(child.name == HEAD_MOUNTPOINT_NAME){
					headMountTransform = child;
				}
			}
		}
	}
	
	public void SetName(){
		
		survivorVoice.SetUpSurvivorMurmur(ActorObj.Name);
		
		if(ActorObj.IsPlayer){
			gameObject.name = "player";
			gameObject.AddComponent<UniqueWorldElement>();
		}
		
		gameObject.name = ActorObj.Name;
		gameObject.AddComponent<UniqueWorldElement>();
	}
	
	protected override void MovementPhaseChange(){
		
		base.MovementPhaseChange();
		
		if(IsPlayer && navMeshObstacle != null){
			// The obstacle is on whenever the agent is off or not driving the position, so the
			// player still blocks other agents at those times.
			navMeshObstacle.enabled = !navMeshAgent.enabled || !navMeshAgent.updatePosition;
		}
	}
	
	protected override void MovementUpdate(){
		
		base.MovementUpdate();
		
		// The clamp runs only for the player in the Default phase, with movement enabled and the
		// camera shift fully on.
		if(IsPlayer && IsMovementEnabled && MovementPhase == MovementController.MovementPhases.Default && cameraController.IsShiftFullyEnabled){
			
			bool isOutOfBounds = false;
			Vector3 clampedPos = transform.position;
			Rect bounds = cameraController.GetCollisionCameraAreaBounds(transform.position);
			
			bool isPastRight = false;
			bool isPastLeft = false;
			bool isPastTop = false;
			bool isPastBottom = false;
			
			// X is clamped on either side, but z only toward the side the player is trying to
			// move, so walking back away from the top or bottom edge is never held.
			if(transform.position.x > bounds.xMax - AREA_BOUND_RIGHT_LEFT_BUFFER){
				clampedPos.x = bounds.xMax - AREA_BOUND_RIGHT_LEFT_BUFFER;
				isOutOfBounds = true;
				isPastRight = true;
			}
			else if(transform.position.x < bounds.xMin + AREA_BOUND_RIGHT_LEFT_BUFFER){
				clampedPos.x = bounds.xMin + AREA_BOUND_RIGHT_LEFT_BUFFER;
				isOutOfBounds = true;
				isPastLeft = true;
			}
			
			if(DesiredVelocity.z > 0.0f){
				if(transform.position.z > bounds.yMax - AREA_BOUND_TOP_BUFFER){
					clampedPos.z = bounds.yMax - AREA_BOUND_TOP_BUFFER;
					isOutOfBounds = true;
					isPastTop = true;
				}
			}
			else if(DesiredVelocity.z < 0.0f){
				if(transform.position.z < bounds.yMin + AREA_BOUND_BOTTOM_BUFFER){
					clampedPos.z = bounds.yMin + AREA_BOUND_BOTTOM_BUFFER;
					isOutOfBounds = true;
					isPastBottom = true;
				}
			}
			
			if(isOutOfBounds){
				
				// Besides the small push back inward, MoveOffset snaps straight to the clamped
				// point: with x at 9.8 and a limit of 9.5, the offset is -0.3 on x.
				float pushForce = 0.1f;
				
				if(isPastRight){
					ApplyAdditionalImpactForce(Vector3.left * pushForce);
				}
				else if(isPastLeft){
					ApplyAdditionalImpactForce(Vector3.right * pushForce);
				}
				
				if(isPastTop){
					ApplyAdditionalImpactForce(Vector3.back * pushForce);
				}
				else if(isPastBottom){
					ApplyAdditionalImpactForce(Vector3.forward * pushForce);
				}
				
				MoveOffset(clampedPos - transform.position);
			}
		}
	}
	
	public void DialogDisplayed(DialogEntryObject entry){
		
		// Empty dialogue text does nothing. Text of just "..." animates the face with false passed
		// and plays no voice.
		if(entry.DialogueText != string.Empty){
			
			string mood = string.Empty;
			if(entry.Mood != string.Empty){
				mood = entry.Mood.ToLower();
			}
			
			if(entry.DialogueText.Trim() == "..."){
				SurvivorAnimController.AnimateFace(mood, false);
			}
			else{
				survivorVoice.PlayVoice(entry.Mood.ToLower());
				SurvivorAnimController.AnimateFace(mood, true);
			}
		}
	}
	
	public void DialogFinished(){
		
		// "stop" as the mood ends the face animation.
		SurvivorAnimController.AnimateFace("stop", true);
		survivorVoice.StopVoice();
	}
	
	public void InitiateInteract(Interactable interactable){
		
		if(interactable != null){
			interactable.Perform(this);
		}
	}
	
	public void DoDraggableEvent(DraggableItemInteractable item, bool pickedUp){
		
		// The drag animation flag is set before listeners run.
		if(pickedUp){
			SurvivorAnimController.IsDragging = true;
			if(OnPickedUpDraggable != null){
				OnPickedUpDraggable(item);
			}
		}
		else{
			SurvivorAnimController.IsDragging = false;
			if(OnDroppedDraggable != null){
				OnDroppedDraggable(item);
			}
		}
	}
	
	public void MoveToAndInteract(Interactable target){
		
		Debug.Log("MoveToAndInteract: " + ActorObj.Name + " -> " + target.gameObject.name);
		
		// This fixed 2-unit reach is separate from generalInteractionRange.
		float requiredRange = 2.0f;
		interactWhenInRange = target;
		MovementComplexController mcc = GetComponent<MovementComplexController>();
		
		if(Vector3.Distance(target.transform.position, transform.position) <= requiredRange){
			// When already in reach, the interaction still goes through InteractInRange, one frame
			// later.
			StartCoroutine(WaitFrameAndThenInteractInRange(mcc));
		}
		else{
			mcc.SetTargetFollowAndStop(target.transform, requiredRange);
			// DidReachInteractRequiredRange removes this handler when it fires.
			mcc.OnTargetReached += DidReachInteractRequiredRange;
		}
	}
	
	private void DidReachInteractRequiredRange(MovementComplexController mcc){
		
		mcc.OnTargetReached -= DidReachInteractRequiredRange;
		InteractInRange(mcc);
	}
	
	private IEnumerator WaitFrameAndThenInteractInRange(MovementComplexController mcc){
		
		yield return null;
		InteractInRange(mcc);
	}
	
	private void InteractInRange(MovementComplexController mcc){
		
		// This also covers the in-range path, where no handler was added; removing a delegate that
		// is not subscribed leaves the event unchanged.
		mcc.OnTargetReached -= DidReachInteractRequiredRange;
		mcc.StopMovingToTarget();
		mcc.LookAtPosition(interactWhenInRange.transform.position);
		// DoPerform reads interactWhenInRange 0.5 s of real time later, so a new MoveToAndInteract
		// in between changes which target is performed.
		TimeManager.InvokeRealtime(DoPerform, 0.5f);
	}
	
	private void DoPerform(){
		
		interactWhenInRange.Perform(this);
	}
}
