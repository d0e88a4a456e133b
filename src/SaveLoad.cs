using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes SaveStateData as plain XML under the persistent data folder, one file per
/// story, plus one shared testing save.
/// </summary>
public static class SaveLoad
{
	const string SAVE_FILE_SUFFIX = "Save.xml";
	const string TESTING_SAVE_FILE_NAME = "TestingSave.xml";
	const string COMPLETED_SAVE_FILE_SUFFIX = "CompletedSave.xml";
	const string TEMP_BUG_REPORT_SAVE_FILE_NAME = "BugReportSave.xml";

	// Saves are plain XML, never encrypted.
	public static bool IsEncypted
	{
		get { return false; }
	}

	public static string GetCurrentFilePathBasedOnStory(StoryManager.StoryTypes storyType)
	{
		return Application.persistentDataPath + "/" + StoryManager.GetStoryAsID(storyType) + SAVE_FILE_SUFFIX;
	}

	public static string GetTempUnencryptedSaveFilePath()
	{
		return Application.persistentDataPath + "/" + TEMP_BUG_REPORT_SAVE_FILE_NAME;
	}

	/// <summary>
	/// Writes to the file of the story the variable system holds.
	/// </summary>
	public static void Save(SaveStateData data)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		XmlSerializer serializer = new XmlSerializer(typeof(SaveStateData));
		using (StreamWriter writer = new StreamWriter(GetCurrentFilePathBasedOnStory(StoryManager.GetStoryTypeFromVariableSystem())))
		{
			serializer.Serialize(writer, data);
		}
	}

	/// <summary>
	/// A story with no save gives empty data.
	/// </summary>
	public static SaveStateData Load(StoryManager.StoryTypes storyType)
	{
		return LoadFullPath(GetCurrentFilePathBasedOnStory(storyType));
	}

	public static SaveStateData LoadFullPath(string path)
	{
		if (!File.Exists(path))
		{
			return new SaveStateData();
		}
		XmlSerializer serializer = new XmlSerializer(typeof(SaveStateData));
		using (StreamReader reader = new StreamReader(path))
		{
			return (SaveStateData)serializer.Deserialize(reader);
		}
	}

	public static void CopySaveToTestSave(StoryManager.StoryTypes storyType)
	{
		CopyIfExists(GetCurrentFilePathBasedOnStory(storyType), Application.persistentDataPath + "/" + TESTING_SAVE_FILE_NAME);
	}

	public static SaveStateData LoadTestingSave()
	{
		return LoadFullPath(Application.persistentDataPath + "/" + TESTING_SAVE_FILE_NAME);
	}

	/// <summary>
	/// Keeps a copy of the finished story's save. Nothing is sent anywhere.
	/// </summary>
	public static void BackupCompletedSaveGame(bool sendToServer, StoryManager.StoryTypes storyType)
	{
		CopyIfExists(GetCurrentFilePathBasedOnStory(storyType), Application.persistentDataPath + "/" + StoryManager.GetStoryAsID(storyType) + COMPLETED_SAVE_FILE_SUFFIX);
	}

	public static void CreateUnencyrptedBugReportSave(StoryManager.StoryTypes storyType)
	{
		CopyIfExists(GetCurrentFilePathBasedOnStory(storyType), GetTempUnencryptedSaveFilePath());
	}

	public static void DeleteExistingTempUnencryptedSave()
	{
		if (File.Exists(GetTempUnencryptedSaveFilePath()))
		{
			File.Delete(GetTempUnencryptedSaveFilePath());
		}
	}

	static void CopyIfExists(string sourcePath, string destinationPath)
	{
		if (File.Exists(sourcePath))
		{
			File.Copy(sourcePath, destinationPath, true);
		}
	}
}
