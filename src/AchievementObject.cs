using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlType("AchievementObject")]
public class AchievementObject
{
    public enum StateTypes
    {
        /// <summary>
        /// Default type
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// It hasn't been achieved yet.
        /// </summary>
        NotAchieved,
        /// <summary>
        /// The achievement has been achieved but its submission
        /// to the service hasn't been confirmed yet
        /// </summary>
        AchievedPendingSubmission,
        /// <summary>
        /// It has been achieved and the service
        /// has confirmed getting it.
        /// </summary>
        AchievedAndSubmitted,
    }


    [XmlAttribute]
    public string id = null;
    [XmlAttribute]
    public string title = null;
    [XmlElement]
    public string conditional = null;
    [XmlAttribute]
    public int steamID = -1;

    /// <summary>
    /// A list of all variables names used inside the conditional
    /// </summary>
    private List<string> conditionalVariableNames = new List<string>();

    /// <summary>
    /// The current state of the achievement
    /// </summary>
    private StateTypes stateType = StateTypes.Unknown;

    public List<string> GetConditionalVariableNames()
    {
        return conditionalVariableNames;
    }

    public StateTypes StateType
    {
        get
        {
            return stateType;
        }
    }

    public void SetState(StateTypes newType)
    {
        stateType = newType;
    }

    /// <summary>
    /// Pending counts as achieved, so stamps appear before the service confirms.
    /// </summary>
    public bool IsAchieved()
    {
        return (stateType == StateTypes.AchievedAndSubmitted || stateType == StateTypes.AchievedPendingSubmission);
    }

    /// <summary>
    /// Parse out a list of all variables names used inside the conditional
    /// </summary>
    public void ParseOutVariableNamesFromConditionals()
    {
        int startIndex = 0;
        int nameEndIndex;
        string variableName = string.Empty;
        conditionalVariableNames.Clear();

        while (startIndex >= 0)
        {
            startIndex = conditional.IndexOf("Variable[", startIndex);

            if (startIndex < 0)
                break;

            // 10 == length to: Variable[@
            startIndex += 10;
            nameEndIndex = conditional.IndexOf('"', startIndex);
            // A name with no closing quote is logged and the search moves on from after its
            // prefix.
            if (nameEndIndex > 0)
            {
                variableName = conditional.Substring(startIndex, nameEndIndex - startIndex);
                conditionalVariableNames.Add(variableName);
                startIndex = nameEndIndex;
            }
            else
            {
                Debug.LogError("Unknown index (variable not in proper format):" + conditional);
            }
        }
    }

    public override string ToString()
    {
        return "ID:" + id + ", title:" + title + ", conditional:" + conditional + " steamID:" + steamID;
    }
}
