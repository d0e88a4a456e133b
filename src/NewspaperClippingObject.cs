using System;
using System.Xml.Serialization;

/// <summary>
/// One clipping: its type (a special slot or a prefab TypeID), the group of which only one
/// clipping shows, the condition for showing it and its text and image. Strings are never null.
/// </summary>
[Serializable]
[XmlType("NewspaperClippingObject")]
public class NewspaperClippingObject
{
	[XmlAttribute]
	public string type = string.Empty;
	[XmlAttribute]
	public string groupID = string.Empty;
	[XmlAttribute]
	public string imageID = string.Empty;
	[XmlElement]
	public string title = string.Empty;
	[XmlElement]
	public string body = string.Empty;
	[XmlElement]
	public string conditional = string.Empty;
}
