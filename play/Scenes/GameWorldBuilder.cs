using UnityEngine;
using static Play.SceneKit;

namespace Play
{
	/// <summary>
	/// The level's light and the things the player uses, left of where the survivors start (x 30): a crate and the
	/// spot it goes to, a cactus, a shell to inspect, a spear on the ground and a boar to fight and loot.
	/// </summary>
	public static class GameWorldBuilder
	{
		public static void Build(Transform world)
		{
			// The clip is sampled at the game's hour, so it is 24 long.
			GameObject sky = Obj("DayNight", world);
			Animation hours = sky.AddComponent<Animation>();
			hours.clip = new AnimationClip { name = "DayNightCycle", length = 24f };
			hours.playAutomatically = false;
			DayNightCycleController cycle = sky.AddComponent<DayNightCycleController>();
			cycle.mainLight = Add<Light>("Sun", sky.transform);
			cycle.mainLight.type = LightType.Directional;
			cycle.fireLight = Add<Light>("Campfire", world);
			cycle.fireLight.transform.position = new Vector3(32f, 0.5f, 3f);
			cycle.fireIntensity = 0.6f;
			cycle.fogEnd = 60f;

			Animation palm = Add<Animation>("Palm", world);
			palm.transform.position = new Vector3(34f, 0f, 5f);
			palm.clip = new AnimationClip { name = "palm_sway", length = 2f, wrapMode = WrapMode.Loop };
			palm.AddClip(new AnimationClip { name = "palm_sway_rain", length = 2f, wrapMode = WrapMode.Loop }, "palm_sway_rain");
			palm.AddClip(new AnimationClip { name = "palm_sway_storm", length = 2f, wrapMode = WrapMode.Loop }, "palm_sway_storm");
			palm.gameObject.AddComponent<WeatherEnvironmentController>().Set("rainAnimSpeed", 2f).Set("stormAnimSpeed", 3f);

			DraggableItemInteractable crate = Thing<DraggableItemInteractable>("Crate", world, 26f, 0f, Interactable.InteractionTypes.Interact);
			crate.colliderToDisable = crate.GetComponent<Collider>();
			crate.groundPoint = Obj("GroundPoint", crate.transform).transform;
			GameObject spot = Obj("CrateSpot", world);
			spot.transform.position = new Vector3(22f, 0f, 0f);
			BoxCollider area = spot.AddComponent<BoxCollider>();
			area.isTrigger = true;
			area.size = new Vector3(2f, 1f, 2f);
			spot.AddComponent<TriggerEvents>();
			spot.AddComponent<DraggableItemDropZone>();
			spot.AddComponent<UniqueWorldElement>();

			// Its Awake sets no defaults, so the collider and focus point are given here.
			CactusInteractable cactus = Thing<CactusInteractable>("Cactus", world, 26f, 4f, Interactable.InteractionTypes.Interact);
			cactus.Set("interactableCollider", cactus.GetComponent<Collider>()).focusPointTransform = cactus.transform;
			cactus.fruitTransforms = new[] { Obj("Fruit1", cactus.transform).transform, Obj("Fruit2", cactus.transform).transform };
			Thing<InspectInteractable>("Shell", world, 33f, 4f, Interactable.InteractionTypes.Inspect);

			DroppedItemInteractable spear = Thing<DroppedItemInteractable>("Spear", world, 22f, -3f, Interactable.InteractionTypes.Interact);
			spear.gameObject.AddComponent<Rigidbody>();
			spear.Set("item", Resources.Load<PickupableItem>("Prefabs/Weapons/SpearWeapon"));

			// The fight's target: it is knocked back when hit, dies by its death clip's trigger, then can be looted.
			MovementComplexController boar = Thing<MovementComplexController>("Boar", world, 20f, -4f, Interactable.InteractionTypes.Interact);
			boar.gameObject.AddComponent<NavMeshAgent>().speed = 1.5f;
			boar.visualPrefab = Resources.Load<GameObject>(GamePrefabs.BoarPath);
			LootAttackable body = boar.gameObject.AddComponent<LootAttackable>()
				.Set("impactPoints", new Transform[0])
				.Set("impactPointParentPath", new string[0])
				.Set("injuryStarsContainer", Obj("InjuryStars", boar.transform).transform)
				.Set("hitParticle", new ParticleSystem[0]);
			boar.gameObject.AddComponent<LootInteractable>()
				.Set("spawnWhenKilled", new[] { Resources.Load<PickupableItem>(GamePrefabs.MeatPath) })
				.Set("enableOnAttackableDeath", body)
				.Set("interactionType", Interactable.InteractionTypes.Interact);
			boar.gameObject.AddComponent<WorldUnit>().Set("unitType", WorldUnit.UnitTypes.Animal);
		}

		// An object on the ground at (x, 0, z) with its collider, the component, and its ID.
		static T Thing<T>(string name, Transform world, float x, float z, Interactable.InteractionTypes type) where T : Component
		{
			GameObject go = Obj(name, world);
			go.transform.position = new Vector3(x, 0f, z);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 0.4f, 0f);
			box.size = new Vector3(0.8f, 0.8f, 0.8f);
			go.AddComponent<UniqueWorldElement>();
			T thing = go.AddComponent<T>();
			if (thing is Interactable)
			{
				thing.Set("interactionType", type);
			}
			return thing;
		}
	}
}
