/// <summary>
/// Per-unit awareness state kept by SurroundingAwareness; the same instance is handed to every
/// listener, so reference equality identifies a unit.
/// </summary>
public class AwarenessWorldUnitInfoObject
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="worldUnit"> Set the reference to the WorldUnit that were tracking</param>
    public AwarenessWorldUnitInfoObject(WorldUnit worldUnit)
    {
        WorldUnit = worldUnit;

        IsAudible = false;
        IsVisible = false;

        FlagDirectImpact = false;
        ColliderCount = 1;
    }

    public WorldUnit WorldUnit
    {
        get;
        private set;
    }

    /// <summary>
    /// Can we hear it
    /// </summary>
    public bool IsAudible
    {
        get;
        set;
    }

    /// <summary>
    /// Can we see it?
    /// </summary>
    public bool IsVisible
    {
        get;
        set;
    }

    /// <summary>
    /// Set by a direct hit and cleared on the next check, which counts the unit as visible once.
    /// </summary>
    public bool FlagDirectImpact
    {
        get;
        set;
    }

    /// <summary>
    /// How many of the unit's colliders are inside the awareness sphere.
    /// </summary>
    public int ColliderCount
    {
        get;
        set;
    }

    public bool IsAware
    {
        get
        {
            return IsAudible || IsVisible;
        }
    }
}
