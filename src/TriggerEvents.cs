using System;
using UnityEngine;

/// <summary>
/// Sits on a trigger collider and passes on the colliders that enter and leave it.
/// </summary>
public class TriggerEvents : MonoBehaviour
{
	public Action<Collider> OnEnterTrigger;
	public Action<Collider> OnExitTrigger;

	void OnTriggerEnter(Collider other)
	{
		if (OnEnterTrigger != null)
		{
			OnEnterTrigger(other);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (OnExitTrigger != null)
		{
			OnExitTrigger(other);
		}
	}
}
