/*
 * Keeps global feature flags in static fields and fills them, and PlayerPrefs, from settings. Load
 * reads the stored console-logging flag. WebLoad is a coroutine that downloads tab-separated
 * key/value text, writes each pair into PlayerPrefs with a type chosen from its value, and then
 * refreshes the flags from what was stored. Derived classes can read a text resource with LoadFile
 * and turn CSV or TSV text into rows with loadcsv. GetItemFromList then finds a row by one field's
 * value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using System.Linq;


public class Data {
	public static bool distribution = true;
	
	public static bool betaserver = false;
	
	public static bool console = false;
	
	public static bool consolelog = false;
	public static bool interstitialads = true;

	public static bool crosspromoactive = false;
	
	public static bool screenshotmode = false;
	
    public static void Load()
    { 
		// A missing key defaults to 1, so logging stays on unless a 0 was stored, for example by
		// an earlier WebLoad.
		consolelog = (PlayerPrefs.GetInt("consolelog", 1) == 0) ? false : true;
		
		ConsoleLog.Log("Data.Load consolelog=" + consolelog.ToString());
	} 
	
	public static IEnumerator WebLoad(Action onloaded = null)
	{
		WWW www = new WWW("https://docs.google.com/spreadsheet/pub?key=YOUR_SPREADSHEET_KEY&single=true&gid=0&output=txt");
		
	    // Suspends the coroutine until the download ends, so WebLoad has to be run with
	    // StartCoroutine.
	    yield return www;
         
        // On a download error nothing is stored and the flags keep their values, but onloaded
        // still runs below.
        if (www.error == null)
        {
			ConsoleLog.Log("Successfully downloaded Settings:");
			
			string[] lines = www.text.Split('\n');
			foreach (string line in lines)
			{
				// Only the first two tab-separated fields are used: further columns are ignored,
				// and rows with a single field are skipped.
				string[] fields = line.Split(separatorstsv);
				if (fields.Length >= 2)
				{
					string fieldstring = fields[1];
					if (fieldstring.isNumeric())
					{
						// A numeric value containing a comma or dot is stored as a float,
						// otherwise as an int: "0.5" becomes SetFloat(key, 0.5f) and "20" becomes
						// SetInt(key, 20).
						if ((fieldstring.Contains(",")) || (fieldstring.Contains(".")) )
						{
							PlayerPrefs.SetFloat(fields[0], fields[1].ToFloat());
							ConsoleLog.Log(fields[0] + " = "  + PlayerPrefs.GetFloat(fields[0]).ToString());
						}
						else
						{
							PlayerPrefs.SetInt(fields[0], fields[1].ToInt());
							ConsoleLog.Log(fields[0] + " = "  + PlayerPrefs.GetInt(fields[0]).ToString());
						}
					}
					else if((fieldstring.ToUpper() == "TRUE") || (fieldstring.ToUpper() == "FALSE"))
					{
						PlayerPrefs.SetInt(fields[0], (fieldstring.ToUpper() == "TRUE") ? 1 : 0);
						ConsoleLog.Log(fields[0] + " = "  + ((PlayerPrefs.GetInt(fields[0]) == 1) ? "TRUE" : "FALSE"));
					}
					else
					{
						PlayerPrefs.SetString(fields[0], fieldstring);
						ConsoleLog.Log(fields[0] + " = "  + fieldstring);
					}
				}
			}
			
			// The flags are read again after the loop so downloaded values take effect at once;
			// keys that are absent still default to true.
			consolelog = (PlayerPrefs.GetInt("consolelog", 1) == 0) ? false : true;
			
			crosspromoactive = (PlayerPrefs.GetInt("crosspromoactive", 1) == 0) ? false : true;
		}
		
		if (onloaded != null)
			onloaded();
		
        yield return null;
	}
	
   protected static string LoadFile(string file)
   { 
	    // Resources.Load takes a path relative to a Resources folder, without extension; null
	    // means no TextAsset exists there.
	    var tempFile =  Resources.Load<TextAsset>(file); 
		if (tempFile == null)
		{
			ConsoleLog.Log("!!!DATA FILE IS MISSING!!!");
			
			return null; 
		}
			 
		return tempFile != null ? tempFile.text : null; 
	} 
	
	static char[] separators = new char[]{',', ';', '\t'};  
	static char[] separatorstsv = new char[]{'\t'};  
		
	protected static object loadcsv(string csvtext, string destFile, bool tsv)
	{
		// The header row fixes both the mode and the keys. lines[0] always exists, because Split
		// returns at least one string even for empty text.
		string[] lines = csvtext.TrimEnd('\n').Split('\n');
		
		// In TSV mode only tabs split fields; otherwise commas, semicolons and tabs all do, so a
		// value cannot contain any of them.
		string[] headerfields = (tsv) ? lines[0].Split(separatorstsv) : lines[0].Split(separators);

		// When the first header cell is "map" in any case, each row is stored under its first
		// field. Header "map,speed,name" with row "car1,5,red" gives mapresult["car1"] = {speed:
		// 5, name: "red"}.
		if (headerfields[0].ToLower() == "map") //data is key value pairs
		{
			var mapresult = new Dictionary<string,object>();			
			for (int l = 1; l < lines.Length; l++)
			{	
				string line = lines[l];
			
				var dict = new Dictionary<string,object>();
						
				// The trailing newline is cut before the split, and a row with fewer fields than
				// the header leaves the missing columns out; Split always returns at least one
				// field, so this check is always true.
				var fields = (tsv) ? line.Split(separatorstsv) : line.Split(separators);
				if (fields.Length > 0)
				{
					for (int n = 1; n < headerfields.Length && n < fields.Length; n++) //skip first column
					{		
						int parsedint;
						// A field that parses as Int32 is stored as a boxed int; anything else is
						// stored as the raw string.
						if (Int32.TryParse(fields[n], out parsedint))
						{
							dict[headerfields[n]] = parsedint;
						}
						else
						{
							dict[headerfields[n]] = fields[n];
						}
					}		
					
					// A repeated key is logged, and the later row replaces the earlier one.
					if (mapresult.ContainsKey(fields[0])) 
					{
						Debug.Log("! Error Duplicate " + fields[0]);
					}
					mapresult[fields[0]] = dict;
				}			
			}			
		
		    ConsoleLog.Log("Successfully converted " + destFile);
			
			return mapresult;			
		}
		
		//Default is to return a list of key value fields
		
		var result = new List<object>();
		
		// Without "map", every row becomes a dictionary keyed by all header cells, the first one
		// included, and rows are kept in file order.
		for (int l = 1; l < lines.Length; l++)
		{	
			string line = lines[l];
			
			var dict = new Dictionary<string,object>();
						
			var fields = (tsv) ? line.Split(separatorstsv) : line.Split(separators);
			
			for (int n = 0; n < headerfields.Length && n < fields.Length; n++)
			{		
				int parsedint;
				if (Int32.TryParse(fields[n], out parsedint))
				{
					dict[headerfields[n]] = parsedint;
				}
				else
				{
					dict[headerfields[n]] = fields[n];
				}
			}		
					
			result.Add(dict);
		}
		
		ConsoleLog.Log("Successfully converted " + destFile);
			
			return result;
		
	}
	
	/// <summary>
	/// Returns the first row whose field, turned into a string, equals value exactly, so an int 5
	/// matches "5". Returns null if no row matches. Every row needs the field, because the indexer
	/// throws KeyNotFoundException for a missing key.
	/// </summary>
	public static Dictionary<string,object> GetItemFromList(List<object> list, string field, string value)
	{	
		foreach (object obj in list)
		{
			var entry = obj as Dictionary<string,object>;
			string fieldvalue = entry[field].ToString();
						
			if (fieldvalue == value)
			{
				return entry;
			}
		}
		return null;
	}
	
}
