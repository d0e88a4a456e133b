/*
 * Tracks units of selected types inside a trigger sphere and raises start and end events as each
 * becomes audible, visible or aware. Trigger callbacks add and remove AwarenessWorldUnitInfoObject
 * entries in inRange, counting colliders so a unit with several colliders is tracked once. Update
 * then rechecks every entry each frame. A separate trigger marks a direct impact, which makes the
 * unit count as visible on its next check. Listeners receive these same info objects, so the flags
 * they read are the ones updated here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SurroundingAwareness : MonoBehaviour
{
    [SerializeField]
    private WorldUnit.UnitTypes awarenessFlagMask;
    [SerializeField]
    private float audibleRange = 1f;
    public SphereCollider awarenessSphereCollider;
    /// <summary>
    /// Each tracked unit appears once, from when its first collider enters until its last collider
    /// leaves.
    /// </summary>
    private List<AwarenessWorldUnitInfoObject> inRange = new List<AwarenessWorldUnitInfoObject>();
    [SerializeField]
    private float visibleRange = 1f;
    public float visibleViewAngle = 180f;
    private WorldUnit self;
    public TriggerEvents surroundingTriggerEvents;
    public TriggerEvents directImpactTriggerEvents;

    private void AddToRange(WorldUnit worldUnit)
    {
        AwarenessWorldUnitInfoObject item = new AwarenessWorldUnitInfoObject(worldUnit);
        this.inRange.Add(item);
        // Checked at once, so awareness events fire in the frame the unit enters rather than on
        // the next Update.
        this.CheckAwarenessWorldUnit(item);
    }

    private float AngleToWorldItem(Vector2 pos1, Vector2 pos2)
    {
        Vector2 rhs = pos2 - pos1;
        // The positions are x and z, so the axis is too.
        Vector2 from = new Vector2(-base.transform.right.x, -base.transform.right.z);
        // Vector2.Angle gives 0 to 180 either way from the unit's negative right axis; the cross
        // product below tells the side, so the result spans 0 to 360.
        float angle = Vector2.Angle(rhs, from);
        // Both vectors widen to Vector3 with z zero, so the cross's z is rhs.x*from.y -
        // rhs.y*from.x. A positive value flips the angle, for example 90 becomes 270.
        if (Vector3.Cross(rhs, from).z > 0f)
        {
            angle = 360f - angle;
        }
        return angle;
    }

    private void Awake()
    {
        this.surroundingTriggerEvents.OnEnterTrigger += new Action<Collider>(this.SurroundingTriggerEntered);
        this.surroundingTriggerEvents.OnExitTrigger += new Action<Collider>(this.SurroundingTriggerExited);
        this.directImpactTriggerEvents.OnEnterTrigger += new Action<Collider>(this.DirectImpactTriggerEntered);
        // The surrounding trigger's collider must be a SphereCollider, since its radius is set
        // from the two ranges.
        this.awarenessSphereCollider = this.surroundingTriggerEvents.GetComponent<Collider>() as SphereCollider;
        this.self = base.GetComponent<WorldUnit>();
        this.SetAwarenessColliderSize();
    }

    private void CheckAllInRange()
    {
        for (int i = 0; i < this.inRange.Count; i++)
        {
            AwarenessWorldUnitInfoObject item = this.inRange[i];
            this.CheckAwarenessWorldUnit(item);
        }
    }

    private void CheckAwarenessWorldUnit(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        // The previous flags are read before being overwritten, so the comparisons below can
        // detect transitions.
        bool isAudible = awarenessWorldUnit.IsAudible;
        bool isVisible = awarenessWorldUnit.IsVisible;
        bool isAudibleNow = this.CheckIsAudible(awarenessWorldUnit.WorldUnit);
        bool isVisibleNow = this.CheckIsVisible(awarenessWorldUnit.WorldUnit, isVisible);
        // A direct impact counts as seen for exactly one check, because the flag is cleared right
        // after.
        if (awarenessWorldUnit.FlagDirectImpact)
        {
            isVisibleNow = true;
        }
        awarenessWorldUnit.FlagDirectImpact = false;
        bool awarenessStarted = false;
        bool awarenessEnded = false;
        // Awareness starts only when neither sense held before and one holds now. It ends only
        // when one held before and neither holds now, so switching from heard to seen fires
        // neither.
        if (!isAudible && !isVisible)
        {
            if (isAudibleNow || isVisibleNow)
            {
                awarenessStarted = true;
            }
        }
        else if (!isAudibleNow && !isVisibleNow)
        {
            awarenessEnded = true;
        }
        awarenessWorldUnit.IsAudible = isAudibleNow;
        awarenessWorldUnit.IsVisible = isVisibleNow;
        // Awareness start fires before the sense events and awareness end fires after them. A
        // listener that adds the unit on start, like AITargetPriority, therefore already has it
        // when VisibleStart arrives.
        if ((awarenessStarted && (this.OnAwarenessStart != null)))
        {
            this.OnAwarenessStart(awarenessWorldUnit);
        }
        if (isAudibleNow != isAudible)
        {
            if (isAudibleNow)
            {
                this.TriggerStartAudibleEvent(awarenessWorldUnit);
            }
            else
            {
                this.TriggerEndAudibleEvent(awarenessWorldUnit);
            }
        }
        if (isVisibleNow != isVisible)
        {
            if (isVisibleNow)
            {
                this.TriggerStartVisibleEvent(awarenessWorldUnit);
            }
            else
            {
                this.TriggerEndVisibleEvent(awarenessWorldUnit);
            }
        }
        if ((awarenessEnded && (this.OnAwarenessEnd != null)))
        {
            this.OnAwarenessEnd(awarenessWorldUnit);
        }
    }

    private bool CheckIsAudible(WorldUnit worldUnit)
    {
        return worldUnit.IsCurrentlyAudible;
    }

    /// <summary>
    /// Nothing beyond the visible range is seen. Adds 30 degrees while already visible; e.g. 180
    /// becomes 210, accepting angles under 105 or over 255. A total of 360 or more sees all around.
    /// </summary>
    private bool CheckIsVisible(WorldUnit worldUnit, bool wasPrevVisible)
    {
        Vector3 offset = worldUnit.transform.position - base.transform.position;
        // Range is measured on the x–z plane, so height differences are ignored.
        if (new Vector2(offset.x, offset.z).magnitude > this.visibleRange)
        {
            return false;
        }
        float visibleViewAngle = this.visibleViewAngle;
        if (wasPrevVisible)
        {
            // Widening the cone while the unit is already visible keeps a unit near its edge from
            // toggling in and out each frame.
            visibleViewAngle += 30f;
        }
        if (visibleViewAngle >= 360f)
        {
            return true;
        }
        Vector2 pos = new Vector2(worldUnit.transform.position.x, worldUnit.transform.position.z);
        Vector2 selfPos = new Vector2(base.transform.position.x, base.transform.position.z);
        float angle = this.AngleToWorldItem(selfPos, pos);
        return ((angle < (visibleViewAngle / 2f)) || (angle > (360f - (visibleViewAngle / 2f))));
    }

    private AwarenessWorldUnitInfoObject GetAwarenessWorldUnitObjectFromWorldUnit(WorldUnit worldUnit)
    {
        for (int i = 0; i < this.inRange.Count; i++)
        {
            if (this.inRange[i].WorldUnit == worldUnit)
            {
                return this.inRange[i];
            }
        }
        return null;
    }

    private WorldUnit GetWorldUnitFromCollider(Collider c)
    {
        WorldUnit component = null;
        // The rigidbody's WorldUnit is preferred, so colliders on child objects map to their
        // owning unit; this unit's own colliders are ignored.
        if (c.attachedRigidbody != null)
        {
            component = c.attachedRigidbody.GetComponent<WorldUnit>();
        }
        if (component == null)
        {
            component = c.GetComponent<WorldUnit>();
        }
        if (component == null)
        {
            return null;
        }
        if (component == this.self)
        {
            return null;
        }
        return component;
    }

    private bool IsWorldUnitValid(WorldUnit worldUnit)
    {
        // Null units fail here, so trigger handlers need no separate null check; the unit's type
        // must pass the mask's Has test.
        return ((worldUnit != null) && this.awarenessFlagMask.Has(worldUnit.UnitType));
    }

    public void InternalSetAwarenessFlagMask(WorldUnit.UnitTypes flags)
    {
        this.awarenessFlagMask = flags;
    }

    private void OnDestroy()
    {
        // Removal works because delegates built from the same instance method compare equal.
        if (this.surroundingTriggerEvents != null)
        {
            this.surroundingTriggerEvents.OnEnterTrigger -= new Action<Collider>(this.SurroundingTriggerEntered);
            this.surroundingTriggerEvents.OnExitTrigger -= new Action<Collider>(this.SurroundingTriggerExited);
        }
        if (this.directImpactTriggerEvents != null)
        {
            this.directImpactTriggerEvents.OnEnterTrigger -= new Action<Collider>(this.DirectImpactTriggerEntered);
        }
    }

    private void RemoveFromRange(WorldUnit worldUnit)
    {
        AwarenessWorldUnitInfoObject item = null;
        for (int i = 0; i < this.inRange.Count; i++)
        {
            // Only the first match is removed; AddToRange is reached only when no entry exists, so
            // there is at most one.
            if (this.inRange[i].WorldUnit == worldUnit)
            {
                item = this.inRange[i];
                this.inRange.RemoveAt(i);
                break;
            }
        }
        if (item == null)
        {
            Debug.LogWarning("AudibleVisibleWorldUnit could not be found");
        }
        else
        {
            bool isAudible = item.IsAudible;
            bool isVisible = item.IsVisible;
            // Flags are cleared before the end events so handlers see the unit as neither heard
            // nor seen. The order is audible end, visible end, then awareness end.
            item.IsAudible = false;
            item.IsVisible = false;
            if (isAudible)
            {
                this.TriggerEndAudibleEvent(item);
            }
            if (isVisible)
            {
                this.TriggerEndVisibleEvent(item);
            }
            if ((isAudible || isVisible) && (this.OnAwarenessEnd != null))
            {
                this.OnAwarenessEnd(item);
            }
        }
    }

    private void SetAwarenessColliderSize()
    {
        // One sphere covers both senses, so its radius is the larger range; for example, audible 5
        // and visible 12 give 12.
        float radius = Mathf.Max(this.audibleRange, this.visibleRange);
        this.awarenessSphereCollider.radius = radius;
    }

    private void SurroundingTriggerEntered(Collider c)
    {
        WorldUnit worldUnitFromCollider = this.GetWorldUnitFromCollider(c);
        if (this.IsWorldUnitValid(worldUnitFromCollider))
        {
            // A unit of several colliders is tracked once, until its last collider leaves.
            AwarenessWorldUnitInfoObject item = this.GetAwarenessWorldUnitObjectFromWorldUnit(worldUnitFromCollider);
            if (item == null)
            {
                this.AddToRange(worldUnitFromCollider);
            }
            else
            {
                item.ColliderCount++;
            }
        }
    }

    private void SurroundingTriggerExited(Collider c)
    {
        WorldUnit worldUnitFromCollider = this.GetWorldUnitFromCollider(c);
        if (this.IsWorldUnitValid(worldUnitFromCollider))
        {
            AwarenessWorldUnitInfoObject item = this.GetAwarenessWorldUnitObjectFromWorldUnit(worldUnitFromCollider);
            // ColliderCount starts at 1, so the last collider to leave takes the else branch and
            // removes the unit. A missing entry also goes there and only logs a warning.
            if (item != null && item.ColliderCount > 1)
            {
                item.ColliderCount--;
            }
            else
            {
                this.RemoveFromRange(worldUnitFromCollider);
            }
        }
    }

    private void DirectImpactTriggerEntered(Collider c)
    {
        // Only colliders on the DirectInteraction layer count. The unit must already be tracked,
        // and the flag is consumed by its next Update check.
        if (c.gameObject.layer == LayerMask.NameToLayer("DirectInteraction"))
        {
            WorldUnit worldUnitFromCollider = this.GetWorldUnitFromCollider(c);
            if (this.IsWorldUnitValid(worldUnitFromCollider))
            {
                AwarenessWorldUnitInfoObject awarenessWorldUnitObjectFromWorldUnit = this.GetAwarenessWorldUnitObjectFromWorldUnit(worldUnitFromCollider);
                if (awarenessWorldUnitObjectFromWorldUnit == null)
                {
                    Debug.LogWarning("Some how a world unit that directly impacted was not within range, something is wrong");
                }
                else
                {
                    awarenessWorldUnitObjectFromWorldUnit.FlagDirectImpact = true;
                }
            }
        }
    }

    private void TriggerEndAudibleEvent(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        if (this.OnAudibleEnd != null)
        {
            this.OnAudibleEnd(awarenessWorldUnit);
        }
    }

    private void TriggerEndVisibleEvent(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        if (this.OnVisibleEnd != null)
        {
            this.OnVisibleEnd(awarenessWorldUnit);
        }
    }

    private void TriggerStartAudibleEvent(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        if (this.OnAudibleStart != null)
        {
            this.OnAudibleStart(awarenessWorldUnit);
        }
    }

    private void TriggerStartVisibleEvent(AwarenessWorldUnitInfoObject awarenessWorldUnit)
    {
        if (this.OnVisibleStart != null)
        {
            this.OnVisibleStart(awarenessWorldUnit);
        }
    }

    private void Update()
    {
        // Triggers report only entry and exit, so rechecking each frame is what detects changes in
        // visibility and audibility.
        if (this.inRange.Count > 0)
        {
            this.CheckAllInRange();
        }
    }

    public WorldUnit.UnitTypes AwarenessFlagMask
    {
        get
        {
            return this.awarenessFlagMask;
        }
    }

    public float AudibleRange
    {
        get
        {
            return this.audibleRange;
        }
        set
        {
            // Resizing at once makes the new range apply to trigger detection immediately.
            this.audibleRange = value;
            this.SetAwarenessColliderSize();
        }
    }

    public float VisibleRange
    {
        get
        {
            return this.visibleRange;
        }
        set
        {
            this.visibleRange = value;
            this.SetAwarenessColliderSize();
        }
    }

    public Action<AwarenessWorldUnitInfoObject> OnAudibleStart;
    public Action<AwarenessWorldUnitInfoObject> OnAudibleEnd;
    public Action<AwarenessWorldUnitInfoObject> OnVisibleStart;
    public Action<AwarenessWorldUnitInfoObject> OnVisibleEnd;
    public Action<AwarenessWorldUnitInfoObject> OnAwarenessStart;
    public Action<AwarenessWorldUnitInfoObject> OnAwarenessEnd;
    public Action<AwarenessWorldUnitInfoObject> OnDirectImpactStart;
    public Action<AwarenessWorldUnitInfoObject> OnDirectImpactEnd;
}
