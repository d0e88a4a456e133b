using UnityEngine;
using System.Collections.Generic;

public class GameMusicList : MonoBehaviour
{
    public const string NO_MUSIC_ID = "None";     

    public MusicInfoObject[] musicList;

    /// <summary>
    /// Gets a song by ID.  Message is we can't find it if not found
    /// </summary>
    /// <returns>The music by I.</returns>
    /// <param name="id">Identifier.</param>
    public MusicInfoObject GetMusicInfoObjByID(string id)
    {
        for (int i = 0; i < musicList.Length; ++i)
        {
            // assume unique IDs
            if (musicList[i].MusicID == id)
            {
                return musicList[i];
            }
        }

        // NO_MUSIC_ID is never in musicList, so a miss here is expected and silent.
        if (id == NO_MUSIC_ID)
        {
        }
        else if (id == string.Empty)
        {
            Debug.LogError("Missing music info id");
        }
        else
        {
            Debug.LogError("Unable to find music info by id:" + id);
        }       

        return null;
    }

    /// <summary>
    /// Gets the music track i ds.
    /// </summary>
    /// <returns>The music track i ds.</returns>
    public List<string> GetMusicTrackIDs()
    {
        List<string> lstMusicNames = new List<string>();

        // add our no music entry
        lstMusicNames.Add(NO_MUSIC_ID);

        foreach(MusicInfoObject mo in musicList)
        {
            lstMusicNames.Add(mo.MusicID);
        }

        return lstMusicNames;
    }
}
