/*
 * Keeps speech, choice and action bubbles, plus pooled interact arrows, drawn on a UI camera over
 * the world objects they belong to. The owner must call Setup with both cameras before
 * ManualLateUpdate. Each frame, ManualLateUpdate recomputes the UI camera's bounds and then
 * projects every tracked item from the game camera into UI space. For the dialog bubble it also
 * chooses an orientation, and it clamps bubbles inside the screen. PopDialog, PopChoiceDialog and
 * the Close methods show and hide bubbles, and bubble clicks and choices are forwarded through the
 * public actions.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldUIOverlayManager : MonoBehaviour
{
	private Camera uiCamera;
	private Camera gameCamera;
	public OptionsBubble optionsBubble;
	public ActionBubble actionBubble;
	public DialogBubble dialogBubble;

	public InteractArrow interactArrowPrefab;
	/// <summary>
	/// Arrows from this pool are also tracked in activeInteractArrows so ManualLateUpdate can
	/// position them; FetchInteractArrow and ReleaseInteractArrow keep the two in step.
	/// </summary>
	private ObjectPool<InteractArrow> interactArrowPool;
	private List<InteractArrow> activeInteractArrows;
	public Transform interactArrowParentTransform;

	public System.Action OnDialogBubbleClicked;
	public System.Action<DialogEntryObject> OnDialogChoiceSelected;
	public System.Action<bool> OnInventoryLocked;

	/// <summary>
	/// Rebuilt in every ManualLateUpdate, relative to the UI camera and with a negative height.
	/// Because Rect.yMin is the y field and yMax is y plus height, yMin is the top edge and yMax
	/// the bottom edge.
	/// </summary>
	private Rect uiCameraWorldBounds = new Rect();
	private float uiCameraPaddingPercent;

	public List<DialogBubble> OtherWorldUIItems;

	private void Awake()
	{
		interactArrowPool = new ObjectPool<InteractArrow>(interactArrowPrefab, 10, true, true, interactArrowParentTransform);
		activeInteractArrows = new List<InteractArrow>();
		// Bubbles start hidden and are shown only through PopDialog and PopChoiceDialog.
		dialogBubble.gameObject.SetActive(false);
		optionsBubble.gameObject.SetActive(false);
		actionBubble.gameObject.SetActive(false);
	}

	public void Setup(Camera uiCamera, Camera gameCamera)
	{
		this.uiCamera = uiCamera;
		this.gameCamera = gameCamera;
	}

	void OnEnable()
	{
		// OnDisable removes exactly these handlers, so any handler added here needs a matching
		// removal there.
		tk2dUIItem tk2dUiItem = dialogBubble.GetComponent<tk2dUIItem>();
		if (tk2dUiItem != null)
		{
			tk2dUiItem.OnClick += DialogBubbleClicked;
		}
		optionsBubble.OnChoice += DialogChoiceSelected;
		actionBubble.OnChoice += DialogChoiceSelected;
	}

	void OnDisable()
	{
		// Unity's null check also catches a destroyed bubble, so the unsubscribe is skipped
		// instead of calling GetComponent on it.
		if (dialogBubble != null)
		{
			tk2dUIItem tk2dUiItem = dialogBubble.GetComponent<tk2dUIItem>();
			if (tk2dUiItem != null)
			{
				tk2dUiItem.OnClick -= DialogBubbleClicked;
			}
		}
		optionsBubble.OnChoice -= DialogChoiceSelected;
		actionBubble.OnChoice -= DialogChoiceSelected;
	}

	public void ManualUpdate()
	{

	}

	public void ManualLateUpdate()
	{
		// Bounds are computed first because every PositionWorldOverlayItem call below clamps
		// against them.
		uiCameraWorldBounds = GetCameraUIBounds();

		PositionWorldOverlayItem(dialogBubble);
		PositionWorldOverlayItem(optionsBubble);
		PositionWorldOverlayItem(actionBubble);

		for (int i = 0; i < activeInteractArrows.Count; i++)
		{
			PositionWorldOverlayItem(activeInteractArrows[i]);
		}

		for (int i = 0; i < OtherWorldUIItems.Count; i++)
		{
			PositionWorldOverlayItem(OtherWorldUIItems[i]);
		}
	}

	public void PositionWorldOverlayItem(WorldUIOverlayItem item)
	{
		if (item != null && item.WorldItemTransform != null)
		{
			// The anchor plus offset is projected to screen pixels by the game camera and then
			// back into world space by the UI camera. The item's own z is kept, so its draw depth
			// does not change.
			Vector3 screenPos = gameCamera.WorldToScreenPoint(item.WorldItemTransform.position + item.WorldItemOffset);

			Vector3 uiWorldPos = uiCamera.ScreenToWorldPoint(screenPos);
			uiWorldPos.z = item.transform.position.z;
			item.transform.position = uiWorldPos;

			// Items that are not dialog bubbles keep Above, so they only get the vertical and
			// horizontal clamp below.
			DialogEntryObject.BubbleOrientation bubbleOrientation = DialogEntryObject.BubbleOrientation.Above;

			// An item without a collider area is projected but never oriented or clamped.
			if (item.colliderArea != null)
			{
				Rect itemColliderArea = GetColliderAreaRectFromItemColliderArea(item.colliderArea);
				float clampPointX = 0f;
				float clampPointY = 0f;

				float clampOffsetPadding = 0.1f;

				if (item as DialogBubble)
				{
					if (((DialogBubble)item).ForceOrientation == DialogEntryObject.BubbleOrientation.Unset)//If orientation is unset then do the dynamic calc, otherwise use the orientation
					{
						//Top vs Below logic
						if (itemColliderArea.yMin - 0.2f > uiCameraWorldBounds.yMin) //0.2f is the minimum height above a dialog to be considered "Above" rather than "Below" HACK ALERT
						{
							// A collider top more than 0.6 above the screen top flips the bubble
							// Below. Between 0.2 and 0.6 it goes to the side, and goes Left when
							// its right edge plus half its width plus padding passes the screen's
							// right edge.
							if (itemColliderArea.yMin - 0.6f > uiCameraWorldBounds.yMin)//0.6f is roughly the height of a dialog,
							{
								bubbleOrientation = DialogEntryObject.BubbleOrientation.Below;
							}
							else
							{
								//Side logic
								if (itemColliderArea.xMax + itemColliderArea.width / 2f + clampOffsetPadding > uiCameraWorldBounds.xMax)
								{
									bubbleOrientation = DialogEntryObject.BubbleOrientation.Left;
								}
								else
								{
									bubbleOrientation = DialogEntryObject.BubbleOrientation.Right;
								}
							}
						}
						else
						{
							bubbleOrientation = DialogEntryObject.BubbleOrientation.Above;
						}

						if (bubbleOrientation == DialogEntryObject.BubbleOrientation.Above || bubbleOrientation == DialogEntryObject.BubbleOrientation.Below)
						{
							if (!(itemColliderArea.yMin < uiCameraWorldBounds.yMax) && !(itemColliderArea.yMax > uiCameraWorldBounds.yMin))
							{
								if (itemColliderArea.xMax - 0.5f < uiCameraWorldBounds.xMin)//0.5f Width of an almost complete dialog at the beginning/very end
								{
									bubbleOrientation = DialogEntryObject.BubbleOrientation.Right;
								}
								else if (itemColliderArea.xMin + 0.5f > uiCameraWorldBounds.xMax)
								{
									bubbleOrientation = DialogEntryObject.BubbleOrientation.Left;
								}
							}
						}
					}
					else
					{
						bubbleOrientation = ((DialogBubble)item).ForceOrientation;
					}
				}

				// If the bottom edge falls below the screen bottom, the item is raised by the gap;
				// otherwise, if the top edge rises above the screen top, it is lowered by the
				// overhang. For example, a top of 5.4 against 5 gives -0.4. These assignments
				// replace the Below offset, and x is then pulled inside the side edges the same
				// way.
				if (bubbleOrientation == DialogEntryObject.BubbleOrientation.Above || bubbleOrientation == DialogEntryObject.BubbleOrientation.Below)
				{
					if (bubbleOrientation == DialogEntryObject.BubbleOrientation.Below)//The pivot is center, these calcs are kind of tricky
					{
						clampPointY += itemColliderArea.height - 0.35f;//HACK ALERT, 0.35f Calculated empirically, probably more broad problem here
					}

					if (itemColliderArea.yMax + clampPointY < uiCameraWorldBounds.yMax)
					{
						clampPointY = uiCameraWorldBounds.yMax - itemColliderArea.yMax;
					}
					else if (itemColliderArea.yMin + clampPointY > uiCameraWorldBounds.yMin)
					{
						clampPointY = -(itemColliderArea.yMin - uiCameraWorldBounds.yMin);
					}

					if (itemColliderArea.xMin + clampPointX < uiCameraWorldBounds.xMin)
					{
						clampPointX = uiCameraWorldBounds.xMin - itemColliderArea.xMin;
					}
					else if (itemColliderArea.xMax + clampPointX > uiCameraWorldBounds.xMax)
					{
						clampPointX = -(itemColliderArea.xMax - uiCameraWorldBounds.xMax);
					}
				}
				else
				{
					// Side bubbles are raised by three quarters of their height and pushed half
					// their width plus 0.1 to the left or right, then pulled back inside the
					// horizontal screen edges. For example, a width of 2 pointing Right gives a
					// clampPointX of 1.1 before clamping.
					clampPointY += itemColliderArea.height * 0.75f;

					if (bubbleOrientation == DialogEntryObject.BubbleOrientation.Left)
					{
						clampPointX -= ((itemColliderArea.width / 2f) + clampOffsetPadding);
					}
					else
					{
						clampPointX += ((itemColliderArea.width / 2f) + clampOffsetPadding);
					}

					if (itemColliderArea.xMin + clampPointX < uiCameraWorldBounds.xMin)
					{
						clampPointX = uiCameraWorldBounds.xMin - itemColliderArea.xMin;
					}
					else if (itemColliderArea.xMax + clampPointX > uiCameraWorldBounds.xMax)
					{
						clampPointX = -(itemColliderArea.xMax - uiCameraWorldBounds.xMax);
					}
				}

				// The dialog bubble receives the final offset and orientation before the item
				// itself is moved by that offset.
				if (item as DialogBubble)
				{
					(item as DialogBubble).PointArrowTowardsScreenPosition(clampPointX, clampPointY, bubbleOrientation);
				}

				if (clampPointX != 0 || clampPointY != 0)
				{
					uiWorldPos += new Vector3(clampPointX, clampPointY, 0);
					item.transform.position = uiWorldPos;
				}

			}
		}
	}

	/// <summary>
	/// Converts the collider's world bounds into a Rect relative to the UI camera's position: x at
	/// the left edge, y at the top edge and a negative height, matching GetCameraUIBounds. For
	/// example, center (1,2) and extents (0.5,0.25) with the camera at the origin give x 0.5, y
	/// 2.25, width 1 and height -0.5.
	/// </summary>
	private Rect GetColliderAreaRectFromItemColliderArea(BoxCollider colliderArea)
	{
		float width = colliderArea.bounds.extents.x;
		float height = colliderArea.bounds.extents.y;

		float x = colliderArea.bounds.center.x - width - uiCamera.transform.position.x;
		float y = colliderArea.bounds.center.y + height - uiCamera.transform.position.y;

		return new Rect(x, y, width * 2f, -height * 2f);
	}

	public void PopDialog(string message, ActorObject actorObj, Transform worldObjTransform, bool isRoot, DialogEntryObject.BubbleOrientation forcedOrientation, bool isActorNameVisible)
	{
		// Both kinds of bubble are closed first, so an empty message simply leaves everything
		// hidden.
		CloseChoiceDialog();
		CloseDialog();
		if (message != string.Empty)
		{
			dialogBubble.SetPosition(worldObjTransform);
			dialogBubble.gameObject.SetActive(true);
			dialogBubble.SetDialog(message, actorObj, forcedOrientation, isActorNameVisible);
		}
	}

	/// <summary>
	/// If any choice is an action dialog, the whole list goes to the action bubble; otherwise it
	/// goes to the options bubble. When several choices carry a positive AutoCloseTimer, an error
	/// is logged and the last one wins; for example, timers of 2 then 5 give 5.
	/// </summary>
	public void PopChoiceDialog(List<DialogEntryObject> choices, Transform worldObjTransform)
	{
		CloseDialog();
		bool actionOnHere = false;
		float autoCloseTimer = 0f;

		for (int i = 0; i < choices.Count; i++)
		{
			if (choices[i].IsActionDialog)
			{
				actionOnHere = true;
			}

			if (choices[i].AutoCloseTimer > 0)
			{
				if (autoCloseTimer != 0)
				{
					Debug.LogError("Multiple AutoCloseTimers have values in this choice, probably going to cause weird behaviour!");
				}

				autoCloseTimer = choices[i].AutoCloseTimer;
			}
		}

		if (actionOnHere)
		{
			actionBubble.SetPosition(worldObjTransform);
			actionBubble.SetChoices(choices);
			actionBubble.gameObject.SetActive(true);
			actionBubble.GetComponent<Animation>().Play();
			actionBubble.SetupActionBubble(autoCloseTimer, choices.Count);
		}
		else
		{
			optionsBubble.SetPosition(worldObjTransform);
			optionsBubble.SetChoices(choices);
			optionsBubble.gameObject.SetActive(true);
			optionsBubble.GetComponent<Animation>().Play();
		}
	}

	public void CloseDialog()
	{
		// A bubble counts as shown while it has a WorldItemTransform, so the close sound and the
		// light call happen only when it was showing. IsAnyBubbleActive relies on the same marker.
		if (dialogBubble.WorldItemTransform != null)
		{
			dialogBubble.ClearPosition();
			dialogBubble.gameObject.SetActive(false);
			AudioManager.Instance.Play2D(GameSounds.Instance.bubbleClose);
			dialogBubble.DisableAlienFXLight();
		}
	}

	public void CloseChoiceDialog()
	{
		if (optionsBubble.WorldItemTransform != null)
		{
			optionsBubble.ClearPosition();
			optionsBubble.gameObject.SetActive(false);
		}

		if (actionBubble.WorldItemTransform != null)
		{
			actionBubble.ClearPosition();
			actionBubble.gameObject.SetActive(false);
		}
	}

	public bool IsTakingBubbleInput()
	{
		return actionBubble.IsTakingInput || optionsBubble.IsTakingInput;
	}

	public bool IsAnyBubbleActive()
	{
		return actionBubble.WorldItemTransform != null || optionsBubble.WorldItemTransform != null || dialogBubble.WorldItemTransform != null;
	}

	public void CloseAllDialog()
	{
		CloseDialog();
		CloseChoiceDialog();
	}

	private void DialogBubbleClicked()
	{
		if (OnDialogBubbleClicked != null)
		{
			OnDialogBubbleClicked();
		}
	}

	private void DialogChoiceSelected(DialogEntryObject dialogEntryObj)
	{
		if (OnDialogChoiceSelected != null)
		{
			OnDialogChoiceSelected(dialogEntryObj);
		}
	}

	/// <summary>
	/// Builds the visible area of the orthographic UI camera centred on zero and shrinks each side
	/// by uiCameraPaddingPercent of its span. For example, orthographicSize 5 and aspect 1.6 give x
	/// -8, y 5, width 16 and height -10. A padding of 0.1 then moves x to -6.4, width to 12.8, y to
	/// 4 and height to -8.
	/// </summary>
	private Rect GetCameraUIBounds()
	{
		float verticalWorldSpace = (2f * uiCamera.orthographicSize);
		float horizontalWorldSpace = verticalWorldSpace * uiCamera.aspect;
		Rect uiCameraBounds = new Rect(-horizontalWorldSpace / 2f, verticalWorldSpace / 2f, horizontalWorldSpace, -verticalWorldSpace);

		float horizontalPadding = horizontalWorldSpace * uiCameraPaddingPercent;
		float verticalPadding = verticalWorldSpace * uiCameraPaddingPercent;

		uiCameraBounds.x += horizontalPadding;
		uiCameraBounds.width -= horizontalPadding * 2;
		uiCameraBounds.y -= verticalPadding;
		uiCameraBounds.height += verticalPadding * 2;

		return uiCameraBounds;
	}

	/// <summary>
	/// Each fetched arrow joins the active list and is positioned on every late update until
	/// ReleaseInteractArrow removes it and returns it to the pool.
	/// </summary>
	public InteractArrow FetchInteractArrow()
	{
		InteractArrow arrow = interactArrowPool.Fetch(Vector3.zero, Quaternion.identity);
		activeInteractArrows.Add(arrow);
		return arrow;
	}

	public void ReleaseInteractArrow(InteractArrow arrow)
	{
		activeInteractArrows.Remove(arrow);
		interactArrowPool.Release(arrow);
	}
}
