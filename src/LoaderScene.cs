/*
 * Runs the start-up scene. Awake registers survivor prefabs with the preloader, reads command-line
 * arguments, resets the intro visuals and calls CheckDRM, which ends by calling BeginIntro, then
 * starts AlienFX. BeginIntro either jumps straight into the Game scene when a direct situation was
 * given, or plays the logo intro: a short wait, particles and three rising-pitch pops, then
 * MainMenu. Update paints every AlienFX light a default colour once that library reports it is
 * loaded. A StandaloneSecurity callback starts the intro on success and otherwise shows error
 * text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoaderScene : MonoBehaviour 
{

    [SerializeField]
	AudioSource audioSrc;

	[SerializeField]
	ParticleEmitter emitter;
	
	[SerializeField]
	Image logo;

	[SerializeField]
	TMPro.TextMeshPro errorTM;
	
	bool isAlienwareLightSetup;

	readonly bool ALLOW_DRM_IN_EDITOR_FOR_TESTING = false;

	void Awake()
	{
		Debug.Log("Steam Enabled");

		//Add Preloads
		PreloadItems();
		// Must run before CheckDRM, because CheckDRM reaches BeginIntro, which reads
		// LoadSituationDirect.
		CommandLineManager.LoadCommandlineArguments();
		
		// Runs first so the emitter is silent and the logo fully opaque before either intro path
		// begins.
		SetupIntro();
		CheckDRM();

		AlienFX.Startup();
	}

	void PreloadItems()
	{
		Preloader.Instance.AddPreloadedPrefab("Prefabs/Survivors/Rita");
		Preloader.Instance.AddPreloadedPrefab("Prefabs/Survivors/George");
		Preloader.Instance.AddPreloadedPrefab("Prefabs/Survivors/Jolene");
		Preloader.Instance.AddPreloadedPrefab("Prefabs/Survivors/Steve");
		Preloader.Instance.AddPreloadedPrefab("Prefabs/Survivors/Teddy");
		Preloader.Instance.AddPreloadedPrefab("Prefabs/Survivors/Garrett");

	}

	void Update()
	{
		if(isAlienwareLightSetup == false && AlienFX.isLoaded)
		{
			var lights = AlienFX.GetLightsByPosition(AlienFXManagedWrapper.LFX_Position.LFX_ALL);
			if(lights != null)
			{
				foreach(var light in lights)
				{
					light.color = DialogBubble.ALIENWARE_DEFAULT_LIGHT_COLOR;
				}
			}
		}
	}

	void SetupIntro()
	{
		emitter.emit = false;
		logo.color = new Color(1,1,1,1);
	}

	void BeginIntro()
	{
		// Any non-empty LoadSituationDirect skips the logo and loads Game with a testing setup for
		// Rita's story.
		if(CommandLineManager.LoadSituationDirect != string.Empty)
		{
			GameLogic.SetupFromMainMenu(GameLogic.GameLoadTypes.TestingDirect, StoryManager.StoryTypes.RitaStory);
			Application.LoadLevel("Game");
		}
		else
			StartCoroutine(WaitAndStartEffect());


	}

	IEnumerator FadeInLogo()
	{

		float alphaVal = 1f;
		
		logo.color = new Color(1,1,1,alphaVal);
		
		yield return null;
	}

	IEnumerator WaitAndStartEffect()
	{
		yield return null;

		// The volume is set one frame in, using the Sfx group's master volume percentage.
		audioSrc.volume = AudioManager.GetMasterVolumePercentage(AudioSourceHelper.AudioGroupType.Sfx);

		yield return new WaitForSeconds(0.5f);

		emitter.emit = true;
		
		// Both coroutines start together. The pops land at 0, 0.8 and 0.95 seconds and emission
		// stops near 1.95 seconds, while the scene changes at 2.5 seconds, about 3 seconds after
		// BeginIntro in total.
		StartCoroutine(PopEffect());
		
		StartCoroutine(WaitAndGoToMainMenu());
	}
	
	IEnumerator PopEffect()
	{
		audioSrc.pitch = 1f;
		audioSrc.Play();
		
		yield return new WaitForSeconds(0.8f);
		audioSrc.pitch = 1.2f;
		audioSrc.Play();
		
		yield return new WaitForSeconds(0.15f);
		audioSrc.pitch = 1.5f;
		audioSrc.Play();
		
		yield return new WaitForSeconds(1f);
		emitter.emit = false;
	}

	IEnumerator WaitAndGoToMainMenu()
	{
		yield return new WaitForSeconds(2.5f);
		
		Application.LoadLevel("MainMenu");
	}


	void CheckDRM()
	{
		// Whichever branch is taken, BeginIntro is called afterwards.
		if(!Application.isEditor || ALLOW_DRM_IN_EDITOR_FOR_TESTING)
		{

			if (Platforms.platform == Platform.Android || Platforms.IsiOS)
			{
				//Don't perform security check on mobile. Apples policy already protects the game
			}
		
		}
		BeginIntro();
	}

	void StandaloneSecurityCheck()
	{

		Debug.Log("Check Security");
		StandaloneSecurity ss = GetComponent<StandaloneSecurity>();
		ss.SecurityCheckStatus += SecurityCheckStatus;
		ss.BeginSecurityCheck();
	}

	/// <summary>
	/// Unsubscribing first makes this handler run once per check. Success starts the intro, and any
	/// other result leaves the scene showing an error message with no intro.
	/// </summary>
	void SecurityCheckStatus(StandaloneSecurity.SecurityResponseType securityResponseStatus, StandaloneSecurity security)
	{
		security.SecurityCheckStatus -= SecurityCheckStatus;

		if(securityResponseStatus == StandaloneSecurity.SecurityResponseType.Success)
		{
			BeginIntro();
		}
		else
		{
			errorTM.gameObject.SetActive(true);
			
			//Error
			if(securityResponseStatus == StandaloneSecurity.SecurityResponseType.NoInternet)
			{
				errorTM.text = "This version requires an internet connection to play.\nCheck your connection/firewall and restart the game."; 
			}
			else if(securityResponseStatus == StandaloneSecurity.SecurityResponseType.Expired)
			{
				errorTM.text = "This version has expired.\nIf you believe this is an error please contact us."; 
			}
			else
			{
				errorTM.text = "Unknown error - Please contact us"; 
			}
		}
	}

}
