/*
 * Static parsing helpers for subclasses that read string data; each falls back to a given default
 * when the key is missing or the text does not parse.
 */
using System;
using System.Collections.Generic;

public class ParseSystem{
	
	public const string RESOURCES_FOLDER_PATH = "Data";

	protected static string TryDictionaryParseDefault(Dictionary<string, string> dictionary, string value, string defaultValue){
		
		return dictionary.GetValueOrDefault(value, defaultValue);
	}
	
	protected static int TryDictionaryParseDefault(Dictionary<string, string> dictionary, string value, int defaultValue){
		
		// A missing key yields null, which int.TryParse rejects, so the default comes back; for
		// example "12" gives 12 and "abc" gives the default.
		return TryParseDefault(dictionary.GetValueOrDefault(value), defaultValue);
	}
	
	protected static bool TryDictionaryParseDefault(Dictionary<string, string> dictionary, string value, bool defaultValue){
		
		return TryParseDefault(dictionary.GetValueOrDefault(value), defaultValue);
	}
	
	protected static bool TryParseDefault(string value, bool defaultValue){
		
		bool res; 
		if(!bool.TryParse(value, out res)){
			res = defaultValue;
		}
		
		return res;
	}
	
	protected static int TryParseDefault(string value, int defaultValue){
		
		int res; 
		if(!int.TryParse(value, out res)){
			res = defaultValue;
		}
		
		return res;
	}
	
	protected static float TryParseDefault(string value, float defaultValue){
		
		float res; 
		if(!value.TryParseFloatInvariantCulture(out res)){
			res = defaultValue;
		}
		
		return res;
	}
	
	protected static string IfEmptyStringReplace(string value, string replacement){
		
		// Both null and empty are replaced; whitespace-only text is returned unchanged.
		return value == String.Empty || value == null ? replacement : value;
	}
}
