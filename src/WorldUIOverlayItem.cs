/*
 * Base for overlay UI items that follow a world transform plus offset. SetPosition stores the
 * anchor, ClearPosition resets it to none with a zero offset, and subclasses such as InteractArrow
 * build on both.
 */
using UnityEngine;

public class WorldUIOverlayItem : MonoBehaviour 
{
	#region Public Variables --------------------------------------->

	public BoxCollider colliderArea;

	#endregion Public Variables ------------------------------------>

	public Transform WorldItemTransform
	{
		get; private set;
	}
	public Vector3 WorldItemOffset
	{
		get; private set;
	}
	public void SetPosition(Transform worldItemTransform)
	{
		SetPosition(worldItemTransform, Vector3.zero);
	}
	public void SetPosition(Transform worldItemTransform, Vector3 worldItemOffset)
	{
		this.WorldItemTransform = worldItemTransform;
		this.WorldItemOffset = worldItemOffset;
	}
	/// <summary>
	/// Virtual so subclasses can extend the clearing.
	/// </summary>
	public virtual void ClearPosition()
	{
		this.WorldItemTransform = null;
		this.WorldItemOffset = Vector3.zero;
	}
}
