/*
 * Points an on-screen arrow from the player toward a target and fires OnNearedTarget once each
 * time that target is reached. The target is either a transform or a Polygone area. The SetTarget
 * overloads and SetTargetFromGameobject pick the kind of target and capture the player transform.
 * Each frame, Update tests whether the target is near: a transform counts when it is inside the
 * camera viewport, an area when the player stands inside it. When near, the arrow is hidden;
 * otherwise it is shown and placed by PointAtTarget. isNearTarget is the latch that limits the
 * callback to one fire per approach.
 */
using UnityEngine;
using System;

public class GuideArrow : MonoBehaviour 
{
	#region Private Variables ------------------------------------->
	/// <summary>
	/// The UniqueWorldElement ID of the current target, or empty; UIManager finds guides by
	/// matching this value.
	/// </summary>
	private string targetName = string.Empty;
	private float angleOffset = 90.0f;
	private Transform targetTransform;
	private Transform playerTransform;
	private Polygone targetArea;
	/// <summary>
	/// Set once OnNearedTarget has fired for the current approach; cleared when the target leaves
	/// view or area, on a new target, or by ForceNearCheck.
	/// </summary>
	private bool isNearTarget;
	#endregion Private Variables ----------------------------------->
	#region Public Variables --------------------------------------->
	public Transform arrowTransform;
	public bool isTalkMarker; //Hacky so close to release.
	public WorldUIOverlayItem overlayArrow;
	public Action <string> OnNearedTarget;
	#endregion Public Variables ------------------------------------>

