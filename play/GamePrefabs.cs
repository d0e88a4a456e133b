using System.Collections.Generic;
using HutongGames.PlayMaker;
using SmoothMoves;
using UnityEngine;
using static Play.SceneKit;

namespace Play
{
	/// <summary>The prefabs the game loads by path.</summary>
	public static class GamePrefabs
	{
		// GameLogic's npcPrefab and WorldUIOverlayManager's interactArrowPrefab, which the Game scene links.
		public const string SurvivorPath = "Prefabs/SurvivorNPC";
		public const string InteractArrowPath = "Prefabs/UI/InteractArrow";
		// The level's boar model and the meat it gives when looted, which the Game scene links.
		public const string BoarPath = "Prefabs/Animals/Boar";
		public const string MeatPath = "Prefabs/Items/MeatItem";

		/// <summary>
		/// Each name gets a model prefab at "Prefabs/Survivors/&lt;name&gt;".
		/// </summary>
		static readonly string[] Survivors = { "Rita", "George", "Jolene", "Steve", "Teddy", "Garrett" };

		// The FSM's bool variables, each one CharacterAnimationController looks up.
		static readonly string[] FsmBools = { "isDefaultState", "isDeadState", "isSittingState", "isSleepingState", "isLiftingState",
			"isGraspingState", "isSwimmingState", "isMoving", "isDragging", "isInjured", "isEating", "isTorch", "isRummaging",
			"isClimbing", "isTied", "isForceAnimNoBlending" };

		// FSM event → clip suffix; the clips are "<Name>_<suffix>".
		static readonly string[,] EventClips = { { "Melee", "melee" }, { "Throw", "throw" }, { "Pick", "pick" }, { "Pickup", "pickup" },
			{ "DefendSuccess", "defendSuccess" }, { "DefendFailure", "defendFailure" }, { "EquipWeapon", "equip" }, { "ShowWeapon", "equip" },
			{ "UnequipWeapon", "unequip" }, { "HideWeapon", "unequip" }, { "Death", "death" } };

		public static void Register()
		{
			PlayerLoop.RegisterPrefab(SurvivorPath, Survivor);
			PlayerLoop.RegisterPrefab(InteractArrowPath, InteractArrow);
			foreach (string name in Survivors)
			{
				// Since C# 5 each foreach iteration has its own name variable, so every lambda
				// builds its own survivor's model.
				PlayerLoop.RegisterPrefab("Prefabs/Survivors/" + name, () => Model<SurvivorAnimationController>(name));
			}
			PlayerLoop.RegisterPrefab(BoarPath, () => Model<BoarAnimationController>("Boar"));
			PlayerLoop.RegisterPrefab(MeatPath, () => Obj("MeatItem").AddComponent<PickupableItem>().Set("physicsColliders", new Collider[0]).gameObject);
			PlayerLoop.RegisterPrefab("Prefabs/Weapons/MetalDetectorWeapon", MetalDetector);
			PlayerLoop.RegisterPrefab("Prefabs/Weapons/SpearWeapon", Spear);
			PlayerLoop.RegisterPrefab("Prefabs/Items/DroppedItem", DroppedItem);
		}

