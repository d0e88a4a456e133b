/*
 * Scrolls the game's credits upward through a pool of section containers. Awake loads the whole
 * credits list once and creates the pool. OnEnable lays out sections from the top. Update moves
 * this RectTransform by scrollAmount. Each frame it adds the next section as the last one nears
 * the bottom of the screen, and releases the oldest once it has passed above the top. yPos,
 * creditsSectionIndex and activeCreditsSections are shared by the add and discard steps. Releasing
 * the final section shows the game-complete message.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using InControl;

public class CreditsController : MonoBehaviour
{
	/// <summary>
	/// Update ramps scrollSpeed by 10 per unscaled second from 0 to 19, so full speed arrives after
	/// about 1.9 seconds.
	/// </summary>
	const float STARTING_SCROLL_SPEED = 0f;
	const float NORMAL_SCROLL_SPEED = 19f;
	
	[SerializeField]
	CreditsSectionContainer creditsSectionContainerPrefab;
	[SerializeField]
	GameObject gameCompleteMessageGO;
	
	CreditsData creditsData;
	
	List<CreditsSectionContainer> activeCreditsSections = new List<CreditsSectionContainer>();
	
	/// <summary>
	/// The top y for the next section placed. It only ever decreases, by each section's returned
	/// height plus 30 when that section has a title.
	/// </summary>
	float yPos;
	/// <summary>
	/// Written to this RectTransform's anchored y. It is also added to a section's own anchored y
	/// to tell where that section sits on screen.
	/// </summary>
	float scrollAmount;
	float scrollSpeed;

	int creditsSectionIndex;
	
	ObjectPool<CreditsSectionContainer>	creditsSectionPool;
	
	void Awake()
	{
		Load();
		
		creditsSectionPool = new ObjectPool<CreditsSectionContainer>(creditsSectionContainerPrefab, 100, true, true, transform);
	}
	
	void OnEnable()
	{
		Setup();
	}
	
	void OnDisable()
	{
		Cleanup();
		
		RectTransform myRT = GetComponent<RectTransform>();
		myRT.anchoredPosition = new Vector3(0, 0);
	}
	
	public void Cleanup()
	{
		// Returns every shown section to the pool. scrollSpeed is reset so the next run ramps up
		// from zero again.
		if(activeCreditsSections != null)
		{
	        for(int i = 0; i < activeCreditsSections.Count; ++i)
	        {
				creditsSectionPool.Release(activeCreditsSections[i]);
	        }
		}
		
		activeCreditsSections.Clear();
		
		scrollSpeed = STARTING_SCROLL_SPEED;
	}
	
	void Setup()
	{
		// The first section's top starts 130 units below this container's anchor.
		yPos = -130f;
		creditsSectionIndex = 0;
		
		// Setup then adds sections in a loop until CheckAndAddNextCreditsSection returns false, so
		// the screen is filled before the first Update.
		scrollAmount = 0;
		
		//	Fill up the first lot of Credits
		while (CheckAndAddNextCreditsSection())
		{
		}
		
		gameCompleteMessageGO.SetActive(false);
		
		RectTransform myRT = GetComponent<RectTransform>();
		myRT.anchoredPosition = new Vector3(0, scrollAmount);
	}
	
	void Update()
	{
		// Nothing moves with no sections shown. That is the case for empty data, or once the last
		// section has been discarded.
		if(activeCreditsSections.Count == 0) return;
		
		if(scrollSpeed < NORMAL_SCROLL_SPEED)
		{
			scrollSpeed += Time.unscaledDeltaTime * 10;
			scrollSpeed = Mathf.Clamp(scrollSpeed, 0, NORMAL_SCROLL_SPEED);
		}
		
		// Holding down scrolls at 11 times the speed. Holding up freezes scrollAmount, which
		// pauses the credits. Otherwise it scrolls at twice the speed. At full speed 19 and 60
		// fps, that is about 0.63 units per frame, or 3.48 with down held.
		if(InputManagerGlobal.Instance.IsDownPressed || 
			InputManager.ActiveDevice.DPadDown.IsPressed || 
			(InputManager.ActiveDevice.LeftStickY.IsPressed && InputManager.ActiveDevice.LeftStickY.Value < 0))
		{
			scrollAmount += Time.deltaTime * scrollSpeed * 11f;
		}
		else if(InputManagerGlobal.Instance.IsUpPressed || 
				InputManager.ActiveDevice.DPadUp.IsPressed || 
				(InputManager.ActiveDevice.LeftStickY.IsPressed && InputManager.ActiveDevice.LeftStickY.Value > 0))
		{
			scrollAmount = scrollAmount;
		}
		else
		{
			scrollAmount += Time.deltaTime * scrollSpeed * 2f;
		}
		
		RectTransform myRT = GetComponent<RectTransform>();
		myRT.anchoredPosition = new Vector3(0, scrollAmount);
		
		// At most one section is added and one discarded per frame.
		CheckAndAddNextCreditsSection();
		
		CheckAndDiscardCreditsSections();
	}
	
	/// <summary>
	/// Cleanup must run before Setup. Setup resets the index and refills without releasing sections
	/// that are still active.
	/// </summary>
	public void ResetCredits()
	{
		Cleanup();
		Setup();
	}
	
	void AddNextCreditsSection()
	{
		// The caller must ensure creditsSectionIndex is below Sections.Count, because the index is
		// read without a check.
		CreditsSectionContainer nexactiveCreditsSection = creditsSectionPool.Fetch(Vector3.zero, Quaternion.identity);
		
		
		// True when the section has a title; only titled sections get the
		// 30-unit header gap.
		bool hasHeader = creditsData.Sections[creditsSectionIndex].Title != string.Empty;
		
		//	Move down for Header
		if(hasHeader) yPos -= 30;
		
		//Position the top of the credits section container
		RectTransform rt = nexactiveCreditsSection.GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(0, yPos);
		
		
		CreditsSectionObject cso = creditsData.Sections[creditsSectionIndex];
		string iconNameSet = cso.IconName;
		
		// The folder prefix goes only onto non-empty names, so an empty name stays empty and the
		// container hides the icon.
		if(iconNameSet != string.Empty)
		{
			iconNameSet = string.Format("StatsGraphics/{0}", iconNameSet);
		}
		
		// Setup's height already counts 30 for a title. A titled single-line section therefore
		// moves yPos down 30 + 60 = 90.
		yPos -= nexactiveCreditsSection.Setup(cso.Title, iconNameSet, cso.Category, cso.CreditItems);
		
		activeCreditsSections.Add(nexactiveCreditsSection);
		
		creditsSectionIndex++;
	}

	/// <summary>
	/// Returns true only when a section was added. Setup's fill loop relies on this to stop. The
	/// first section is always added if any remain.
	/// </summary>
	bool CheckAndAddNextCreditsSection()
	{
		bool nextSectionAdded = false;
		
		if(creditsSectionIndex < creditsData.Sections.Count)
		{
			//	Kick off the process
			if(activeCreditsSections.Count == 0)
			{
				AddNextCreditsSection();
				nextSectionAdded = true;
			}
			else
			//	Check the order credits to see if it's nearly on the screen
			{
				CreditsSectionContainer lastCSC = activeCreditsSections[activeCreditsSections.Count-1];
				
				float height = lastCSC.GetFullHeight();
				
				float yPosFinal = lastCSC.GetComponent<RectTransform>().anchoredPosition.y + height + scrollAmount;
				
				// With a 1080-pixel screen the threshold is -1130. A last section at y -130 with
				// height 60 and scroll 0 gives -70, so another section is added.
				if(yPosFinal > (-Screen.height - 50))
				{
					AddNextCreditsSection();
					nextSectionAdded = true;
				}
			}
		}
		
		return nextSectionAdded;
	}
	
	void RemoveFirstActiveCreditsSection()
	{
		CreditsSectionContainer discardedCSC = activeCreditsSections[0];
		activeCreditsSections.RemoveAt(0);
		
		discardedCSC.transform.position = new Vector3(-50f, 0, 0);
		
		creditsSectionPool.Release(discardedCSC);
	}
	
	/// <summary>
	/// Only the oldest section is checked, so at most one leaves per frame. It goes once its
	/// anchored y plus height plus scroll exceeds 150.
	/// </summary>
	void CheckAndDiscardCreditsSections()
	{
		if(activeCreditsSections.Count > 0)
		{
			//	Compares off the top of the screen
			CreditsSectionContainer nextOldestCSC = activeCreditsSections[0];
			
			float yPosFinal = nextOldestCSC.GetComponent<RectTransform>().anchoredPosition.y + nextOldestCSC.GetFullHeight() + scrollAmount;
			
			if(yPosFinal > 150)
			{
				RemoveFirstActiveCreditsSection();
				
				if(activeCreditsSections.Count == 0)
				{
					// The list empties only after the final section has been added and then
					// scrolled away, which is why the message is shown here.
					gameCompleteMessageGO.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs once from Awake, before the pool is made. Re-enabling reuses the same data.
	/// </summary>
	void Load()
	{
		CreditsSystem system = new CreditsSystem();
		creditsData = system.LoadData();
	}
}