	public string TargetName
	{
		get { return targetName; }
		// The setter is empty, so assigning TargetName has no effect; the name only changes
		// through SetTarget.
		set{}
	}
	void Start()
	{
		arrowTransform.gameObject.SetActive(false);
		overlayArrow.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () 
	{
		if(playerTransform!= null)
		{
			if(targetTransform!=null)
			{			
				// Viewport coordinates run 0..1 across the main camera's view; only x and y are
				// tested below, not depth.
				Vector3 viewPos = Camera.main.WorldToViewportPoint(targetTransform.position);
				
				if(viewPos.x >=0 && viewPos.x <= 1 &&
				    viewPos.y >=0 && viewPos.y <= 1)
				{
					arrowTransform.gameObject.SetActive(false);
					if(!isNearTarget)
					{
						if(OnNearedTarget!= null)
						{
							OnNearedTarget(targetName);
						}
						isNearTarget = true;
					}

				}
				else
				{
					isNearTarget = false;
					// The overlay arrow is hidden here, but the on-screen branch above never
					// re-activates it.
					overlayArrow.gameObject.SetActive(false);
					arrowTransform.gameObject.SetActive(true);
					PointAtTarget();
				}
			}
			else if(targetArea!=null)
			{				
				arrowTransform.gameObject.SetActive(false);
				// For areas, nearness is the player's position inside the polygon, not whether the
				// area is visible.
				bool isPointInArea = targetArea.WorldPointIsInPolygon(playerTransform.position);
				if(isPointInArea)
				{
					arrowTransform.gameObject.SetActive(false);
					if(!isNearTarget)
					{
						if(OnNearedTarget!= null)
						{
							OnNearedTarget(targetName);
						}
						isNearTarget = true;
					}
				}
				else
				{
					isNearTarget = false;
					arrowTransform.gameObject.SetActive(true);
					// The arrow aims at the area's transform position, not at the polygon's edge.
					PointAtTarget(targetArea.transform.position);
				}
			}
		
		}
	}
	public void ForceNearCheck()
	{
		isNearTarget = false;
	}
	private void PointAtTarget()
	{

		PointAtTarget(targetTransform.position);
	}
	private void PointAtTarget(Vector3 target)
	{

		// Ground-plane direction from the target to the player, built from x and z with height
		// ignored; it is zero if both share the same x and z.
		Vector2 direction = new Vector2(playerTransform.position.x-target.x,playerTransform.position.z-target.z).normalized;
		float xAbs = Mathf.Abs(direction.x);
		float yAbs = Mathf.Abs(direction.y);
		// Picks the screen edge: if the z component dominates, the arrow sits on the top or bottom
		// edge, otherwise on the left or right.
		bool isYGreaterThanX = xAbs <yAbs;
		float screenRatio = (float)Screen.width/(float)Screen.height;
		// Example: direction (0.6, -0.8) on a 16:9 screen (ratio 1.778) takes the y-dominant case,
		// giving x = -1.414427*0.6*1.778 ≈ -1.509 and y = 1, so the arrow sits on the top edge,
		// left of centre.
		float xArrow=isYGreaterThanX? -1.414427f*direction.x*screenRatio : Mathf.Sign(-direction.x)*screenRatio;
		float yArrow = isYGreaterThanX? Mathf.Sign(-direction.y) : -1.414427f*direction.y;		
		arrowTransform.localPosition = new Vector3(xArrow,yArrow,arrowTransform.localPosition.z);
		// Atan only spans -90..90 degrees, so 180 is added when direction.x > 0 to reach the other
		// half. When direction.x is 0, the float division yields an infinity and Atan returns ±90.
		if(direction.x > 0)
		{
			arrowTransform.localEulerAngles = new Vector3(0,0,Mathf.Atan(-direction.y/-direction.x)*Mathf.Rad2Deg+angleOffset+180);
		}
		else
		{
			arrowTransform.localEulerAngles = new Vector3(0,0,Mathf.Atan(-direction.y/-direction.x)*Mathf.Rad2Deg+angleOffset);
		}
	}
	public void SetTarget(Transform t)
	{		
		if(t!= null)
		{
			// The player transform is fetched only here and in the area overload, so Update does
			// nothing until a non-null target is set.
			playerTransform = GlobalStorage.Instance.WorldData.PlayerSurvivor.transform;
			targetTransform = t;
			// A new target is neared anew, even if the last one was reached.
			isNearTarget = false;
			// The overlay arrow anchors to a child named "focus" or "Focus" when one exists, else
			// to the target itself.
			Transform focpoint = t.Find("focus");
			if(focpoint == null)
			{
				focpoint = t.Find("Focus");
			}
			if(focpoint !=null)
			{
				overlayArrow.SetPosition(focpoint);
			}
			else
			{
				overlayArrow.SetPosition(t);
			}
			// Clearing the area makes Update take the transform branch.
			targetArea = null;
			UniqueWorldElement uwe = t.gameObject.GetComponent<UniqueWorldElement>();
			if(uwe!=null)
			{
				targetName = uwe.ID;
			}
			else
			{
				targetName = string.Empty;
			}
		}
		else
		{
			targetTransform = null;
			overlayArrow.ClearPosition();
			targetArea = null;
			overlayArrow.gameObject.SetActive(false);
			arrowTransform.gameObject.SetActive(false);
			targetName = string.Empty;
		}
	}
	public bool IsAvailable()
	{
		// An area target leaves targetTransform null, so an area guide counts as in use only while
		// its targetName is non-empty.
		if(targetTransform == null && targetName == string.Empty)
		{
			return true;
		}
		return false;
	}
	public void SetTarget(Polygone a)
	{
		if(a!= null)
		{
			playerTransform = GlobalStorage.Instance.WorldData.PlayerSurvivor.transform;
			targetArea = a;
			isNearTarget = false;
			targetTransform = null;
			overlayArrow.ClearPosition();
			overlayArrow.gameObject.SetActive(false);
			UniqueWorldElement uwe = a.gameObject.GetComponent<UniqueWorldElement>();
			if(uwe!=null)
			{
				targetName = uwe.ID;
			}
			else
			{
				targetName = string.Empty;
			}
		}
		else
		{
			// A null area clears the guide through the Transform overload.
			SetTarget((Transform)null);
		}
	}
	public void SetTargetFromGameobject(GameObject go)
	{
		if(go == null)
		{
			SetTarget((Transform)null);
		}
		else
		{
			// A Polygone component on the object takes precedence over its transform.
			Polygone p = go.GetComponent<Polygone>();
			if(p!=null)
			{
				SetTarget(p);
			}
			else
			{
				SetTarget(go.transform);
			}
		}
	}
}
