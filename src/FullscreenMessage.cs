using System;
using UnityEngine;
using System.Collections;

//used to display the day, or the Game Over message
public class FullscreenMessage : MonoBehaviour {
	
	[SerializeField]
	private GameObject background;
	
	[SerializeField]
	private tk2dTextMesh messageTM;
	
	public TMPro.TextMeshPro dayCounterTextMeshPro;
	public TMPro.TextMeshPro optionalMessageTextMeshPro;
	
	/// <summary>
	/// Renderer.material returns a per-instance copy, so fading this panel leaves other objects
	/// that share the material untouched.
	/// </summary>
	private Material backgroundMat;
	private Color backgroundColor;
	
	#region Properties
	public GameObject Background {
		get {
			return background;
		}
	}
	
	public Material BackgroundMat {
		get {
			return backgroundMat;
		}
		set {
			backgroundMat = value;
		}
	}
	#endregion Properties
	
	public Action OnMessageComplete;
	
	private bool checkForBackToTitleScreen = false;
	
	private int defaultAlpha = 255;
	
	void Awake() {
		messageTM.gameObject.SetActive(true);
		background.SetActive(true);
		
		backgroundMat = background.GetComponent<Renderer>().material;
		backgroundColor = backgroundMat.color;
		// 255 / 255 is integer division and gives exactly 1, so the panel starts fully opaque.
		backgroundColor.a = defaultAlpha / 255;
		backgroundMat.color = backgroundColor;
	}
	
