/*
 * Options sub-screen for the music volume, SFX volume and voice murmur settings. Each field raises
 * OnSelected, and the screen keeps the last one selected. While the screen is active, Update turns
 * a left or right press into a change to that field. Each change goes through AudioSettingManager,
 * and the label and prev/next arrows are redrawn from the value it returns. The scroll sound plays
 * only if the value changed, and settings are saved when the screen hides.
 */
using UnityEngine;

public class AudioScreen : MenuScreen 
{
	public SettingChangeField musicVolumeSettingField;
	public SettingChangeField sfxVolumeSettingField;
	public SettingChangeField voiceMurmurSettingField;

	/// <summary>
	/// Stays null until a field raises OnSelected; a left or right press before that only logs an
	/// error.
	/// </summary>
	private SettingChangeField currSelectedSettingField;

	/// <summary>
	/// Handlers are added on enable and removed on disable, so a disabled screen leaves no
	/// subscriptions on the fields.
	/// </summary>
	public override void OnEnable()
	{
		musicVolumeSettingField.OnSelected += SettingFieldSelected;
		sfxVolumeSettingField.OnSelected += SettingFieldSelected;
		voiceMurmurSettingField.OnSelected += SettingFieldSelected;
	}

	public override void OnDisable()
	{
		musicVolumeSettingField.OnSelected -= SettingFieldSelected;
		sfxVolumeSettingField.OnSelected -= SettingFieldSelected;
		voiceMurmurSettingField.OnSelected -= SettingFieldSelected;
	}

	private void SettingFieldSelected(SettingChangeField selectedSettingField)
	{
		currSelectedSettingField = selectedSettingField;
	}

	public override void Show(ScreenManager s)
	{
		base.Show (s);
		s.SetCurrentScreen(this, s);
		s.audioScreen.gameObject.SetActive(true);
		s.optionsScreen.gameObject.SetActive(false);
		UpdateValues();
	}
	
	public override void Hide(ScreenManager s)
	{		
		base.Hide (s);
		s.optionsScreen.gameObject.SetActive(true);
		s.audioScreen.gameObject.SetActive(false);

		// Changes made while the screen was open are written only here, through SaveIfDirty.
		SaveValues();
	}
	
	public override void Back(ScreenManager s)
	{
		base.Back (s);

		Hide(s);
		s.optionsScreen.Show(s);
	}

	private void Update()
	{
		if (!isScreenActive)
		{
			return;
		}

		if (InputManagerGlobal.Instance.SingleClickRight || InputManagerGlobal.Instance.SingleClickLeft)
		{
			// Right raises the value and left lowers it; if both register in the same frame, right
			// wins.
			bool valueUp = InputManagerGlobal.Instance.SingleClickRight;
			bool valueChangeSuccessful = false;

			if(currSelectedSettingField == musicVolumeSettingField)
			{
				valueChangeSuccessful = MusicVolumeChange(valueUp);
			}
			else if(currSelectedSettingField == sfxVolumeSettingField)
			{
				valueChangeSuccessful = SfxVolumeChange(valueUp);
			}
			else if(currSelectedSettingField == voiceMurmurSettingField)
			{
				valueChangeSuccessful = VoiceMurmursChange(valueUp);
			}
			else
			{
				Debug.LogError("AudioScreen - Unknown Setting Field Type:" + currSelectedSettingField);
			}

			if(valueChangeSuccessful)
			{
				AudioManager.Instance.Play2D(MenuSounds.Instance.menuScroll);
			}
		}
	}

	private void UpdateValues()
	{
		MusicVolumeTextUpdate();
		SfxVolumeTextUpdate();
		VoiceMurmursTextUpdate();
	}

	private void SaveValues()
	{
		SettingsManager.SaveIfDirty();
	}

	// Music Volume

	private void MusicVolumeTextUpdate()
	{
		MusicVolumeTextUpdate(AudioSettingManager.GetMusicVolume());
	}

