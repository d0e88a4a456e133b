/*
 * Watches keyboard text typed on the title screen and feeds each character into two rolling
 * buffers, one per cheat phrase. When the latest characters spell a phrase, the matching saved
 * setting is switched on and saved at once. The first phrase also shows the badge and plays a
 * sound with a particle burst. Holding Left Shift and pressing B or D turns those same two
 * settings back off. Start shows the badge straight away if the saved settings already have it
 * unlocked.
 */
using UnityEngine;

public class BackerBadge : MonoBehaviour 
{
    public GameObject badge;

    public MenuScreenManager msm;

	public AudioClip gruntBirthday;
	public ParticleSystem particles;

	/// <summary>
	/// Keeps a sliding window exactly as long as its phrase, so a match depends only on the most
	/// recent characters typed, whatever came before them. Until enough characters arrive, the
	/// window still holds default '\0' entries and cannot match.
	/// </summary>
	class CheatPhrase
	{
		public string phrase;
		char[] phraseCharacters;
		public char[] characters;
		
		public CheatPhrase(string phrase)
		{
			this.phrase = phrase;
			phraseCharacters = this.phrase.ToCharArray();
			characters = new char[phrase.Length];
		}
		
		public bool AddCharacterAndCheckForPhrase(char character)
		{
			//Move characters back one
			for(int i=1;i<characters.Length;i++)
			{
				characters[i-1] = characters[i];
			}
			
			characters[characters.Length-1] = character;
			
			bool phraseCompleted = true;
			for(int i=0;i<characters.Length;i++)
			{
				if(characters[i] != phraseCharacters[i])
				{
					phraseCompleted = false;
					break;
				}
			}
			
			return phraseCompleted;
		}
	}


	CheatPhrase unlockAllPhrase = new CheatPhrase("imcoolerthanmostpeople"); 
	CheatPhrase unlockDayRewindPhrase = new CheatPhrase("dayrewindunlock");

    void Start()
    {
        if(SettingsManager.Settings.GetBadgeUnlocked())
        {
            badge.SetActive(true);
            Debug.Log("Showing Kickstarter badge");
        }
    }

    void Update()
    {
        // Typing on any other screen is ignored, and both windows keep what they held until the
        // title screen is shown again.
        if(msm.currentScreen != msm.titleScreen)
        {
            return;
        }

        string type = Input.inputString;
		char c;

		// Input.inputString can carry several characters in one frame, and each is fed in order to
		// both phrases so none is skipped.
		for(int i=0;i<type.Length;i++)
	    {
			c = type[i];
					
			if(unlockAllPhrase.AddCharacterAndCheckForPhrase(c))
			{
				badge.SetActive(true);
				Debug.Log("KICKSTARTER BADGE UNLOCKED SUCCESSFULLY");
	            SettingsManager.Settings.SetBadgeLock(true);
	            SettingsManager.SaveIfDirty();
	
				Party();
			}
			
			if(unlockDayRewindPhrase.AddCharacterAndCheckForPhrase(c))
			{
				Debug.Log("Success-DayRewindUnlocked");
				
				SettingsManager.Settings.SetIsMainStoryComplete(true);
				SettingsManager.SaveIfDirty();
			}
		}

		
        // GetKeyDown fires only on the frame B goes down, so the reset happens once per press
        // while Left Shift is held.
        if(Input.GetKeyDown(KeyCode.B) && Input.GetKey(KeyCode.LeftShift))
        {
            SettingsManager.Settings.SetBadgeLock(false);
            badge.SetActive(false);
            SettingsManager.SaveIfDirty();
        }
        
        if(Input.GetKeyDown(KeyCode.D) && Input.GetKey(KeyCode.LeftShift))
        {		
			SettingsManager.Settings.SetIsMainStoryComplete(false);
			SettingsManager.SaveIfDirty();
        }

	}

	//Happy Birthday to me.
	void Party()
	{
		AudioManager.Instance.Play2D(gruntBirthday);
		particles.Play();
	}
}
