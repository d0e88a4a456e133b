using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Speech bubble over the speaking actor: shows the line and, if visible, the actor's name, pops
/// in, points its arrow at the speaker and tints the AlienFX lights while the player speaks.
/// </summary>
public class DialogBubble : WorldUIOverlayItem
{
	public static readonly Color ALIENWARE_DEFAULT_LIGHT_COLOR = new Color(0f, 0.6f, 1f, 1f);
	public static readonly Color RITA_DEFAULT_LIGHT_COLOR = new Color(1f, 0.45f, 0f, 1f);

	public TMPro.TextMeshPro dialogText;
	public TMPro.TextMeshPro actorNameText;
	public GameObject popInAnimation;

	// One arrow per orientation, each placed on the side of the bubble that faces the speaker.
	public Transform arrowAbove;
	public Transform arrowBelow;
	public Transform arrowLeft;
	public Transform arrowRight;

	private List<Alienware.FXLight> lights;

	public DialogEntryObject.BubbleOrientation ForceOrientation
	{
		get; private set;
	}

	public void SetDialog(string message, ActorObject actor, DialogEntryObject.BubbleOrientation forcedOrientation, bool isActorNameVisible)
	{
		ForceOrientation = forcedOrientation;
		dialogText.text = message;
		actorNameText.text = actor.Name;
		actorNameText.gameObject.SetActive(isActorNameVisible);

		popInAnimation.GetComponent<Animation>().Play();

		SetAlienFXLight(actor.IsPlayer ? RITA_DEFAULT_LIGHT_COLOR : ALIENWARE_DEFAULT_LIGHT_COLOR);
	}

	/// <summary>
	/// The bubble was moved by (clampX, clampY) to stay on screen, so the arrow on the speaker's side
	/// slides back along its edge by that much to keep pointing at the speaker.
	/// </summary>
	public void PointArrowTowardsScreenPosition(float clampX, float clampY, DialogEntryObject.BubbleOrientation orientation)
	{
		arrowAbove.gameObject.SetActive(orientation == DialogEntryObject.BubbleOrientation.Above);
		arrowBelow.gameObject.SetActive(orientation == DialogEntryObject.BubbleOrientation.Below);
		arrowLeft.gameObject.SetActive(orientation == DialogEntryObject.BubbleOrientation.Left);
		arrowRight.gameObject.SetActive(orientation == DialogEntryObject.BubbleOrientation.Right);

		SlideArrow(arrowAbove, -clampX, true);
		SlideArrow(arrowBelow, -clampX, true);
		SlideArrow(arrowLeft, -clampY, false);
		SlideArrow(arrowRight, -clampY, false);
	}

	private void SlideArrow(Transform arrow, float offset, bool alongX)
	{
		Vector3 pos = arrow.localPosition;
		if (alongX)
		{
			pos.x = offset;
		}
		else
		{
			pos.y = offset;
		}
		arrow.localPosition = pos;
	}

	public void DisableAlienFXLight()
	{
		SetAlienFXLight(ALIENWARE_DEFAULT_LIGHT_COLOR);
	}

	private void SetAlienFXLight(Color color)
	{
		if (AlienFX.isLoaded)
		{
			if (lights == null)
			{
				lights = AlienFX.GetLightsByPosition(AlienFXManagedWrapper.LFX_Position.LFX_ALL);
			}
			foreach (Alienware.FXLight light in lights)
			{
				light.color = color;
			}
		}
	}
}
