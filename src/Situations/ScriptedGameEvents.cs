/*
 * Carries out a scripted game event, chosen by an event type and a string parameter, by routing it
 * to a handler that drives screen fades, camera effects, weather, survivors, UI dialogs or world
 * variables. ExecuteGameEvent stores the type in the shared static lastType before dispatching,
 * and SendCompleteEvent later reports that stored type to OnGameEventCompleted subscribers. Some
 * handlers raise completion at once, fades raise it from GoTween completion handlers after their
 * delay and duration, and the rest raise nothing. Because lastType is overwritten on every call, a
 * delayed fade completion reports whichever type was executed most recently.
 */
namespace Situations
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Scripted game events.
	/// </summary>
	/// <remarks>
	///
	/// This script contains the definitions for game events
	/// </remarks>
	public class ScriptedGameEvents
	{
		/// <summary>
		/// Global callback event 
		/// </summary>
		public static Action<GameEventSituationActionObject.GameEventTypes> OnGameEventCompleted;

		// Local to this object only
		private static GameEventSituationActionObject.GameEventTypes lastType;

		/// <summary>
		/// Executes the game event.
		/// </summary>
		/// <param name="gameEventType">Game event type.</param>
		/// <param name="parameter">Parameter.</param>
		public static void ExecuteGameEvent(GameEventSituationActionObject.GameEventTypes gameEventType, string parameter)
		{
			// Recorded before dispatch so that completion callbacks, including ones fired seconds
			// later by tweens, can report this type.
			lastType = gameEventType;

			switch( gameEventType )
			{
			case GameEventSituationActionObject.GameEventTypes.PlayerDrunkEffect:
			{
				PlayerDrunkEffect(parameter);
				break;
			}

			// Full screen fade out
			case GameEventSituationActionObject.GameEventTypes.FadeScreenToBlack:
			{
				FadeScreenToBlack();
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.FadeScreenToBlackFast:
			{
				FadeScreenToBlackFast();
				break;
			}
			// Full screen fade in
			case GameEventSituationActionObject.GameEventTypes.FadeScreenFromBlack:
				{
					FadeScreenFromBlack(parameter);
					break;
				}
			case GameEventSituationActionObject.GameEventTypes.FadeScreenFromBlackFast:
				{
					FadeScreenFromBlackFast();
					break;
				}
			case GameEventSituationActionObject.GameEventTypes.CloseAllDialogs:
				{
					CloseAllDialogs();
					break;
					}
			case GameEventSituationActionObject.GameEventTypes.ShowFullscreenMessage:
			{
				ShowFullscreenMessage(parameter);
				break;
			}
			// Full screen black due to time skip
			case GameEventSituationActionObject.GameEventTypes.SnapScreenToBlack:
			{
				SnapScreenToBlack();
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.PlaySound:
			{
				PlaySound(parameter);
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.SetRemainingTorchConversations:
			{
				SetRemainingTorchConversations(parameter);
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.SurvivorFrozenMaterial:
			{
				SetSurvivorFrozenMaterial(parameter);
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.Weather:
			{
				// The parameter string is handed to the weather manager unchanged.
				GlobalStorage.Instance.WorldData.WeatherManager.SetWeatherType(parameter);
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.ConvertDeadSurvivorsToSkeletons:
			{
				// Only survivors whose actor is dead are switched to the skeleton state; living
				// ones are left untouched.
				for( int i = 0; i < GlobalStorage.Instance.WorldData.Survivors.Count; ++i )
				{
					if( GlobalStorage.Instance.WorldData.Survivors[i].ActorObj.IsDead )
					{
						GlobalStorage.Instance.WorldData.Survivors[i].SetSkeletonState(true);
					}
				}
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.EndGame:
			{
				// Looks up the scene's GameLogic at call time; if none exists, only an error is
				// logged and the game does not end.
				GameLogic gameLogic = (GameLogic)GameObject.FindObjectOfType(typeof(GameLogic));

				if( gameLogic != null )
				{
					gameLogic.GameEnd();
				}
				else
				{
					Debug.LogError("Unable to find gamelogic");
				}
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.Lightning:
			{
				// Only these three names reach Enum.Parse, which would throw on an unknown name;
				// any other parameter, including an empty one, uses the static
				// WeatherManager.WeatherType instead.
				if( parameter == "Normal" || parameter == "Rain" || parameter == "Storm" )
				{
					WeatherManager.WeatherTypes type = (WeatherManager.WeatherTypes)Enum.Parse(typeof(WeatherManager.WeatherTypes), parameter);
					GlobalStorage.Instance.WorldData.WeatherManager.DoLightning(type);
				}
				else
				{
					GlobalStorage.Instance.WorldData.WeatherManager.DoLightning( WeatherManager.WeatherType );
				}
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.GenerateRandomCatName:
			{
				GenerateRandomCatName();
				break;
			}
			case GameEventSituationActionObject.GameEventTypes.VogEffect:
			{
				int num = 0;

				// A non-numeric parameter becomes 0, which turns motion blur off; for example "2"
				// gives blur 0.75 without smart mode.
				if (!int.TryParse( parameter, out num)) 
				{
						num = 0;
				}

				SetMotionBlur(num);
				break;
			}

			default:
			{
				Debug.LogError( "Unsupported Game Event Type:" + gameEventType );
				break;
			}
			}
		}

		private static void PlayerDrunkEffect(string parameter)
		{
			// The comparison with "false" ignores case, so any other text, including "true" or an
			// empty string, begins the drunk effect.
			if (parameter.ToLower() == bool.FalseString.ToLower()) 
			{	
				CameraEffectsController cameraEffectsController = (CameraEffectsController)GameObject.FindObjectOfType(typeof(CameraEffectsController));

				cameraEffectsController.EndDrunkCameraEffect();		
			} 
			else 
			{
				CameraEffectsController cameraEffectsController = (CameraEffectsController)GameObject.FindObjectOfType(typeof(CameraEffectsController));

				cameraEffectsController.BeginDrunkCameraEffect();
			}
		}

		private static void SetMotionBlur(int intensity)
		{
			float blur = 0f;
			bool smart = false;

			// The mapping is 0 ends the blur and returns, 1 gives 0.25 plain, 2 gives 0.75 plain,
			// and 3 gives 0.75 smart.
			if (intensity == 0) 
			{
				CameraEffectsController cameraEffectsController = (CameraEffectsController)GameObject.FindObjectOfType(typeof(CameraEffectsController));
				cameraEffectsController.EndMotionBlur();
				return;
			} 
			else if (intensity == 1) 
			{
				blur = .25f;
				smart = false;
			} 
			else if (intensity == 2) 
			{
				blur = .75f;
				smart = false;
			} 
			else if (intensity == 3) 
			{
				blur = .75f;
				smart = true;
			} 
			else 
			{
				// An unknown intensity still falls through to BeginMotionBlur with the defaults,
				// blur 0 and smart false.
				Debug.LogError ("Unknown motion blur intensity:" + intensity);
			}

			CameraEffectsController cameraEffectsController2 = (CameraEffectsController)GameObject.FindObjectOfType(typeof(CameraEffectsController));
			cameraEffectsController2.BeginMotionBlur (blur, smart);
		}

		private static void PlaySound(string s)
		{
			Debug.Log("play sound: " + s);

			Debug.LogError("PlaySound not implemented");
		}

		private static void SetRemainingTorchConversations(string n)
		{
			// int.Parse throws a FormatException if the parameter is not an integer.
			int numConversations = int.Parse(n);

			TorchManager torch = GameObject.FindObjectOfType<TorchManager>();

			torch.SetConversationsRemaining(numConversations);
		}

		private static void SetSurvivorFrozenMaterial(string n)
		{
			// The same parameter serves as the world element ID and as the name of the child
			// object whose renderer is changed; if no element is found, nothing happens.
			GameObject survivorObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(n);
			if (survivorObj != null)
			{
				GameObject egg = survivorObj.transform.FindChild(n).gameObject;
				Renderer renderer = egg.GetComponent<Renderer>();

				Material frozenMat = (GameObject.FindObjectOfType(typeof(GameLogic)) as GameLogic).GetSurvivorFrozenMaterial(n);

				// Every one of the three material slots is replaced with the same frozen material.
				renderer.materials = new Material[] { frozenMat, frozenMat, frozenMat };
			}
		}

		private static void SnapScreenToBlack()
		{
			// Sets full opacity instantly with no tween and raises no completion event.
			FullscreenMessage fsm = (GameObject.FindObjectOfType(typeof(UIManager)) as UIManager).FullscreenMessage;
			fsm.EnableBackgroundClear();
			fsm.SetBackgroundAlpha(255);
		}

		private static void FadeScreenToBlack()
		{
			FullscreenMessage fsm = (GameObject.FindObjectOfType(typeof(UIManager)) as UIManager).FullscreenMessage;
			fsm.EnableBackgroundClear();

			// Black is reached 3.4 seconds after the call, a 1 second delay plus 2.4 seconds of
			// fade, and only then is completion raised; the music fade starts at once.
			GoTween tween = Go.to (fsm.BackgroundMat, 2.4f, new GoTweenConfig()
				.materialColor (Color.black, "_Color", false)
				.setDelay(1f));

			tween.setOnCompleteHandler(SendCompleteEvent);

			Debug.Log("Stopping music");

			AudioManager.Instance.StopMusic(3f);
		}

		private static void FadeScreenToBlackFast()
		{

			FullscreenMessage fsm = (GameObject.FindObjectOfType(typeof(UIManager)) as UIManager).FullscreenMessage;
			fsm.EnableBackgroundClear();

			// Same as the slow fade, but completion comes after 1.5 seconds.
			GoTween tween = Go.to (fsm.BackgroundMat, 0.5f, new GoTweenConfig()
				.materialColor (Color.black, "_Color", false)
				.setDelay(1f));

			tween.setOnCompleteHandler(SendCompleteEvent);

			Debug.Log("Stopping music");
		}

		private static void FadeScreenFromBlack( string dayNumStr)
		{
			FullscreenMessage fsm = (GameObject.FindObjectOfType(typeof(UIManager)) as UIManager).FullscreenMessage;

			int dayNum = 1;
			int dayNumEnd = -1;

			float delay = 1;

			// The parameter takes one of three forms. Empty shows no day counter, so the delay is
			// 1. "3" shows day 3, so the delay is 1 + 2.5 = 3.5. "2-5" cycles days 2 to 5, so the
			// delay is 1 + 6 + 2.5 = 9.5. The split keeps only its first two parts.
			if (dayNumStr != string.Empty) {

				if (dayNumStr.Contains ("-")) {
					string[] split = dayNumStr.Split (new char[] { '-' });
					dayNum = int.Parse (split [0]);
					dayNumEnd = int.Parse (split [1]);
				} else {
					dayNum = int.Parse (dayNumStr);
				}

				if (dayNumEnd < 0) {
					fsm.StartCoroutine (fsm.FadeInAndFadeOutDayNum (dayNum));
				} else {
					fsm.StartCoroutine (fsm.FadeInFadeOutDayNumCycleUntil (dayNum, dayNumEnd));
					delay += 6f;
				}

				delay += 2.5f;
			}

			// Fades to fully transparent black over 2.4 seconds after the computed delay, then
			// FinishFadeIn hides the overlay.
			GoTween tween = Go.to (fsm.BackgroundMat, 2.4f, new GoTweenConfig()
				.materialColor (new Color ( 0, 0, 0, 0), "_Color", false)
				.setDelay (delay));
			
			tween.setOnCompleteHandler(FinishFadeIn);
		}
		

		private static void FadeScreenFromBlackFast()
		{
			FullscreenMessage fsm = (GameObject.FindObjectOfType(typeof(UIManager)) as UIManager).FullscreenMessage;
			GoTween tween = Go.to (fsm.BackgroundMat, 0.5f, new GoTweenConfig()
				.materialColor (new Color ( 0, 0, 0, 0), "_Color", false)				
				.setDelay(1f));

			tween.setOnCompleteHandler(FinishFadeIn);
		}
		
		private static void ShowFullscreenMessage(string message)
		{
			FullscreenMessage fsm = (GameObject.FindObjectOfType(typeof(UIManager)) as UIManager).FullscreenMessage;
			fsm.SetMessageText(message);

			// Completion is raised immediately, before the go-back-to-title message is set,
			// because no tween is involved.
			SendCompleteEvent( null );

			fsm.SetGoBackToTitleScreenMessage();

		}

		private static void CloseAllDialogs()
		{
			(GameObject.FindObjectOfType(typeof(UIManager)) as UIManager).WorldUIOverlayManager.CloseAllDialog();
			SendCompleteEvent( null );
		}

		/// <summary>
		/// Hides the day counter and the whole fullscreen message object, tolerating a missing
		/// UIManager or message, and raises completion in every case.
		/// </summary>
		private static void FinishFadeIn(AbstractGoTween a)
		{
			UIManager uiManager = (GameObject.FindObjectOfType(typeof(UIManager)) as UIManager);

			if( uiManager != null )
			{
				FullscreenMessage fsm = uiManager.FullscreenMessage;			

				if( fsm != null )
				{
					fsm.dayCounterTextMeshPro.gameObject.SetActive(false);
					fsm.gameObject.SetActive(false);
				}
			}			

			SendCompleteEvent(a);
		}

		/// <summary>
		/// The tween argument is ignored; the signature only lets this method serve as a GoTween
		/// completion handler, and direct callers pass null.
		/// </summary>
		private static void SendCompleteEvent(AbstractGoTween a)
		{
			if( OnGameEventCompleted != null )
			{
				OnGameEventCompleted(lastType);
			}
			
		}

		private static void GenerateRandomCatName()
		{
			string[] names = new string[]{"Taswell", "Maladroite", "Kai", "Ingrid", "Doby", "Bmac", "Bruce"};

			// The int overload of Random.Range excludes the upper bound, so the index runs from 0
			// to 6.
			string pickedCat = names[ UnityEngine.Random.Range(0, names.Length) ];

			VariableObject catName = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("CatName");
			// A name that was already set is kept, so repeating this event does not rename the
			// cat.
			if( !catName.WasSet )
			{
				catName.SetValText(pickedCat);
			}
		}
	}
}
