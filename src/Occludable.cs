/*
 * Fades a set of renderers between opaque and a 0.4 alpha floor, driven by SetIsTransparent calls
 * and a per-frame coroutine. Going transparent swaps each visual to its own transparent-shader
 * material, adds or shows a mirrored shadow plane under tk2d sprites, and moves click-occluder
 * colliders to the inactive layer; reaching full alpha again reverses all three.
 * destTransparentState is the target and may flip mid-fade, and the running coroutine picks that
 * up on its next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Occludable : MonoBehaviour
{
	/// <summary>
	/// OccludableManager raycasts against both layers, so an occluder can still be detected after
	/// MakeTransparent moves its colliders to the inactive one.
	/// </summary>
	public const int CLICK_OCCLUDER_LAYER = 17;
	public const int CLICK_OCCLUDER_INACTIVE_LAYER = 18;
	
	/// <summary>
	/// Fading from 1.0 to this floor at FADE_TWEEN_SPEED 2.5 per second takes 0.6 / 2.5 = 0.24
	/// seconds.
	/// </summary>
	private const float MIN_ALPHA_LEVEL = 0.4f;
	private const float FADE_TWEEN_SPEED = 2.5f;
	
	[SerializeField]private Renderer[] visuals;
	[SerializeField]private Collider[] occludeColliders;
	private List<Collider> clickOccluders;
	
	private float alphaLevel = 1.0f;
	
	private bool destTransparentState;
	
	private bool isTransparent;
	
	/// <summary>
	/// Built lazily in MakeTransparent and kept, so later fades reuse the same material instance
	/// per visual; indices match visuals.
	/// </summary>
	private Material[] transparentMats;
	private Material[] defaultSharedMats;
	
	private bool isTweenInProgress;
	
	private GameObject shadowPlane;
	public Material shadowMat;
	private static Shader transparentShader = null;

	public bool WasCheckedThisFrame{ get; set; }

	void Awake(){
		
		if(transparentShader == null){
			transparentShader = Shader.Find("Transparent/Cutout/Transparent");
		}

		if(visuals.Length > 0){
			
			defaultSharedMats = new Material[visuals.Length];
			for(int i = 0; i < visuals.Length; i++){
				defaultSharedMats[i] = visuals[i].sharedMaterial;
			}
			
			transparentMats = new Material[visuals.Length];
		}
	}
	
	void OnDisable(){
		
		// Disabling stops the fade coroutine, so a later call may start another.
		isTweenInProgress = false;
	}
	
	/// <summary>
	/// Repeat calls with the current target are ignored. While a fade runs, only the target changes
	/// and the running coroutine reverses direction.
	/// </summary>
	public void SetIsTransparent(bool transparent){
		
		if(destTransparentState != transparent){
			
			destTransparentState = transparent;
			if(!isTweenInProgress){
				StartCoroutine(Tween());
			}
		}
	}
	
	private void MakeTransparent(){
		
		isTransparent = true;
		
		for(int i = 0; i < visuals.Length; i++){
			
			if(visuals[i].transform.FindChild("shadowPlane") == null){
				CreateShadowCaster(visuals[i].gameObject);
			}
			else{
				EnableShadowCaster(visuals[i].gameObject);
			}
			
			// Reading Renderer.material gives the visual its own copy, so the shader swap leaves
			// the shared material held in defaultSharedMats untouched.
			if(transparentMats[i] == null){
				
				visuals[i].material.shader = transparentShader;
				Color col = visuals[i].material.color;
				col.a = alphaLevel;
				visuals[i].material.color = col;
				transparentMats[i] = visuals[i].material;
			}
			else{
				visuals[i].material = transparentMats[i];
			}
		}
		
		// Filled once from the colliders on the active layer at that moment, then reused;
		// MakeOpaque puts exactly these colliders back on the active layer.
		if(clickOccluders == null){
			clickOccluders = new List<Collider>();
			for(int i = 0; i < occludeColliders.Length; i++){
				if(occludeColliders[i].gameObject.layer == CLICK_OCCLUDER_LAYER){
					clickOccluders.Add(occludeColliders[i]);
				}
			}
		}
		
		for(int i = 0; i < clickOccluders.Count; i++){
			clickOccluders[i].gameObject.layer = CLICK_OCCLUDER_INACTIVE_LAYER;
		}
	}
	
	private void CreateShadowCaster(GameObject go){
		
		if(go.GetComponent<tk2dSprite>() == null){
			return;
		}
		
		shadowPlane = new GameObject("shadowPlane");
		
		tk2dSprite spr = go.GetComponent<tk2dSprite>();
		tk2dSprite plane = shadowPlane.AddComponent<tk2dSprite>();
		plane.SetSprite(spr.Collection, spr.spriteId);
		plane.scale = spr.scale;
		
		shadowPlane.transform.parent = go.transform;
		shadowPlane.transform.localPosition = Vector3.zero;
		shadowPlane.transform.localEulerAngles = Vector3.zero;
		shadowPlane.transform.localScale = Vector3.one;
		shadowPlane.GetComponent<Renderer>().material = new Material(Shader.Find("Transparent/Cutout/Diffuse"));
		shadowPlane.GetComponent<Renderer>().material.mainTexture = spr.GetComponent<Renderer>().material.mainTexture;

		// flip x on shadow plane
		Vector3 localScale = spr.transform.localScale;
		localScale.x *= -1.0f;
		shadowPlane.transform.localScale = localScale;
		
		// flip the tk2d sprite dimensions too
		localScale = spr.scale;
		localScale.x *= -1.0f;
		plane.scale = localScale;
	}
	
	private void EnableShadowCaster(GameObject go){
		
		go.transform.FindChild("shadowPlane").GetComponent<Renderer>().enabled = true;
	}
	
	private void MakeOpaque(){
		
		isTransparent = false;
		
		for(int i = 0; i < visuals.Length; i++){
			// Putting the shared material back leaves the cached transparent instance in
			// transparentMats for the next fade.
			visuals[i].material = defaultSharedMats[i];
		}
		
		if(clickOccluders != null){
			for(int i = 0; i < clickOccluders.Count; i++){
				clickOccluders[i].gameObject.layer = CLICK_OCCLUDER_LAYER;
			}
		}
		
		// Each tk2d visual has its own shadow plane.
		for(int i = 0; i < visuals.Length; i++){
			Transform plane = visuals[i].transform.FindChild("shadowPlane");
			if(plane != null){
				plane.GetComponent<Renderer>().enabled = false;
			}
		}
	}
	
	private void SetTransparencyLevel(float level){
		
		for(int i = 0; i < visuals.Length; i++){
			Color col = visuals[i].material.color;
			col.a = alphaLevel;
			visuals[i].material.color = col;
		}
	}
	
	/// <summary>
	/// Each frame steps alphaLevel by deltaTime × 2.5 toward the target, for example about 0.042 at
	/// 60 frames per second. Fading in keeps the transparent material until alpha reaches 1.0, and
	/// then MakeOpaque restores everything.
	/// </summary>
	public IEnumerator Tween(){
		
		isTweenInProgress = true;
		while(isTweenInProgress){
			
			if(destTransparentState){
				
				if(!isTransparent){
					MakeTransparent();
				}
				
				alphaLevel -= Time.deltaTime * FADE_TWEEN_SPEED;
				if(alphaLevel <= MIN_ALPHA_LEVEL){
					alphaLevel = MIN_ALPHA_LEVEL;
					isTweenInProgress = false;
				}
				SetTransparencyLevel(alphaLevel);
			}
			else{
				
				alphaLevel += Time.deltaTime * FADE_TWEEN_SPEED;
				if(alphaLevel >= 1.0f){
					alphaLevel = 1.0f;
					MakeOpaque();
					isTweenInProgress = false;
				}
				else{
					if(!isTransparent){
						MakeTransparent();
					}
					SetTransparencyLevel(alphaLevel);
				}
			}
			
			// The last frame returns without yielding, so the coroutine ends in the same frame the
			// fade finishes.
			if(isTweenInProgress){
				yield return null;
			}
		}
		
		isTweenInProgress = false;
	}
}
