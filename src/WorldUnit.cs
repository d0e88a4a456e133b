using System;
using UnityEngine;

/// <summary>
/// A unit that SurroundingAwareness can perceive; it counts as audible while it moves.
/// </summary>
public class WorldUnit : MonoBehaviour
{
	[Flags]
	public enum UnitTypes
	{
		None = 0,
		Player = 1,
		Survivor = 2,
		Animal = 4
	}

	[SerializeField]
	private UnitTypes unitType = UnitTypes.Survivor;
	private Vector3 lastPosition;
	private bool isCurrentlyAudible;

	public UnitTypes UnitType
	{
		get { return unitType; }
	}

	public bool IsCurrentlyAudible
	{
		get { return isCurrentlyAudible; }
	}

	private void Start()
	{
		lastPosition = transform.position;
	}

	private void LateUpdate()
	{
		// Moved since the last frame: footsteps and rustling can be heard.
		isCurrentlyAudible = (transform.position - lastPosition).magnitude > 0.001f;
		lastPosition = transform.position;
	}
}
