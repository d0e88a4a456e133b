using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Every newspaper clipping of a story's summary board, as read from its XML file.
/// </summary>
[XmlRoot("NewspaperClippingData")]
[Serializable]
public class NewspaperClippingData
{
	public List<NewspaperClippingObject> Items = new List<NewspaperClippingObject>();
}
