/*
 * Collects every UniqueWorldElement under this object, inactive ones included, and adds them to or
 * removes them from their lists as one group. Setup must run before the activate or deactivate
 * calls, since those loop over the array it fills.
 */
using UnityEngine;

public class SituationSpecificGroup : MonoBehaviour
{
    UniqueWorldElement[] elements;
	public void Setup()
    {
        elements =  gameObject.GetComponentsInChildren<UniqueWorldElement>(true);
        foreach(UniqueWorldElement worldEl in elements)
        {
            worldEl.SetAsManualListInclusion();
        }
    }

    public void ActivateSituationSpecificGroup()
    {
        foreach (UniqueWorldElement worldEl in elements)
        {
            worldEl.ManualAddToList();
        }
    }

    public void DeactivateSituationSpecificGroup()
    {
        foreach (UniqueWorldElement worldEl in elements)
        {
            worldEl.ManualRemoveFromList();
        }
    }
}