		// The survivor GameLogic spawns for each actor; its model comes from the actor's prefab.
		static GameObject Survivor()
		{
			GameObject root = Obj("SurvivorNPC");
			BoxCollider body = root.AddComponent<BoxCollider>();
			body.center = new Vector3(0f, 1f, 0f);
			// The box is 0.6 wide, 2 tall and 0.4 deep, centred 1 up, so its bottom sits at the
			// root's origin (1 − 2 / 2 = 0).
			body.size = new Vector3(0.6f, 2f, 0.4f);
			// The player walks with it once its body collider is off, and it is what a trigger area feels.
			CharacterController walker = root.AddComponent<CharacterController>();
			walker.center = body.center;
			// Same centre as the box; a radius of 0.3 is half the box's 0.6 width.
			walker.radius = 0.3f;
			root.AddComponent<NavMeshAgent>().speed = 2f;
			NavMeshObstacle obstacle = root.AddComponent<NavMeshObstacle>();
			Transform focusContainer = Obj("FocusContainer", root.transform).transform;
			Transform focus = Obj("Focus", focusContainer).transform;
			// 2 up is the top of the body box (1 + 2 / 2).
			focus.localPosition = new Vector3(0f, 2f, 0f);
			GameObject stars = Obj("InjuryStars", root.transform);
			SurvivorVoice voice = root.AddComponent<SurvivorVoice>();
			voice.murmurSoundsByActor = new SurvivorMurmurSounds[0];
			SurvivorInteractable interactable = root.AddComponent<SurvivorInteractable>();
			interactable.focusPointTransform = focus;
			interactable.Set("interactionType", Interactable.InteractionTypes.Talk);
			SurvivorController survivor = root.AddComponent<SurvivorController>()
				.Set("interactable", interactable)
				.Set("survivorVoice", voice)
				.Set("navMeshObstacle", obstacle)
				.Set("requiredVisibilityTransform", focusContainer)
				.Set("primaryCollider", body)
				.Set("focusContainerTransform", focusContainer);
			// The interactable and the controller refer to each other, so this link has to wait
			// until both exist.
			interactable.Set("survivorController", survivor);
			root.AddComponent<Attacker>();
			root.AddComponent<Attackable>()
				.Set("impactPoints", new Transform[0])
				.Set("impactPointParentPath", new string[0])
				.Set("injuryStarsContainer", stars.transform)
				.Set("hitParticle", new ParticleSystem[0]);
			root.AddComponent<InjuryController>();
			return root;
		}

		// A survivor's or animal's look: its animation controller, FSM and bone animation, and the mount points SurvivorController finds by name.
		static GameObject Model<T>(string name) where T : CharacterAnimationController
		{
			GameObject root = Obj(name);
			// Its material is named after the model, as the day rewind screen finds a survivor's by name.
			root.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Models/" + name);
			BoneAnimation bones = root.AddComponent<BoneAnimation>();
			// Layer 0 holds body actions, layer 1 moods and layer 2 talking. Trigger times stay
			// inside each clip: melee lasts 0.7 s, with triggers at 0, 0.3 and 0.6.
			bones.clips = new List<BoneAnimationClip>
			{
				Clip(name, "idle", 1f, 0, WrapMode.Loop),
				Clip(name, "walk", 1f, 0, WrapMode.Loop),
				Clip(name, "walkHurt", 1f, 0, WrapMode.Loop),
				Clip(name, "melee", 0.7f, 0, WrapMode.Once, "showWeapon", 0f, "meleeImpact", 0.3f, "resetWeapon", 0.6f),
				Clip(name, "throw", 0.6f, 0, WrapMode.Once, "showWeapon", 0f, "throwRelease", 0.3f),
				Clip(name, "pick", 0.5f, 0, WrapMode.Once),
				Clip(name, "pickup", 0.5f, 0, WrapMode.Once),
				Clip(name, "defendSuccess", 0.4f, 0, WrapMode.Once),
				Clip(name, "defendFailure", 0.4f, 0, WrapMode.Once),
				Clip(name, "equip", 0.3f, 0, WrapMode.Once, "showWeapon", 0.1f),
				Clip(name, "unequip", 0.3f, 0, WrapMode.Once, "hideWeapon", 0.1f),
				Clip(name, "death", 0.6f, 0, WrapMode.Once, "death", 0.5f),
				Clip(name, "happy", 1f, 1, WrapMode.Once),
				Clip(name, "sad", 1f, 1, WrapMode.Once),
				Clip(name, "angry", 1f, 1, WrapMode.Once),
				Clip(name, "surprised", 1f, 1, WrapMode.Once),
				Clip(name, "talk", 0.5f, 2, WrapMode.Loop),
				Clip(name, "talkStop", 0.2f, 2, WrapMode.Once)
			};
			PlayMakerFSM fsm = root.AddComponent<PlayMakerFSM>();
			fsm.FsmVariables.BoolVariables = System.Array.ConvertAll(FsmBools, b => new FsmBool(b));
			for (int i = 0; i < EventClips.GetLength(0); i++)
			{
				// For example, model Rita and event Melee map to "Rita_melee". Every suffix here
				// needs a matching clip above. EquipWeapon and ShowWeapon share "equip", and
				// UnequipWeapon and HideWeapon share "unequip".
				fsm.eventClips.Add(new PlayMakerFSM.EventClip { eventName = EventClips[i, 0], clipName = name + "_" + EventClips[i, 1] });
			}
			root.AddComponent<T>().fsm = fsm;
			root.GetComponent<T>().Set("boneAnimation", bones);
			Obj("weaponMountPointAttack", root.transform);
			Obj("weaponMountPointDefault", root.transform);
			Obj("handMountPoint", root.transform);
			Obj("Head", root.transform).transform.localPosition = new Vector3(0f, 1.8f, 0f);
			return root;
		}