	/// <summary>
	/// Arrow states come from AudioSettingManager, so the prev/next buttons show whether a lower or
	/// higher volume exists from this value.
	/// </summary>
	private void MusicVolumeTextUpdate(int volume)
	{
		musicVolumeSettingField.SetText(volume.ToString());
		bool prevAvailable = AudioSettingManager.DoesPrevMusicVolumeExist(volume);
		bool nextAvailable = AudioSettingManager.DoesNextMusicVolumeExist(volume);
		musicVolumeSettingField.SetPrevNextButtonStates(prevAvailable, nextAvailable);
	}
	
	/// <summary>
	/// Steps the volume by one and lets AudioSettingManager apply it. The returned value is taken
	/// as the applied volume, so if it equals the old volume the method returns false and Update
	/// plays no sound.
	/// </summary>
	public bool MusicVolumeChange(bool up)
	{
		int curVolume = SettingsManager.Settings.GetMusicVolume();
		int oldVolume = curVolume;

		if (up)
		{
			curVolume ++;
		}
		else
		{
			curVolume --;
		}
		
		curVolume = SetMusicVolume(curVolume);
		
		return oldVolume != curVolume;
	}
	
	private int SetMusicVolume(int volume)
	{
		volume = AudioSettingManager.SetMusicVolume(volume);
		
		MusicVolumeTextUpdate(volume);
		
		return volume;
	}
	
	// Sfx Volume
	
	private void SfxVolumeTextUpdate()
	{
		SfxVolumeTextUpdate(AudioSettingManager.GetSfxVolume());
	}
	
	private void SfxVolumeTextUpdate(int volume)
	{
		sfxVolumeSettingField.SetText(volume.ToString());

		bool prevAvailable = AudioSettingManager.DoesPrevSfxVolumeExist(volume);
		bool nextAvailable = AudioSettingManager.DoesNextSfxVolumeExist(volume);
		sfxVolumeSettingField.SetPrevNextButtonStates(prevAvailable, nextAvailable);
	}

	public bool SfxVolumeChange(bool up)
	{
		int curVolume = SettingsManager.Settings.GetSFXVolume();
		int oldVolume = curVolume;
		
		if (up)
		{
			curVolume ++;
		}
		else
		{
			curVolume --;
		}
		
		curVolume = SetSfxVolume(curVolume);
		
		return oldVolume != curVolume;
	}
	
	private int SetSfxVolume(int volume)
	{
		volume = AudioSettingManager.SetSfxVolume(volume);
		
		SfxVolumeTextUpdate(volume);
		
		return volume;
	}

	// Voice Murmurs
	
	private void VoiceMurmursTextUpdate()
	{
		VoiceMurmursTextUpdate(AudioSettingManager.GetVoiceMurmur());
	}
	
	private void VoiceMurmursTextUpdate(bool on)
	{
		voiceMurmurSettingField.SetText(on ? "ON": "OFF");

		voiceMurmurSettingField.SetPrevNextButtonStates(
			AudioSettingManager.DoesPrevVoiceMurmurExist(on), 
			AudioSettingManager.DoesNextVoiceMurmurExist(on));
	}
	
	/// <summary>
	/// Only off-to-on on a right press, or on-to-off on a left press, changes the value. For
	/// example, pressing right while already on leaves it on, so the method returns false and no
	/// sound plays.
	/// </summary>
	public bool VoiceMurmursChange(bool up)
	{
		bool curVal = AudioSettingManager.GetVoiceMurmur();
		bool oldVal = curVal;

		if (curVal == false && up)
		{
			curVal = true;
		}
		if (curVal == true && !up)
		{
			curVal = false;
		}
		
		curVal = SetVoiceMurmurs(curVal);
		
		return curVal != oldVal;
	}
	
	/// <summary>
	/// The label follows the value AudioSettingManager reports after setting, not the requested
	/// one.
	/// </summary>
	private bool SetVoiceMurmurs(bool on)
	{
		on = AudioSettingManager.SetVoiceMurmur(on);
		
		VoiceMurmursTextUpdate(on);
		
		return on;
	}
}
