using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Store achievement information from the XML
/// </summary>
[XmlRoot("AchievementData")]
[Serializable]
public class AchievementData 
{
    /// <summary>
    /// Data for all the achievements of a modules.
    /// </summary>
    public List<AchievementObject> Items = new List<AchievementObject>();

    // Quick lookup for getting achievements via id
    private Dictionary<string, AchievementObject> itemsDictionary = new Dictionary<string, AchievementObject>();

    /// <summary>
    /// Get Achievement object via an ID
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public AchievementObject GetAchievementByID(string id)
    {
        AchievementObject result = null;
        if(!itemsDictionary.TryGetValue(id, out result))
        {
            Debug.LogWarning("Could not find achievement by id:" + id);
        }
        return result;
    }

    /// <summary>
    /// Setup some additional information
    /// </summary>
    public void Setup()
    {
        // Cache off some most used items as dictionaries for achievement lookups
        for (int i = 0; i < Items.Count; i++)
        {
            // Dictionary.Add throws on a duplicate id, and Setup must run only once per instance.
            itemsDictionary.Add(Items[i].id, Items[i]);
        }
    }
}
