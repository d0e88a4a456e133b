using UnityEngine;

/// <summary>
/// The build number, read from the text resource Resources/VersionInfoStorage.
/// </summary>
public class VersionInfoStorage
{
	const string RESOURCE_PATH = "VersionInfoStorage";

	string buildNumber;

	VersionInfoStorage(string buildNumber)
	{
		this.buildNumber = buildNumber;
	}

	/// <summary>
	/// Without the resource the build number is empty.
	/// </summary>
	public static VersionInfoStorage LoadVersionInfoStorageFromResources()
	{
		TextAsset textAsset = Resources.Load<TextAsset>(RESOURCE_PATH);
		return new VersionInfoStorage(textAsset != null ? textAsset.text.Trim() : string.Empty);
	}

	public string GetBuildNumber()
	{
		return buildNumber;
	}
}
