/*
 * Shows a talk, interact or inspect sprite over an attached Interactable and dims or brightens
 * those sprites. AttachTo stores the interactable and anchors the overlay at its focus point.
 * Update then copies ShortestDistance into currentRange each frame and shows at most one sprite:
 * talk for survivors when talk is available, or interact or inspect by InteractionType while in
 * range. SetEnabledState, driven by UIManager, only changes sprite colour. Detach resets
 * everything.
 */
using UnityEngine;

public class InteractArrow : WorldUIOverlayItem 
{
	#region Private Variables -------------------------------------->
	private Interactable attachedTo;
	/// <summary>
	/// Cached in AttachTo so Update and SetEnabledState can branch without repeating the type test.
	/// </summary>
	private bool isSurvivor;
	/// <summary>
	/// While true, the sprites stay hidden, but the arrow still tracks range and still competes in
	/// UIManager's closest-arrow choice.
	/// </summary>
	private bool isInvisible;
	#endregion Private Variables ----------------------------------->
	#region Public Variables --------------------------------------->

	public float currentRange;
	
	//These tk2dSprites should be children in the scene... :\
	public tk2dSprite talkObject;
	public tk2dSprite interactObject;
	public tk2dSprite inspectObject;
	#endregion Public Variables ------------------------------------>

	public Interactable AttachedTo
	{
		get { return attachedTo; }
	}

	public bool IsInvisible
	{
		get{ return isInvisible;}
	}
	void Awake()
	{
		talkObject.gameObject.SetActive(false);
		interactObject.gameObject.SetActive(false);
		inspectObject.gameObject.SetActive(false);
		attachedTo = null;
	}

	public void SetInvisible(bool v)
	{
		isInvisible = v;
	}
	public void AttachTo(Interactable s, bool invisible=false)
	{
		isInvisible = invisible;
		attachedTo = s;
		// SetPosition runs before the null check, so a missing focus transform is stored as null
		// and only logged.
		SetPosition(s.focusPointTransform, s.FocusPositionOffset);
		if(s.focusPointTransform == null)
		{
			Debug.LogError("There was no focus transform on "+s.gameObject.name+" to attach to!");
		}
		isSurvivor = attachedTo is SurvivorInteractable;
	}
	public void Detach()
	{
		attachedTo = null;
		isSurvivor = false;
		ClearPosition();
		talkObject.gameObject.SetActive(false);
		interactObject.gameObject.SetActive(false);
		inspectObject.gameObject.SetActive(false);
	}

	public void SetEnabledState(bool s)
	{
		Color colorDisable = new Color(1,1,1,0.15f);
		if(s && !isSurvivor)
		{
			talkObject.color = Color.white;
			interactObject.color = Color.white;
			inspectObject.color = Color.white;
		}
		// Survivors are brightened only while in range; other interactables are brightened
		// whenever they are enabled.
		if(s && isSurvivor)
		{			
			if(attachedTo.IsInRange)
			{
				talkObject.color = Color.white;
				interactObject.color = Color.white;
				inspectObject.color = Color.white;
			}
			else
			{
				talkObject.color = colorDisable;
				interactObject.color = colorDisable;
				inspectObject.color = colorDisable;
			}
		}
		if(!s)
		{
			talkObject.color = colorDisable;
			interactObject.color = colorDisable;
			inspectObject.color = colorDisable;
		}
	}
	// Update is called once per frame
	void Update () 
	{
		if(attachedTo!=null)
		{
			// Infinity when detached, so a detached arrow never reads as near.
			currentRange = attachedTo.ShortestDistance;
			if(isSurvivor)
			{
                // Survivor arrows decide the talk sprite without checking IsInRange.
                talkObject.gameObject.SetActive(!isInvisible && ((SurvivorInteractable)attachedTo).IsTalkAvailable);
				interactObject.gameObject.SetActive(false);
				inspectObject.gameObject.SetActive(false);
            }
			else
			{
				if(attachedTo.IsInRange)
				{
					talkObject.gameObject.SetActive(false);
					if(attachedTo.InteractionType == Interactable.InteractionTypes.Interact)
					{
						interactObject.gameObject.SetActive(!isInvisible);
						inspectObject.gameObject.SetActive(false);
					}
					else if(attachedTo.InteractionType == Interactable.InteractionTypes.Inspect)
					{
						inspectObject.gameObject.SetActive(!isInvisible);
						interactObject.gameObject.SetActive(false);
					}
					else
					{
						// For other interaction types, the sprites keep whatever state they had.
						Debug.LogError("Unsupported interaction type:"+attachedTo.InteractionType);
					}

				}
				else
				{
					talkObject.gameObject.SetActive(false);
					interactObject.gameObject.SetActive(false);
					inspectObject.gameObject.SetActive(false);

				}
			}


		}
		else
		{
			currentRange = Mathf.Infinity;
			talkObject.gameObject.SetActive(false);
			interactObject.gameObject.SetActive(false);
			inspectObject.gameObject.SetActive(false);
		}
	}
}
