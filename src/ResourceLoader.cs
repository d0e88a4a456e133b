using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads XML text from the Resources folder; paths have no extension and no trailing slash.
/// </summary>
public static class ResourceLoader
{
	/// <summary>
	/// Returns an empty string when there is no such resource.
	/// </summary>
	public static string LoadXMLFromResources(string fileName, string folderPath)
	{
		TextAsset textAsset = Resources.Load<TextAsset>(folderPath + "/" + fileName);
		return textAsset != null ? textAsset.text : string.Empty;
	}

	public static List<TextAssetCustom> LoadAllXMLFromResources(string folderPath)
	{
		List<TextAssetCustom> assets = new List<TextAssetCustom>();
		foreach (TextAsset textAsset in Resources.LoadAll<TextAsset>(folderPath))
		{
			assets.Add(new TextAssetCustom(textAsset.name, textAsset.text));
		}
		return assets;
	}
}
