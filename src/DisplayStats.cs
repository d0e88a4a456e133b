using UnityEngine;
// script for holding a and outputting what will become string values in a HUD or UI panel

public struct DisplayStats
{
	public string description;
	public int percentRounded;
	public string graphicPath;

	public DisplayStats(string description, float percent, string graphicPath)
	{
		this.description = description;
		// Rounds up, not to nearest: percent 0.705 gives 70.5, stored as 71.
		this.percentRounded = Mathf.CeilToInt(percent * 100);
		this.graphicPath = graphicPath;
	}

	public override string ToString()
	{
		return this.description + "=" + this.percentRounded + "%";
	}
}
