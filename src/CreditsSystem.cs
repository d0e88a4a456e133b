/*
 * Reads the credits XML into sections for the scroller. Each section tag becomes a section, with
 * its item tags collected in order. Sections with more than one item are then split. A kickstarter
 * section becomes a title-only header followed by rows of three names. Any other section becomes
 * one section per item, with only the first keeping the title and icon. Missing title, icon or
 * category attributes become empty strings, which the display treats as absent.
 */
using System.Collections.Generic;

public class CreditsSystem : ParseSystem
{
	const string CREDITS_XML_NAME = "Credits";
	const string XML_FOLDER = "Credits";

	const string SECTION_TAG = "section";
	const string ITEM_TAG = "item";

	public CreditsData LoadData()
	{
		string xml = ResourceLoader.LoadXMLFromResources(CREDITS_XML_NAME, "Data/Credits");
		
		return ParseData(xml);
	}
	
	CreditsData ParseData(string xml)
	{
		List<CreditsSectionObject> sections = new List<CreditsSectionObject>();
		
		TinyXmlReader reader = new TinyXmlReader(xml);
		
		while(reader.Read())
		{
			if(reader.tagName == SECTION_TAG && reader.isOpeningTag)
			{
				CreditsSectionObject cso = ParseSectionObject(reader);
				
				// Sections with zero or one item are already displayable as they are.
				if(cso.CreditItems.Count > 1)
				{
					sections.AddRange(SplitEntriesIntoMultipleSections(cso));
				}
				else
				{
					sections.Add(cso);
				}
			}
		}
		
		return new CreditsData(sections);
	}
	
	List<CreditsSectionObject> SplitEntriesIntoMultipleSections(CreditsSectionObject sectionObj)
	{
		List<CreditsSectionObject> sections = new List<CreditsSectionObject>();
		List<CreditsItemObject> itemsAccumulator = new List<CreditsItemObject>();
		
		// For example, seven kickstarter names give a header, then rows [1,2,3] and [4,5,6], then
		// [7,"",""], for four sections in total.
		bool kickstarterSection = (sectionObj.Category == "kickstarter");
		
		if(kickstarterSection == true)
		{
			//	Add empty block at beginning
			sections.Add(new CreditsSectionObject(sectionObj.Title, sectionObj.IconName, sectionObj.Category,
				new List<CreditsItemObject>()));
		}
		
		for(int i = 0; i < sectionObj.CreditItems.Count; i++)
		{
			if(kickstarterSection == true)
			{
				itemsAccumulator.Add(sectionObj.CreditItems[i]);
				
				if(itemsAccumulator.Count == 3)
				{
					sections.Add(new CreditsSectionObject(string.Empty, string.Empty, sectionObj.Category, itemsAccumulator));
					// A fresh list is needed here because the section just created keeps a
					// reference to the old one.
					itemsAccumulator = new List<CreditsItemObject>();
				}
			}
			else
			{
				itemsAccumulator.Add(sectionObj.CreditItems[i]);
				
				if(i == 0)
				{
					sections.Add(new CreditsSectionObject(sectionObj.Title, sectionObj.IconName, sectionObj.Category, itemsAccumulator));
				}
				else
				{
					sections.Add(new CreditsSectionObject(string.Empty, string.Empty, sectionObj.Category, itemsAccumulator));
				}
				
				// The list is renewed after every item, so this branch never leaves items for the
				// padding step below.
				itemsAccumulator = new List<CreditsItemObject>();
			}
		}
		
		// Pads a final partial kickstarter row with empty names up to three, because the container
		// reads items 0 to 2.
		if(itemsAccumulator.Count > 0)
		{
			for(int i = itemsAccumulator.Count; i < 3; i++)
			{
				itemsAccumulator.Add(new CreditsItemObject(string.Empty));
			}
			
			sections.Add(new CreditsSectionObject(string.Empty, string.Empty, sectionObj.Category, itemsAccumulator));
		}
		
		return sections;
	}
	
	CreditsSectionObject ParseSectionObject(TinyXmlReader reader)
	{
		string title;
		string icon;
		string category;
		List<CreditsItemObject> creditItems = new List<CreditsItemObject>();
		
		title = TryDictionaryParseDefault(reader.attributeDictionary, "title", string.Empty);
		icon = TryDictionaryParseDefault(reader.attributeDictionary, "icon", string.Empty);
		category = TryDictionaryParseDefault(reader.attributeDictionary, "category", string.Empty);
		
		while(reader.Read(SECTION_TAG))
		{
			if(reader.tagName == ITEM_TAG && reader.isOpeningTag)
			{
				creditItems.Add(ParseItemObject(reader));
			}
		}
		
		return new CreditsSectionObject(title, icon, category, creditItems);
	}
	
	CreditsItemObject ParseItemObject(TinyXmlReader reader)
	{
		// The text is kept raw. Escaped line breaks are converted later by the container.
		string text = reader.GetContents();
		
		return new CreditsItemObject(text);
	}
}
