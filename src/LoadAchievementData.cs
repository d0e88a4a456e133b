/// <summary>
/// Reads the achievement list from XML into AchievementData and can write it back. Load fetches the
/// XML text through ResourceLoader, by the name AchievementData under Data/Achievements, and
/// deserializes it with XmlSerializer. The result's lookup dictionary stays empty until Setup runs,
/// which AchievementManager does next. SaveInternal serializes to currentFilePath, a file under
/// Resources/Data/Achievements inside Application.dataPath, and creates the folder first if it is
/// missing. Save exceptions are caught and logged, while exceptions from Load reach the caller.
/// </summary>
public class LoadAchievementData
{
    public const string FILE_NAME = "AchievementData";
    public const string XML_FOLDER = "/Achievements";

    public static string currentFilePath = UnityEngine.Application.dataPath + "/Resources/Data/Achievements/AchievementData.xml";

    public static void SaveInternal(AchievementData data)
    {
        SaveInternal(currentFilePath, data);
    }

    private static void SaveInternal(string filePath, AchievementData data)
    {
        try
        {
            // Setup serializer
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(AchievementData));

            // Figure out and create any needed directories
            string dirPath = System.IO.Path.GetDirectoryName(filePath);
            bool doesDirExist = System.IO.Directory.Exists(dirPath);
            if (!doesDirExist)
                System.IO.Directory.CreateDirectory(dirPath);

            // Save out data
            System.IO.Stream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(stream, System.Text.Encoding.UTF8))
            {
                serializer.Serialize(sw, data);
            }
            stream.Close();
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError("Unable to save data:" + filePath + "\n" + e);
        }
    }

    /// <summary>
    /// This is only needed once when the game is preloaded.
    /// This shouldn't ever need to be called if you modify the achievements normally.
    /// </summary>
    public static AchievementData Load()
    {
        string xmlString = ResourceLoader.LoadXMLFromResources(FILE_NAME, "Data/Achievements");

        AchievementData data;
        System.Xml.Serialization.XmlSerializer szer = new System.Xml.Serialization.XmlSerializer(typeof(AchievementData));

        using (System.IO.TextReader txtreader = new System.IO.StringReader(xmlString))
        {
            data = (AchievementData)szer.Deserialize(txtreader);
        }

        return data;
    }
}
