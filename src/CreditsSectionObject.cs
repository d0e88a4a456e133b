/*
 * Describes one section parsed from credits data: its title, icon name, category and item list.
 * IconName alone has a public setter. The other properties are fixed when it is constructed.
 */
using System.Collections.Generic;

public class CreditsSectionObject
{
	public string Title { get; private set; }
	public string IconName { get; set; }
	public string Category { get; private set; }
	public List<CreditsItemObject> CreditItems { get; private set; }
	
	public CreditsSectionObject(string title, string iconName, string category, List<CreditsItemObject> creditItems)
	{
		Title = title;
		IconName = iconName;
		Category = category;
		CreditItems = creditItems;
	}
}
