/*
 * Picks one target for an AI from the units its SurroundingAwareness reports, and announces
 * changes through two callbacks. Awareness start and end events add and remove entries in
 * allTargets. Every event then runs RecalcTargetPriorities, which sorts with TargetPriorityCompare
 * when there is more than one candidate and takes the first. A lock freezes the choice until
 * UnlockPriority, though status callbacks still fire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AITargetPriority : MonoBehaviour
{
    /// <summary>
    /// Holds only units inside awareness. Sorting reorders it in place, so index 0 is the best
    /// target after a recalculation.
    /// </summary>
    private List<AwarenessWorldUnitInfoObject> allTargets = new List<AwarenessWorldUnitInfoObject>();
    public SurroundingAwareness awareness;
    private IComparer<AwarenessWorldUnitInfoObject> comparer = new TargetPriorityCompare();
    private AwarenessWorldUnitInfoObject priorityTarget;
    private bool isPriorityTargetLocked;

    public bool IsPriorityTargetLocked
    {
        get
        {
            return this.isPriorityTargetLocked;
        }
    }

    public AwarenessWorldUnitInfoObject PriorityTarget
    {
        get
        {
            return this.priorityTarget;
        }
        private set
        {
            // Reference comparison, so assigning the same object again raises no change callback;
            // null means no target.
            if (value != this.priorityTarget)
            {
                this.priorityTarget = value;
                if (this.OnPriorityTargetChange != null)
                {
                    this.OnPriorityTargetChange(this.priorityTarget);
                }
            }
        }
    }

    /// <summary>
    /// Searches by WorldUnit so the shared info object is reused. A unit not found gets a fresh
    /// info object that is not added to allTargets, so awareness events, which carry their own
    /// objects, never match it.
    /// </summary>
    public void SetPriorityAndLockWorldUnit(WorldUnit worldUnit)
    {
        for (int i = 0; i < this.allTargets.Count; i++)
        {
            if (this.allTargets[i].WorldUnit == worldUnit)
            {
                this.SetPriorityAndLock(this.allTargets[i]);
                return;
            }
        }
        this.SetPriorityAndLock(new AwarenessWorldUnitInfoObject(worldUnit));
    }

    public void LockPriority()
    {
        this.isPriorityTargetLocked = true;
    }

    /// <summary>
    /// Paired with OnDisable; awareness must be assigned before the component is enabled.
    /// </summary>
    private void OnEnable()
    {
        this.awareness.OnAudibleStart += this.AudibleStart;
        this.awareness.OnAudibleEnd += this.AudibleEnd;
        this.awareness.OnVisibleStart += this.VisibleStart;
        this.awareness.OnVisibleEnd += this.VisibleEnd;
        this.awareness.OnAwarenessStart += this.AwarenessStart;
        this.awareness.OnAwarenessEnd += this.AwarenessEnd;
        this.awareness.OnDirectImpactStart += this.DirectImpactStart;
        this.awareness.OnDirectImpactEnd += this.DirectImpactEnd;
    }

    private void OnDisable()
    {
        this.awareness.OnAudibleStart -= this.AudibleStart;
        this.awareness.OnAudibleEnd -= this.AudibleEnd;
        this.awareness.OnVisibleStart -= this.VisibleStart;
        this.awareness.OnVisibleEnd -= this.VisibleEnd;
        this.awareness.OnAwarenessStart -= this.AwarenessStart;
        this.awareness.OnAwarenessEnd -= this.AwarenessEnd;
        this.awareness.OnDirectImpactStart -= this.DirectImpactStart;
        this.awareness.OnDirectImpactEnd -= this.DirectImpactEnd;
    }

    public void SetPriorityAndLock(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        this.PriorityTarget = awarenessWorldUnit;
        this.LockPriority();
    }

    public void UnlockPriority()
    {
        this.isPriorityTargetLocked = false;
        // Passing null re-selects a target but skips the status callback, since no single unit
        // changed.
        this.RecalcTargetPriorities(null);
    }

    private void AudibleStart(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        this.RecalcTargetPriorities(awarenessWorldUnit);
    }

    private void AudibleEnd(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        this.RecalcTargetPriorities(awarenessWorldUnit);
    }

    private void VisibleStart(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        this.RecalcTargetPriorities(awarenessWorldUnit);
    }

    private void VisibleEnd(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        this.RecalcTargetPriorities(awarenessWorldUnit);
    }

    private void AwarenessStart(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        this.allTargets.Add(awarenessWorldUnit);
        this.RecalcTargetPriorities(awarenessWorldUnit);
    }

    private void AwarenessEnd(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        // If the removed unit was the unlocked target, the recalc replaces it; while locked, the
        // removed object stays as PriorityTarget.
        this.allTargets.Remove(awarenessWorldUnit);
        this.RecalcTargetPriorities(awarenessWorldUnit);
    }

    private void DirectImpactStart(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        Debug.LogWarning("Direct Impact Start!");
        this.RecalcTargetPriorities(awarenessWorldUnit);
    }

    private void DirectImpactEnd(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        this.RecalcTargetPriorities(awarenessWorldUnit);
    }

    public void RecalcTargetPriorities(AwarenessWorldUnitInfoObject changedAwarenessWorldUnit)
    {
        bool targetChanged = false;
        if (!this.isPriorityTargetLocked)
        {
            AwarenessWorldUnitInfoObject newTarget = null;
            // With zero or one candidate there is nothing to rank, so the sort and the static
            // setup are skipped.
            if (this.allTargets.Count == 0)
            {
                newTarget = null;
            }
            else if (this.allTargets.Count == 1)
            {
                newTarget = this.allTargets[0];
            }
            else
            {
                // The comparer's fields are static and shared by every AI, so they are set right
                // before this sort to describe this AI.
                TargetPriorityCompare.aiTransform = base.transform;
                TargetPriorityCompare.existTarget = this.priorityTarget;
                this.allTargets.Sort(this.comparer);
                newTarget = this.allTargets[0];
            }
            if (newTarget != this.priorityTarget)
            {
                this.PriorityTarget = newTarget;
                targetChanged = true;
            }
        }
        // Fires only when the changed unit is still the target and the target did not just switch,
        // because a switch already raised OnPriorityTargetChange. For example, a locked target
        // losing visibility reports status only.
        if ((((changedAwarenessWorldUnit != null) && (this.PriorityTarget == changedAwarenessWorldUnit)) && !targetChanged) && (this.OnPriorityTargetStatusChange != null))
        {
            this.OnPriorityTargetStatusChange(this.priorityTarget);
        }
    }

    public Action<AwarenessWorldUnitInfoObject> OnPriorityTargetChange;

    public Action<AwarenessWorldUnitInfoObject> OnPriorityTargetStatusChange;
}
/// <summary>
/// Orders candidates as visible first, then the current target, then nearest to aiTransform.
/// </summary>
public class TargetPriorityCompare : IComparer<AwarenessWorldUnitInfoObject>
{
    // track this variable to make sure it doesn't get redundantly changed
    public static AwarenessWorldUnitInfoObject existTarget;
    #region IComparer implementation

    public int Compare(AwarenessWorldUnitInfoObject x, AwarenessWorldUnitInfoObject y)
    {
        // y before x, so visible units come first, then the current target in the next tie-break.
        int compareResult = y.IsVisible.CompareTo(x.IsVisible);

        if (compareResult == 0)
        { // try to keep our previous target is at the top of the heap
            // Booleans order false before true, so comparing y against x puts the existing target
            // first. For example, if x is the target and y is not, false.CompareTo(true) is -1 and
            // x sorts ahead.
            compareResult  = (y==existTarget).CompareTo(x==existTarget);
            if(compareResult == 0)
            { // go by distance
                // Full 3D distance from each unit to the AI, ascending, so the nearer unit wins
                // the last tie-break.
                compareResult = Vector3.Distance(x.WorldUnit.transform.position, aiTransform.position).
                            CompareTo(Vector3.Distance(y.WorldUnit.transform.position, aiTransform.position));
            }
        }
        
        return compareResult;
    }

    #endregion

    public static Transform aiTransform = null;
}
