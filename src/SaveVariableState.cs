using System;
using System.Xml.Serialization;

/// <summary>
/// SaveVariableState is the save state for a single variable which holds a name and value -- needed because variables of this type could be user defined.
/// </summary>
[Serializable]
public class SaveVariableState 
{
	/// <summary>
	/// An unnamed XmlAttribute takes the field's name, so this is written as name="...".
	/// </summary>
	[XmlAttribute()]
	public string name;
	
	[XmlAttribute( "value" )]
	public string valueStr;

	public SaveVariableState()
	{

	}

	public void Store ( VariableObject varObj )
	{
		this.name = varObj.Name;
		// Only the ToString text is kept; the value's type is not recorded.
		this.valueStr = varObj.GetValObject().ToString();
	}
	
	public void Restore()
	{

	}
	
	public SaveVariableState Clone()
	{
		return new SaveVariableState() { 
			name = this.name,
			valueStr = this.valueStr
		};
	}
}
