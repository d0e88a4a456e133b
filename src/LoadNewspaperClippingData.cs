/*
 * Reads and writes the per-story newspaper clipping list as XML. Saving serializes
 * NewspaperClippingData to a UTF-8 file under the story's Summary folder, creating that folder if
 * needed. Loading gets the text for the same file name and folder through ResourceLoader and
 * deserializes it.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class LoadNewspaperClippingData  
{
	#region Constants
	public const string FILE_NAME = "NewspaperClippingData";
	public const string XML_FOLDER = "/Summary";
	#endregion

	private static string GetCurrentFilePathByStoryType(StoryManager.StoryTypes storyType)
	{
		// The path mirrors the folder Load passes to ResourceLoader (Data, then the story folder,
		// then /Summary), but it is rooted at Application.dataPath/Resources and carries the .xml
		// extension.
		return Application.dataPath + "/Resources/Data" + StoryManager.GetStoryFolderFromStoryType(storyType) + "/Summary/" + FILE_NAME + ".xml";
	}


    public static void SaveInternal(NewspaperClippingData data, StoryManager.StoryTypes storyType)
    {
        SaveInternal(GetCurrentFilePathByStoryType(storyType), data);
    }

    private static void SaveInternal(string filePath, NewspaperClippingData data)
    {
        // Any failure, from directory creation to serialization, is logged with the path and
        // swallowed, so the caller is not told that nothing was written.
        try 
        {
            XmlSerializer serializer = new XmlSerializer(typeof(NewspaperClippingData));

			var foldertoUse = Path.GetDirectoryName(filePath);

			bool directoryCheck = Directory.Exists(foldertoUse);
			if (!directoryCheck)
			{
				Directory.CreateDirectory(foldertoUse);
			}

            // FileMode.Create truncates an existing file, so no old content trails the new XML.
            Stream fs = new FileStream(filePath, FileMode.Create);

            using (StreamWriter writer = new StreamWriter(fs, System.Text.Encoding.UTF8 ))
            {
                serializer.Serialize(writer, data);
            }

            fs.Close();
        }
		catch (System.Exception ex)
		{
			Debug.LogError("Unable to save data:" + filePath  + "\n" + ex);
		}
    }

	public static NewspaperClippingData Load(StoryManager.StoryTypes storyType)    
    {
        NewspaperClippingData finalData;
		// Loading has no try/catch, so a deserialization error reaches the caller.
		var resultString = ResourceLoader.LoadXMLFromResources(FILE_NAME, "Data" + StoryManager.GetStoryFolderFromStoryType(storyType) + XML_FOLDER);
    
        XmlSerializer serializer = new XmlSerializer(typeof(NewspaperClippingData));
        using ( TextReader reader = new StringReader(resultString) )
        {
            finalData = (NewspaperClippingData)serializer.Deserialize( reader );
        }
                        
        return finalData;
    }
}
