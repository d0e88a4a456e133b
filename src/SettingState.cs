using System;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Setting state.
/// </summary>
[Serializable]
public class SettingState  
{
	[XmlAttribute(),]
	public string key;

	private string valueStr;

	/// <summary>
	/// The ValueStr setter converts using this field, so it must already be set when ValueStr is
	/// assigned; otherwise the value is not converted and an error is logged.
	/// </summary>
	[XmlAttribute()]
	public string valueTypeStr;

	[XmlAttribute("value")]
	public string ValueStr
	{
		get { return valueStr;}
		set {
			valueStr = value;
			ApplyValueObjectFromValueStr();
		}
	}

	private object valueObj;

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>The value.</returns>
	public object GetValue()
	{
		return valueObj;
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetValue(System.Object val)
	{
		// val must not be null. The type name, e.g. "System.Int32", picks the parser on load; bool
		// ToString gives "True"/"False", which bool.TryParse reads back.
		valueStr = val.ToString ();
		valueTypeStr = val.GetType ().ToString();

		valueObj = val;
	}

	private void ApplyValueObjectFromValueStr()
	{
		switch (valueTypeStr) {

		case "System.String":
			valueObj = valueStr;
			break;

		case "System.Int32":
			valueObj = ConvertToInt32(valueStr);
			break;

		case "System.Boolean":
			valueObj = ConvertToBoolean(valueStr);
			break;
			
		// Any other type leaves valueObj unset, so the typed getters in SettingData fall back to
		// their defaults.
		default:
			Debug.LogError("Unknown value type for conversion in setting state:" + valueTypeStr);
			break;
		}
	}

	/// <summary>
	/// Converts to int32 and returns a default value if it had a failure. 
	/// Report all conversion failures and they should be addressed immeadiately!
	/// </summary>
	/// <returns>The int32.</returns>
	/// <param name="str">String.</param>
	private object ConvertToInt32(string str)
	{
		int lInt;

		if (!int.TryParse (str, out lInt)) 
		{
			// Unparsable text becomes 0 instead of failing the whole load.
			lInt = 0;
			Debug.LogError("Setting Conversion to Int failure:" + valueStr);
		}

		return lInt;
	}

	/// <summary>
	/// Converts to bool and returns a default value if it had a failure. 	
	/// Report all conversion failures and they should be addressed immeadiately!
	/// </summary>
	/// <returns>The boolean.</returns>
	/// <param name="str">String.</param>
	private object ConvertToBoolean(string str)
	{
		bool lBool;
		
		if (!bool.TryParse (str, out lBool)) 
		{
			lBool = false;
			Debug.LogError("Setting Conversion to bool failure:" + valueStr);
		}
		
		return lBool;
	}
}
