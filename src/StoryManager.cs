/*
 * Converts between the StoryTypes enum and the story ID strings used as folder names. It also
 * reads the active story index from save data or from the live variable system. Unknown values map
 * to RitaStory with a logged error.
 */
using UnityEngine;

public static class StoryManager {
    public enum StoryTypes { Unset = -1, RitaStory, IndieIslandStory }
    public const string ACTIVE_STORY_INDEX_VARIABLE_NAME = "ActiveStoryIndex";
    private const string RITA_STORY_ID = "RitaStory";
    private const string INDIE_ISLAND_STORY_ID = "IndieIslandStory";


    /// <summary>
    /// For example, IndieIslandStory gives "/IndieIslandStory".
    /// </summary>
    public static string GetStoryFolderFromStoryType(StoryTypes storyType) {
        string returnStr = "/" + GetStoryAsID(storyType);
        return returnStr;
    }

    public static string GetStoryAsID(StoryTypes storyType) {
        string returnStr;
        switch(storyType) {
            case StoryTypes.RitaStory:
                returnStr = RITA_STORY_ID;
                break;
            case StoryTypes.IndieIslandStory:
                returnStr = INDIE_ISLAND_STORY_ID;
                break;
            // Unset, or any number cast to StoryTypes outside the listed values, ends up here.
            default:
                Debug.LogError("Could not find folder path from story type:" + storyType + ", falling back to RitaStory for now");
                returnStr = RITA_STORY_ID;
                break;
        }

        return returnStr;
    }

	public static StoryTypes GetStoryTypeFromSaveStateData(SaveStateData data) {
        StoryTypes returnType = StoryTypes.Unset;
        int val;
        // A missing or non-numeric value gives Unset. A number such as 5 is cast without a range
        // check, and GetStoryAsID later maps it to RitaStory.
        if (int.TryParse(data.ManuallyGetVariableFromSaveStateByName(ACTIVE_STORY_INDEX_VARIABLE_NAME), out val)) {
            returnType = (StoryTypes)val;
        }

		return returnType;
	}

    public static StoryTypes GetStoryTypeFromVariableSystem() {
        // Unlike the save-data path, this has no Unset fallback: the number is cast straight to
        // StoryTypes.
        return (StoryTypes)GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(ACTIVE_STORY_INDEX_VARIABLE_NAME).GetValNumber();
    }

}
