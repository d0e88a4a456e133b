/*
 * Manages situation-specific groups that sit as direct children of this object and keeps one group
 * active at a time. Awake switches every child off and registers each SituationSpecificGroup under
 * its GameObject name. SetActiveSituation reduces a full situation name to the text before its
 * first underscore, deactivates the previous group and its recorded children, then activates the
 * matching group. Activating a group enables its GameObject and adds its elements to their lists;
 * deactivating reverses both. The active names are recorded only when the lookup succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SituationSpecificsManager : MonoBehaviour {

    private string activeSituationName = string.Empty;
    private string activeSituationFullName = string.Empty;
    List<string> activeSituationChildren = new List<string>();

    /// <summary>
    /// Groups keyed by the name of their child GameObject. SetActiveSituation looks them up by the
    /// part of a situation name before its first underscore.
    /// </summary>
    Dictionary<string, SituationSpecificGroup> situationSpecificsGroupContainers;

    public string ActiveSituationName { get { return activeSituationName; } }
    public string ActiveSituationFullName { get { return activeSituationFullName; } }
    public List<string> ActiveSituationChildren { get { return activeSituationChildren; } }

    // Use this for initialization
    void Awake()
    {
        activeSituationName = string.Empty;
        activeSituationFullName = string.Empty;
        activeSituationChildren.Clear();

        situationSpecificsGroupContainers = new Dictionary<string, SituationSpecificGroup>();

        GameObject childObj;
        SituationSpecificGroup specificsGroup;
        for (int i = 0; i < transform.childCount; i++)
        {
            childObj = transform.GetChild(i).gameObject;
            // Starting every child inactive means a later activation passes the activeSelf check
            // in InternalSetActiveSituation.
            if (childObj.activeInHierarchy == true)
            {
                childObj.SetActive(false); //sometime this get turned on on accident in editor. This makes sure it gets deactivated
            }

            specificsGroup = childObj.GetComponent<SituationSpecificGroup>();

            if (specificsGroup != null)
            {
                specificsGroup.Setup();
                // Two children with the same name make Dictionary.Add throw.
                situationSpecificsGroupContainers.Add(childObj.name, specificsGroup);
            }
            else
            {
                Debug.LogError("Situation Specifics Group (" + childObj.name + ") needs the component SituationSpecificsGroup attached");
            }

        }
    }

    public void SetActiveSituation(string situationFullName)
    {
        // Repeating the current full name changes nothing. A different full name with the same
        // short name still deactivates and then reactivates that group.
        if (situationFullName != ActiveSituationFullName)
        {
            string situationShortName = ConvertSituationFullNameToShortName(situationFullName);
            // The old group is switched off before the lookup. On an unknown name nothing stays
            // active.
            DeactivateActivateSituation();
            bool result = InternalSetActiveSituation(situationShortName, true);
            if (result == true)
            {
                activeSituationName = situationShortName;
                activeSituationFullName = situationFullName;
                
            }
        }
    }

    public void SetActiveChildSituation(string situationFullName)
    {
    }

    private bool InternalSetActiveSituation(string situationName, bool activeState)
    {
        SituationSpecificGroup specificsGroup = null;
        bool situationExists = situationSpecificsGroupContainers.TryGetValue(situationName, out specificsGroup);
        bool result = false;
        if ((situationExists == true) && (specificsGroup != null))
        {
            // Membership changes only when the active state actually changes, so elements are not
            // added or removed twice. The result is true for any registered name either way.
            if (specificsGroup.gameObject.activeSelf != activeState)
            {
                if (activeState ==true)
                {
                    specificsGroup.ActivateSituationSpecificGroup();
                }
                else
                {
                    specificsGroup.DeactivateSituationSpecificGroup();
                }

                specificsGroup.gameObject.SetActive(activeState);
            }
            result = true;
        }
        else
        {
            Debug.LogWarning("No Situation by the name \"" + situationName+"\", this warning can be removed after testing");
        }

        return result;
    }

    /// <summary>
    /// Returns the text before the first underscore, or the whole name if there is none: Dock_Night
    /// gives Dock.
    /// </summary>
    string ConvertSituationFullNameToShortName(string situationFullName)
    {
        string[] splitSituationName = situationFullName.Split('_');
        return splitSituationName[0];
    }

    public void DeactivateActivateSituation()
    {
        // Does nothing when no situation is active. Otherwise it switches off the group and each
        // recorded child group and clears the recorded names.
        if (activeSituationName != string.Empty)
        {
            InternalSetActiveSituation(activeSituationName, false);

            for (int i = 0; i < activeSituationChildren.Count; i++)
            {
                InternalSetActiveSituation(activeSituationChildren[i], false);
            }
            activeSituationName = string.Empty;
            activeSituationFullName = string.Empty;
            activeSituationChildren.Clear();
        }
    }

    void OnDestroy()
    {
        // Removes the active group's elements from their lists when the manager is destroyed.
        DeactivateActivateSituation();
    }
}