		/// <summary>
		/// Triggers come in tag, time pairs: ("showWeapon", 0f, "meleeImpact", 0.3f) adds two.
		/// Times must be float values such as 0f, because a boxed int fails the cast. An odd count
		/// reads past the array's end.
		/// </summary>
		static BoneAnimationClip Clip(string model, string suffix, float length, int layer, WrapMode wrap, params object[] triggers)
		{
			BoneAnimationClip clip = new BoneAnimationClip { name = model + "_" + suffix, length = length, layer = layer, wrapMode = wrap };
			for (int i = 0; i < triggers.Length; i += 2)
			{
				clip.userTriggers.Add(new BoneAnimationUserTrigger { tag = (string)triggers[i], time = (float)triggers[i + 1] });
			}
			return clip;
		}

		static GameObject MetalDetector()
		{
			GameObject root = Obj("MetalDetectorWeapon");
			root.AddComponent<UniqueWorldElement>().Set("isManualListInclusion", true);
			MetalDetectorWeapon weapon = root.AddComponent<MetalDetectorWeapon>();
			weapon.Set("displayName", "Metal Detector");
			weapon.beepParticle = Add<ParticleSystem>("Beep", root.transform);
			weapon.detectParticle = Add<ParticleSystem>("Detect", root.transform);
			root.AddComponent<PickupableItem>().Set("physicsColliders", new Collider[0]);
			return root;
		}

		// Rita's weapon in the story data: it is thrown as a projectile and lies on the ground as a pickup.
		static GameObject Spear()
		{
			GameObject root = Obj("SpearWeapon");
			root.AddComponent<UniqueWorldElement>().Set("isManualListInclusion", true);
			root.AddComponent<Weapon>().Set("id", "Spear").Set("displayName", "Spear");
			root.AddComponent<Projectile>().enabled = false;
			root.AddComponent<PickupableItem>().Set("physicsColliders", new Collider[0]);
			return root;
		}

		static GameObject DroppedItem()
		{
			GameObject root = Obj("DroppedItem");
			root.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.4f, 0.6f);
			// A Rigidbody with default settings uses gravity, so the item's 0.6 × 0.4 × 0.6 box
			// falls onto whatever is below it.
			root.AddComponent<Rigidbody>();
			root.AddComponent<DroppedItemInteractable>().Set("interactionType", Interactable.InteractionTypes.Interact);
			return root;
		}

		// The prompt over an interactable: one sprite each for talk, interact and inspect.
		static GameObject InteractArrow()
		{
			InteractArrow arrow = Add<InteractArrow>("InteractArrow");
			arrow.talkObject = Add<tk2dSprite>("Talk", arrow.transform);
			arrow.interactObject = Add<tk2dSprite>("Interact", arrow.transform);
			arrow.inspectObject = Add<tk2dSprite>("Inspect", arrow.transform);
			return arrow.gameObject;
		}
	}
}
