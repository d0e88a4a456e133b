/*
 * Plays every particle system in systemsToPlay, in array order, when PlayParticles is called.
 */
using UnityEngine;

public class ParticleAnimationEvent : MonoBehaviour
{
	public ParticleSystem[] systemsToPlay;
	
	public void PlayParticles(){
		
		for(int i = 0; i < systemsToPlay.Length; i++){
			systemsToPlay[i].Play();
		}
	}
}
