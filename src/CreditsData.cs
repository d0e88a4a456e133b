/*
 * Holds the ordered credits sections that the scroller walks by index.
 */
using System.Collections.Generic;

public class CreditsData
{
	public List<CreditsSectionObject> Sections { get; private set; }
	
	public CreditsData(List<CreditsSectionObject> sections)
	{
		Sections = sections;
	}
}
