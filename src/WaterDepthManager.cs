/*
 * Sets a sinking depth on each movement controller inside a trigger, based on its distance to the
 * edge of a polygon in the x/z plane. Controllers are tracked through trigger enter and exit
 * events. Update recomputes every tracked controller's depth each frame. Disabling the component
 * resets all tracked depths to 0 and unsubscribes from the events.
 */
using UnityEngine;
using System.Collections.Generic;
public class WaterDepthManager : MonoBehaviour {
	public Polygone polygon;
	public TriggerEvents triggerEvents;
	List<MovementController> contents = new List<MovementController>();
	/// <summary>
	/// Depth grows by 1 for every 4.5 units of distance inside the edge.
	/// </summary>
	float deepnessFactor = 4.5f;
	float startSinkDistance = .5f;
	/// <summary>
	/// The subscriptions here are matched by the removals in OnDisable, so the handlers are never
	/// added twice.
	/// </summary>
	void OnEnable() {
		triggerEvents.OnEnterTrigger += SomethingEntered;
		triggerEvents.OnExitTrigger  += SomethingExited;
	}
	void OnDisable() {
		if (contents.Count > 0) {
			for (int i = 0; i < contents.Count; i++) {
				if (contents[i] != null) {
					contents[i].waterDepth = 0;
				}
			}
			contents.Clear();
		}
		
		triggerEvents.OnEnterTrigger -= SomethingEntered;
		triggerEvents.OnExitTrigger  -= SomethingExited;
	}
	void Update() {
		// A destroyed controller sends no exit, so it is dropped here.
		contents.RemoveAll(mc => mc == null);
		for (int i = 0; i < contents.Count; i++) {
			Vector2 p = new Vector2(contents[i].transform.position.x, contents[i].transform.position.z);
			// Only x and z are used, so height has no effect on depth.
			Vector4 edge = polygon.GetClosestEdgeToPoint(p);
			Vector2 closestPoint = polygon.GetClosestPointOnEdge(p, edge);
			float d = Vector2.Distance(closestPoint, p);
			if(polygon.WorldPointIsInPolygon(new Vector3(p.x, 0, p.y))) {
				// For example, a controller 0.9 units inside the edge gets 0.9 / 4.5 + 0.15 =
				// 0.35.
				contents[i].waterDepth = d / deepnessFactor + .15f;//+ .15f so that even if automatically at the edge, there is a slight sink
			}
			else {
				// Just outside the polygon, up to 0.5 away, controllers sink by the minimum 0.15;
				// farther out they do not sink.
				if (d <= startSinkDistance) {
					contents[i].waterDepth = .15f;
				} else {
					contents[i].waterDepth = 0;
				}
			}
		}
	}
	void SomethingEntered(Collider collider) {
		MovementController mc = GetMovementControllerFromCollider(collider);
		// The Contains check keeps a controller with several colliders from being listed twice.
		if (mc != null && !contents.Contains(mc)) {
			contents.Add(mc);
		}
	}
	void SomethingExited(Collider collider) {
		MovementController mc = GetMovementControllerFromCollider(collider);
		if (mc != null && contents.Contains(mc)) {
			mc.waterDepth = 0;//reset upon exit
			contents.Remove(mc);
		}
	}
	/// <summary>
	/// The controller is looked up on the collider's parent object, not on the collider's own
	/// object.
	/// </summary>
	MovementController GetMovementControllerFromCollider(Collider c) {
		return c.transform.parent.gameObject.GetComponent<MovementController>();
	}
}
