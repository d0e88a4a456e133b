/// <summary>
/// A named point along a walked path, reached when the distance left falls to distanceRemaining.
/// </summary>
public class PathNode
{
	public string name;
	public float distanceRemaining;

	public PathNode(string name, float distanceRemaining)
	{
		this.name = name;
		this.distanceRemaining = distanceRemaining;
	}
}
