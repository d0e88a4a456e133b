using System.Collections.Generic;

/// <summary>
/// A named injury of one NPC, active from startDay to endDay (inclusive). Priority 1 comes first
/// in the data file and wins over later entries.
/// </summary>
public class InjuryData
{
	private string name;
	public string Name { get { return name; } }
	private List<InjuryAction> actions;
	public List<InjuryAction> Actions { get { return actions; } }
	private int priorityLevel;
	public int PriorityLevel { get { return priorityLevel; } }
	private int startDay;
	private int endDay;

	public InjuryData(string name, List<InjuryAction> actions, int priorityLevel, int startDay, int endDay)
	{
		this.name = name;
		this.actions = actions;
		this.priorityLevel = priorityLevel;
		this.startDay = startDay;
		this.endDay = endDay;
	}

	public virtual bool IsActiveOnDay(int dayNum)
	{
		return dayNum >= startDay && dayNum <= endDay;
	}

	/// <summary>
	/// The texture name a swap puts on the given day.
	/// </summary>
	public virtual string GetReplacementTextureName(TextureSwapInjuryAction swap, int dayNum)
	{
		return swap.ReplacementTextureName;
	}
}
