using System.Xml.Serialization;
using System.IO;
using System;
using UnityEngine;

/// <summary>
/// Settings manager. This class handles saving and loading and serialization/deserilizations
/// of the players settings to xml
/// </summary>
public class SettingsManager
{
	private const string XML_EXTENSION = ".xml";
	private const string SAVE_FILENAME = "DyscourseSettings";
	private const string EDITOR_SAVE_FILENAME = "EditorDyscourseSettings";

	/// <summary>
	/// Null until the first load; ClearLoadedSettings and DeleteAndClear reset it.
	/// </summary>
	private static SettingData settings = null;

	public static SettingData Settings
	{
		get{ return settings; }
	}

	/// <summary>
	/// Clears all of the loaded settings -- use loadifnotloaded if you would just like to load settings
	/// </summary>
	public static void ClearLoadedSettings()
	{
		settings = null;
	}

	private static string GetFilePath()
	{
		return Application.persistentDataPath + "/" + SAVE_FILENAME + XML_EXTENSION;
	}

	/// <summary>
	/// Saves if if setting is dirty, otherwise do nothing.
	/// </summary>
	public static void SaveIfDirty()
	{
		if (settings != null) 
		{
			// Skips writing when nothing changed since the last load or save.
			if(settings.IsSettingDirty)
			{
				Save ();
			}
		}
		else
		{
			Debug.LogWarning ("Could not save because no settings where loaded");
		}
	}

	public static void Save()
	{
		Save (GetFilePath ());
	}
	
	/// <summary>
	/// Save the specified filePath.
	/// </summary>
	/// <param name="filePath">File path.</param>
	private static void Save(string filePath)
	{
		// Fills the serializable lists from the dictionaries; settings must not be null here.
		settings.PrepareDataForSaving ();

		try 
		{
			XmlSerializer lSerilizedVersion = new XmlSerializer(typeof(SettingData));

			// Creates persistentDataPath if it does not exist yet.
			var directory = Path.GetDirectoryName(filePath);
			bool exists = Directory.Exists(directory);
			
			if(!exists)
			{
				Directory.CreateDirectory(directory);
			}
			
			// FileMode.Create replaces any existing file.
			Stream lSteam = new FileStream(filePath, FileMode.Create);
			
			using(StreamWriter streamWriter = new StreamWriter(lSteam, System.Text.Encoding.UTF8))
			{
				lSerilizedVersion.Serialize(streamWriter, settings);
			}
			
			lSteam.Close();
		} 
		catch (Exception anException) 
		{
			Debug.LogError("Unable to save/serialize settings data:" + filePath + "\n" + anException);
		}

		// Runs even when writing failed, rebuilding the dictionaries and clearing the dirty flag,
		// so a failed save is not retried until the next change.
		settings.FinalizeData ();
	}
	
	/// <summary>
	/// Loads if not loaded.
	/// </summary>
	public static void LoadIfNotLoaded()
	{
		if (settings == null) 
		{
			Load();
		}
	}

	/// <summary>
	/// Load this instance by loading the save file. It wipes the current settings!!!
	/// </summary>
	public static void Load()
	{
		Load (GetFilePath());
	}
	
	private static void Load(string filePath)
	{
		// Reloading discards unsaved changes; this only warns.
		if (settings != null && settings.IsSettingDirty) 
		{
			Debug.LogWarning ("Reload settings while you have changes is most likely not the desired result");
		}

		if (File.Exists (filePath)) 
		{

			try 
			{
				XmlSerializer lSerilizedVersion = new XmlSerializer(typeof(SettingData));

				using(Stream lSteam = new FileStream(filePath, FileMode.Open))
				{
					settings = lSerilizedVersion.Deserialize(lSteam) as SettingData;
				}
			} 
			catch (Exception anException) 
			{
				Debug.LogError("Unable to load/deserialize settings data:" + filePath + "\n" + anException);

				// An unreadable file gives default settings; the file is overwritten only on the
				// next save of changed data.
				settings = new SettingData ();
			}
		}
		else
		{
			settings = new SettingData();
		}

		// Outside the try, so an exception here, such as a duplicate key, is not caught.
		settings.FinalizeData ();
	}

	public static void DeleteAndClear()
	{
		string filePath = GetFilePath();		
		
		settings = null;

		if (File.Exists (filePath)) 
		{
			File.Delete (filePath);		
		}
		
		// With settings null and the file gone, this leaves fresh default settings without the
		// dirty warning.
		Load ();
	}
}
