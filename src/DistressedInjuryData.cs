using System.Collections.Generic;

/// <summary>
/// Distress that deepens on each of levelDays: from the first such day on the level is 1, from
/// the second 2, and so on. Its swaps put "&lt;default&gt;_&lt;level&gt;" on the default texture.
/// </summary>
public class DistressedInjuryData : InjuryData
{
	private List<int> levelDays;

	public DistressedInjuryData(string name, List<InjuryAction> actions, int priorityLevel, List<int> levelDays)
		: base(name, actions, priorityLevel, 0, 0)
	{
		this.levelDays = levelDays;
	}

	public int GetLevel(int dayNum)
	{
		int level = 0;
		for (int i = 0; i < levelDays.Count; i++)
		{
			if (dayNum >= levelDays[i])
			{
				level++;
			}
		}
		return level;
	}

	public override bool IsActiveOnDay(int dayNum)
	{
		return GetLevel(dayNum) > 0;
	}

	public override string GetReplacementTextureName(TextureSwapInjuryAction swap, int dayNum)
	{
		return swap.ReplacementTextureName + "_" + GetLevel(dayNum);
	}
}
