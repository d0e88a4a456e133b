/*
 * Play-mode tests of the Game scene's world objects. Some tests start a new game through
 * StoryTests.StartFromMenu, and others build bare objects with SceneKit's Obj, Add and Set,
 * sometimes inside PlayerLoop.Build. Each test then advances the session with scripted waits or
 * key holds and asserts on the resulting component state.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using Play;
using SmoothMoves;
using UnityEngine;
using Xunit;
using static Play.SceneKit;

namespace Game.Tests
{
	/// <summary>The Game scene's world: injuries, the areas the guide points to, what animals see, and the things built from the game's parts.</summary>
	public class WorldTests
	{
		/// <summary>
		/// Reads the survivor's injury state from the "isInjured" bool of its animation FSM. Single
		/// throws unless exactly one bool has that name.
		/// </summary>
		static bool Injured(string survivor)
		{
			InjuryController injuries = GameObject.Find(survivor).GetComponent<InjuryController>();
			return injuries.CharacterAnimationController.fsm.FsmVariables.BoolVariables.Single(b => b.Name == "isInjured").Value;
		}

		[Fact]
		public void TheDaysInjuryIsOnItsSurvivorOnlyWhileItsDaysLast()
		{
			using (GameSession session = new GameSession(false))
			{
				StoryTests.StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, "wait 2");
				Assert.True(Injured("George"));
				Assert.False(Injured("Steve"));

				// Day 3 is past both of George's injuries, so reapplying puts his state back.
				GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("DayNum").SetValNumber(3);
				// Forces the injuries to be applied again against the DayNum just set, so the
				// assertion sees the day-3 state.
				GameObject.Find("George").GetComponent<InjuryController>().InternalForceInjuries();
				Assert.False(Injured("George"));
			}
		}

		[Fact]
		public void TheGuideShowsItsArrowOnlyWhileThePlayerIsOutsideTheSpring()
		{
			using (GameSession session = new GameSession(false))
			{
				StoryTests.StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, "wait 2");
				GuideArrow guide = UIManager.instance.guideArrows.Single(g => g.TargetName == "spring");
				Transform player = GlobalStorage.Instance.WorldData.PlayerSurvivor.transform;
				Assert.True(guide.arrowTransform.gameObject.activeSelf);

				// Three seconds of holding right lands the player between 34.5 and 37.5, which
				// counts as inside the spring, so the arrow hides. Two more seconds takes her past
				// 38 and out of it again.
				session.Run("hold RightArrow 3");
				Assert.InRange(player.position.x, 34.5f, 37.5f);
				Assert.False(guide.arrowTransform.gameObject.activeSelf);

				session.Run("hold RightArrow 2");
				Assert.True(player.position.x > 38f);
				Assert.True(guide.arrowTransform.gameObject.activeSelf);

				// Back in the spring, then pointed at George, who is in view: he is neared at once.
				session.Run("hold LeftArrow 2");
				string neared = null;
				// The handler is attached before the target is set, so a notification raised at
				// once is still captured. The expected name is lower case even though the object
				// is "George".
				guide.OnNearedTarget += n => neared = n;
				guide.SetTargetFromGameobject(GameObject.Find("George"));
				session.Run("wait 0.2");
				Assert.Equal("george", neared);
			}
		}

		[Fact]
		public void AnAnimalSeesOnlyAheadAndWithinItsRangeAndCountsAUnitOfTwoCollidersOnce()
		{
			using (GameSession session = new GameSession(false))
			{
				SurroundingAwareness eyes = PlayerLoop.Build(() =>
				{
					// With a visible range of 2 and an audible range of 5, z = 3 can be heard but
					// not seen, and z = 10 is beyond both.
					SurroundingAwareness a = Obj("Boar").AddComponent<SurroundingAwareness>().Set("audibleRange", 5f).Set("visibleRange", 2f);
					a.InternalSetAwarenessFlagMask(WorldUnit.UnitTypes.Player);
					// One trigger sphere serves as the source for both surrounding and
					// direct-impact events.
					a.surroundingTriggerEvents = a.directImpactTriggerEvents = Add<TriggerEvents>("Sphere", a.transform);
					a.surroundingTriggerEvents.gameObject.AddComponent<SphereCollider>().isTrigger = true;
					return a;
				});
				// Turned a quarter about the vertical axis, its left (where it looks) is +z.
				eyes.transform.eulerAngles = new Vector3(0f, 90f, 0f);
				GameObject rita = Obj("Rita");
				rita.AddComponent<Rigidbody>();
				rita.AddComponent<WorldUnit>().Set("unitType", WorldUnit.UnitTypes.Player);
				// Body and Head are two colliders under one rigidbody and one WorldUnit. The Head
				// is offset one unit up so the two stay distinct.
				Obj("Body", rita.transform).AddComponent<BoxCollider>();
				Obj("Head", rita.transform).AddComponent<BoxCollider>().center = Vector3.up;
				int seen = 0, unseen = 0;
				eyes.OnVisibleStart += u => seen++;
				eyes.OnVisibleEnd += u => unseen++;

				// Behind it, then ahead beyond the visible range: not seen. Ahead within it: seen once; gone: lost once.
				rita.transform.position = new Vector3(0f, 0f, -1.5f);
				session.Run("wait 0.2");
				rita.transform.position = new Vector3(0f, 0f, 3f);
				session.Run("wait 0.2");
				Assert.Equal(0, seen);
				rita.transform.position = new Vector3(0f, 0f, 1.5f);
				session.Run("wait 0.2");
				rita.transform.position = new Vector3(0f, 0f, 10f);
				session.Run("wait 0.2");
				// Traced: z = -1.5 is behind, z = 3 is out of range, z = 1.5 is seen once even
				// with two colliders, and z = 10 is lost once.
				Assert.Equal(1, seen);
				Assert.Equal(1, unseen);
			}
		}

		[Fact]
		public void AModelGivenAnotherBoneAnimationRelaysOnlyThatAnimationsTriggers()
		{
			using (GameSession session = new GameSession(false))
			{
				CharacterAnimationController rita = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Survivors/Rita")).GetComponent<CharacterAnimationController>();
				BoneAnimation george = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Survivors/George")).GetComponent<BoneAnimation>();
				List<Transform> relayed = new List<Transform>();
				rita.OnAnimationUserTrigger += t => relayed.Add(t.spriteTransform);
				// From here Rita's controller should relay triggers from George's bone animation
				// only. Triggers from her own Rita_melee must not show up in the list.
				rita.SetBoneAnimation(george);
				george.Play("George_melee");
				rita.GetComponent<BoneAnimation>().Play("Rita_melee");
				session.Run("wait 1");
				Assert.NotEmpty(relayed);
				Assert.All(relayed, t => Assert.Same(george.transform, t));
			}
		}

		[Fact]
		public void AMoverWithoutANavigationAgentTakesAPercentageOfItsSpeed()
		{
			using (GameSession session = new GameSession(false))
			{
				GameObject crab = Obj("Crab");
				crab.AddComponent<CharacterController>();
				MovementComplexController mover = crab.AddComponent<MovementComplexController>();
				// The crab has a CharacterController and no navigation agent, so the percentage is
				// applied through the mover's own movementSpeed field.
				mover.SetPercentageOfMovementSpeed(50f);
				Assert.Equal(1f, mover.movementSpeed);
			}
		}

		[Fact]
		public void AnOccludableOfTwoSpritesHidesBothShadowPlanesOnceOpaqueAgain()
		{
			using (GameSession session = new GameSession(false))
			{
				Occludable rock = PlayerLoop.Build(() =>
				{
					Occludable o = Obj("Rock").AddComponent<Occludable>();
					Renderer[] visuals = { Add<tk2dSprite>("Top", o.transform).GetComponent<Renderer>(), Add<tk2dSprite>("Bottom", o.transform).GetComponent<Renderer>() };
					foreach (Renderer visual in visuals)
					{
						visual.sharedMaterial = Resources.Load<Material>("Rock");
					}
					// An empty collider array is passed rather than leaving the field unset.
					return o.Set("visuals", visuals).Set("occludeColliders", new Collider[0]);
				});
				rock.SetIsTransparent(true);
				session.Run("wait 0.5");
				rock.SetIsTransparent(false);
				session.Run("wait 0.5");
				// Shadow planes are found by name among the children, and two are expected, one
				// per sprite.
				Renderer[] planes = rock.GetComponentsInChildren<Renderer>().Where(r => r.name == "shadowPlane").ToArray();
				Assert.Equal(2, planes.Length);
				Assert.DoesNotContain(planes, p => p.enabled);
			}
		}

		[Fact]
		public void AnItemDroppedWithItsItemSetBeforeStartShowsOneCopy()
		{
			using (GameSession session = new GameSession(false))
			{
				StoryTests.StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, "wait 2");
				DroppedItemInteractable meat = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/DroppedItem")).GetComponent<DroppedItemInteractable>();
				// The item is set before the object's first Start runs. The wait lets Start run,
				// and Single checks that it did not add a second copy.
				meat.SetAndCreateItem(Resources.Load<PickupableItem>(GamePrefabs.MeatPath));
				session.Run("wait 0.2");
				Assert.Single(meat.GetComponentsInChildren<PickupableItem>());
			}
		}
	}
}