	public void EnableBackgroundClear() {
		SetBackgroundAlpha(0);
		
		//hide the message tms until we need to show the message again
		messageTM.gameObject.SetActive(false);
		
		//enabled the game object so that the subsequent SetMessageText can Start animating text
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Alpha is on a 0-255 scale, so 128 becomes about 0.502.
	/// </summary>
	public void SetBackgroundAlpha(int alpha) {
		backgroundColor.a = alpha / 255f;
		backgroundMat.color = backgroundColor;
	}
	
	public void SetMessageText(string text) {
		dayCounterTextMeshPro.gameObject.SetActive(true);
		dayCounterTextMeshPro.text = text;

		string faceDilatePropName = "_FaceDilate";
		
		Material fontMat = dayCounterTextMeshPro.fontMaterial;
		// A dilate of 0 shows the text at normal weight, which clears any faded-out state left by
		// an earlier fade.
		fontMat.SetFloat(faceDilatePropName, 0.0f);	
	}

	/// <summary>
	/// Invoke finds the method by its name string, so renaming ReturnToTitleScreenMessage breaks
	/// this without a compile error.
	/// </summary>
	public void SetGoBackToTitleScreenMessage() {
		//allow the user to back to title screen
		Invoke("ReturnToTitleScreenMessage", 3.0f);
	}

	private void ReturnToTitleScreenMessage() {
		// Input is checked only after the 3 second delay, so a press carried over from gameplay
		// cannot skip the game over screen.
		checkForBackToTitleScreen = true;
		SetOptionsMessage("Press action to return to title screen");
	}
	
	public void SetOptionsMessage(string text) {
		optionalMessageTextMeshPro.gameObject.SetActive(true);
		optionalMessageTextMeshPro.text = text;
	}
	
	void Update() {
		//user has the option to go back to main title scree
		if(checkForBackToTitleScreen && InputManagerGlobal.Instance.IsActionPressed) {
			// Cleared first so that a held action button calls BackToMainMenu only once.
			checkForBackToTitleScreen = false;
			//go back to title
			GameLogic gameLogic = UnityEngine.Object.FindObjectOfType<GameLogic>();
			
			if(gameLogic != null) {
				gameLogic.BackToMainMenu();
			}
			else {
				Debug.LogError("Unable to find gamelogic");
			}
			
		}
	}
	
	/// <summary>
	/// If endDayNum is not greater than startDayNum, only the start day fades in and out.
	/// </summary>
	public IEnumerator FadeInFadeOutDayNumCycleUntil(int startDayNum, int endDayNum) {
		dayCounterTextMeshPro.gameObject.SetActive(true);
		dayCounterTextMeshPro.text = "Day " + startDayNum;
		
		string faceDilatePropName = "_FaceDilate";

		//set initial dilate value to go off screen to
		float startDilateValue = -1.4f;

		//turn dilate on so that we can fade it
		Material fontMat = dayCounterTextMeshPro.fontMaterial;

		// -1.4 dilates the face until the text is hidden, and lerping to 0 fades it in.
		fontMat.SetFloat(faceDilatePropName, startDilateValue);
		
		//fade in
		float runnngTime = 0.0f;
		float fadeDuration = 1.0f;
		while(runnngTime < fadeDuration) {
			yield return null;
			runnngTime += Time.deltaTime;
			
			// Lerp clamps t to 1, so a last frame that overshoots the duration still lands exactly
			// on 0.
			fontMat.SetFloat(faceDilatePropName, Mathf.Lerp(startDilateValue, 0.0f, runnngTime / fadeDuration));
		}
		
		int currDay = startDayNum;
		float delayBetween = 0.7f;

		float totalTimeOfDelay = fadeDuration;

		// Away from the end, each wait shrinks by 15%: 0.7, 0.595, 0.506, and so on down to 0.03.
		// With fewer than 9 days left, it grows by 15% per day instead, which slows the count into
		// the final day.
		while(currDay < endDayNum) {
			//calc total time of delay
			totalTimeOfDelay += delayBetween;

			//give some time before fading out the day
			if(currDay == startDayNum) {
				yield return new WaitForSeconds(0.5f);
			}
			else {
				yield return new WaitForSeconds(delayBetween);
			}
			
			//decrease wait so we count faster
				
			//when we reach the "super long day" at the end of the day, don't animate it so fast, so we can correctly count
			if((endDayNum - currDay) < 9) {
				//introduce a delay as we get closer to the final day
				delayBetween *= 1.15f;
			}
			else {
				//step up the speed
				delayBetween *= 0.85f;
				delayBetween = Mathf.Max(delayBetween, 0.03f);
			}

			currDay++;
			dayCounterTextMeshPro.text = "Day " + currDay;
		}
		
		//add tiny bit onto the total delay between days because the last day displays a little longer
		totalTimeOfDelay += delayBetween;
		

		//show last day for a moment
		yield return new WaitForSeconds(0.35f);
		
		//fade out
		runnngTime = 0.0f;
		while(runnngTime < fadeDuration) {
			yield return null;
			runnngTime += Time.deltaTime;
			
			fontMat.SetFloat(faceDilatePropName, Mathf.Lerp(0.0f, startDilateValue, runnngTime / fadeDuration));
		}
		
		totalTimeOfDelay += fadeDuration;

		Debug.Log("TotalTimeOfDelay:" + totalTimeOfDelay);

		dayCounterTextMeshPro.gameObject.SetActive(false);
		
		//done with this subroutine
		yield break;
	}
	
	/// <summary>
	/// Single-day version: 1 second fade in, 1.2 second hold, 1 second fade out.
	/// </summary>
	public IEnumerator FadeInAndFadeOutDayNum(int dayNum) {
		dayCounterTextMeshPro.gameObject.SetActive(true);
		dayCounterTextMeshPro.text = "Day " + dayNum;
		
		string faceDilatePropName = "_FaceDilate";
		
		//set initial dilate value to go off screen to
		float startDilateValue = -1.4f;
		
		//turn dilate on so that we can fade it
		Material fontMat = dayCounterTextMeshPro.fontMaterial;
		
		fontMat.SetFloat(faceDilatePropName, startDilateValue);
		
		//fade in
		float runnngTime = 0.0f;
		float fadeDuration = 1.0f;
		while(runnngTime < fadeDuration) {
			yield return null;
			runnngTime += Time.deltaTime;
			
			fontMat.SetFloat(faceDilatePropName, Mathf.Lerp(startDilateValue, 0.0f, runnngTime / fadeDuration));
		}
		
		yield return new WaitForSeconds(1.2f);
		
		//fade out
		runnngTime = 0.0f;
		while(runnngTime < fadeDuration) {
			yield return null;
			runnngTime += Time.deltaTime;
			
			fontMat.SetFloat(faceDilatePropName, Mathf.Lerp(0.0f, startDilateValue, runnngTime / fadeDuration));
		}
		
		dayCounterTextMeshPro.gameObject.SetActive(false);
		
		//done with this subroutine
		yield break;
	}
}
