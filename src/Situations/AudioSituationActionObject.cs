/*
 * Plays or stops a sound when a situation action runs. The audio name and world element name are
 * first passed through ParseVariables with the action argument, and a name starting with
 * placeholder only logs its label. Music is played or stopped by name through AudioManager. Other
 * sounds are looked up in GameSounds and played or stopped either in 2D or on the transform of a
 * named unique world element, optionally its first child. isPlaying chooses between starting and
 * stopping.
 */
using UnityEngine;

namespace Situations
{
    public class AudioSituationActionObject : SituationActionObject
    {
        public const string SHORT_NAME = "audio";

        bool isMusic;
        string worldElementName;
        string audioName;
        bool isPlaying;
        bool isLooping;
        float volume;

        bool setIsLooping;
        bool setVolume;

        public AudioSituationActionObject(string id,bool isMusic, string worldElementName
            , string audioName, bool isPlaying, bool isLooping, float volume,bool setIsLooping,bool setVolume) :base(id)
        {
            this.isMusic = isMusic;
            this.worldElementName = worldElementName;
            this.audioName = audioName;
            this.isPlaying = isPlaying;
            this.isLooping = isLooping;
            this.volume = volume;

            this.setIsLooping = setIsLooping;
            this.setVolume = setVolume;
        }

        public override void ExecuteAction(string arg1Value)
        {
            string justAudioName = ParseVariables(audioName, arg1Value);

            // The prefix check ignores case, so Placeholder-Door and placeholder-door both end
            // here without calling AudioManager.
            if (justAudioName.ToLower().StartsWith("placeholder"))
            {
                ExecutePlaceholderAudio(justAudioName);
                return;
            }

            if (isMusic == true)
            {
                // Music uses neither the world element nor the looping and volume fields.
                if (isPlaying == true)
                {
                    AudioManager.Instance.PlayMusic(justAudioName, true);
                }
                else
                {
                    AudioManager.Instance.StopMusic();
                }
            }
            else
            {
                string worldElName = ParseVariables(worldElementName, arg1Value);
                int followUniqueWorldElChildIndex = -1;
                // A trailing .GetChild(0) means the sound follows the element's first child:
                // Radio.GetChild(0) looks up the element Radio and then uses its child 0. Only
                // index 0 is recognised.
                if (worldElName.EndsWith(".GetChild(0)") == true)
                {
                    followUniqueWorldElChildIndex = 0;
                    worldElName = worldElName.Remove(worldElName.Length - ".GetChild(0)".Length); //remove
                }

                GameObject worldElObj = GlobalStorage.Instance.WorldData.GetGameObjectByUniqueWorldElementID(worldElName);
                // An empty name is not reported and leaves no transform, so the sound plays in 2D.
                if (worldElObj == null && worldElName != string.Empty)
                {
                    Debug.LogError("Could not find unique world element by the name:" + worldElName);
                }

                Transform followedTransform = null;
                if (worldElObj != null)
                {
                    followedTransform = worldElObj.transform;
                    if (followUniqueWorldElChildIndex >= 0)
                    {
                        // Transform.GetChild throws when there is no child at that index rather
                        // than returning null, so the child count is checked first.
                        followedTransform = followUniqueWorldElChildIndex < followedTransform.childCount ? followedTransform.GetChild(followUniqueWorldElChildIndex) : null;
                        // A missing child is only logged, and the sound falls back to 2D.
                        if (followedTransform == null)
                        {
                            Debug.Log("Child of follow uniqueworldelement could not be found");
                        }
                    }
                }

                AudioClip audioClip = GameSounds.Instance.GetAudioClipByName(justAudioName);
                if (audioClip != null)
                {
                    if (isPlaying == true)
                    {
                        if (followedTransform == null)
                        {
                            AudioManager.Instance.Play2D(audioClip,volume,1,isLooping);
                        }
                        else
                        {
                            AudioManager.Instance.Play(followedTransform, audioClip,volume,1,isLooping);
                        }

                    }
                    else
                    {
                        if (followedTransform == null)
                        {
                            AudioManager.Instance.Stop2D(audioClip);
                        }
                        else
                        {
                            AudioManager.Instance.Stop(followedTransform, audioClip);
                        }
                    }
                }
                else
                {
                    // An unknown clip name is reported, and nothing plays or stops.
                    Debug.LogError("Audio Clip Variable of that name could not be found:" + justAudioName);
                    return;
                }
            }
        }

        /// <summary>
        /// The label is the text after the first hyphen: placeholder-door creak gives door creak.
        /// Without a hyphen, the whole name is logged.
        /// </summary>
        void ExecutePlaceholderAudio(string audioName)
        {
            int indexOfHyphen = audioName.IndexOf("-");
            string audioLabel = string.Empty;
            if (indexOfHyphen >= 0)
            {
                audioLabel = audioName.Substring(indexOfHyphen + 1);
            }
            else
            {
                audioLabel = audioName;
            }
            Debug.Log("Placeholder for misssing audio:" + audioLabel);
        }
        
        public override string GetShortActionName()
        {
            return SHORT_NAME;
        }
    }
}
