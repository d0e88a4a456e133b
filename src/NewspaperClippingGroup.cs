using System.Collections.Generic;

/// <summary>
/// One column of the summary board: one clipping, or two stacked.
/// </summary>
public class NewspaperClippingGroup
{
	public List<NewspaperClippingContainer> Group = new List<NewspaperClippingContainer>();

	public void Add(NewspaperClippingContainer clipping)
	{
		Group.Add(clipping);
	}
}
