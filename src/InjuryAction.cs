/// <summary>
/// One thing an injury does to an NPC: a texture swap or a state change.
/// </summary>
public abstract class InjuryAction
{
}
