/*
 * Each frame casts a ray from the camera through the player's screen position, dims every
 * Occludable hit in front of the player and restores the ones no longer hit. WasCheckedThisFrame
 * is cleared first, set by DimOccluder, then swept to find stale entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class OccludableManager : MonoBehaviour
{
	private int occluderRaycastLayerMask;
	private List<Occludable> transparentOccluders = new List<Occludable>();

	private void Awake(){
		
		// Both layers are included, since transparent occluders sit on the inactive one.
		occluderRaycastLayerMask = LayerMaskHelper.OnlyIncluding(new int[]{ Occludable.CLICK_OCCLUDER_LAYER, Occludable.CLICK_OCCLUDER_INACTIVE_LAYER });
	}
	
	public void Update(){
		
		for(int i = 0; i < transparentOccluders.Count; i++){
			if(transparentOccluders[i] != null){
				transparentOccluders[i].WasCheckedThisFrame = false;
			}
		}
		
		if(GlobalStorage.no_instantiate_instance == null || GlobalStorage.Instance.WorldData.PlayerSurvivor == null){
			return;
		}
		
		Vector3 playerSurvivorPos = GlobalStorage.no_instantiate_instance.WorldData.PlayerSurvivor.RequiredVisibilityTransform.position;

		Camera mainCamera = tk2dUIManager.Instance__NoCreate.GetCameraByIndex(1).HostCamera;
		// The ray passes through the player's point on screen, so hit distances along it compare
		// directly with the player's distance from the ray origin.
		Ray occluderRay = mainCamera.ScreenPointToRay(mainCamera.WorldToScreenPoint(playerSurvivorPos));
		RaycastHit[] hits = Physics.RaycastAll(occluderRay, mainCamera.farClipPlane, occluderRaycastLayerMask);
		
		float distanceToPlayer = Vector3.Distance(playerSurvivorPos, occluderRay.origin);
		
		// sort the hits from nearest to farthest along the ray
		if(hits.Length > 1){
			Array.Sort(hits, (hit1, hit2) => hit1.distance.CompareTo(hit2.distance));
		}
		
		for(int i = 0; i < hits.Length; i++){
			if(hits[i].distance > distanceToPlayer){
				break;
			}
			else{
				DimOccluder(hits[i].transform.GetComponent<Occludable>());
			}
		}
		
		for(int i = 0; i < transparentOccluders.Count; i++){
			if(transparentOccluders[i].WasCheckedThisFrame == false){
				
				// this one no longer blocks the player, it needs to go back to full opaque
				transparentOccluders[i].SetIsTransparent(false);
				// Removing shifts later entries down one, so i is stepped back to revisit that
				// slot.
				transparentOccluders.RemoveAt(i);
				i--;
			}
		}
	}

	private void DimOccluder(Occludable occudable){
		
		if(occudable != null){
			
			// Already tracked, so it is only marked as seen and the sweep keeps it.
			if(transparentOccluders.IndexOf(occudable) >= 0){
				occudable.WasCheckedThisFrame = true;
				return;
			}
			
			transparentOccluders.Add(occudable);
			occudable.WasCheckedThisFrame = true;
			occudable.SetIsTransparent(true);
		}
		else{
			Debug.LogError("No occudable found");
		}
	}
}
