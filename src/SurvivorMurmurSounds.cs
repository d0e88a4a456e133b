/*
 * Holds voice clip sets for a survivor set in the inspector, one array per mood or reaction.
 */
using UnityEngine;

public class SurvivorMurmurSounds : MonoBehaviour {
    public AudioClip[] defaultVoices;
    public AudioClip[] angryVoices;
    public AudioClip[] happyVoices;
    public AudioClip[] sadVoices;
    public AudioClip[] surprisedVoices;
    public AudioClip[] hitVoices;
}
