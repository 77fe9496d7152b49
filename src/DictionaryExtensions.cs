/*
 * Typed readers for string-keyed object dictionaries. A missing key returns the default silently,
 * and a value that fails to convert is logged through ConsoleLog and also yields the default. Dump
 * renders the entries as text.
 */
using UnityEngine;
using System.Collections.Generic;

public static class DictionaryExtensions  {
	
	public static T GetFieldValue<T>(this Dictionary<string, object> dic, string field)
	{
		if(dic.ContainsKey(field) == true)
			try
			{
				// An unboxing cast needs the exact stored type, so a boxed long read as int fails
				// here and falls to the default.
				return (T)dic[field];
			}
			catch(System.Exception e)
			{
				ConsoleLog.Log("Error trying to cast " + (dic[field] == null ? "null" : dic[field].GetType().ToString()) + " into type " + typeof(T).ToString() + " : " + e.Message);
			}
		return default(T);
	}
	
	public static T GetFieldValue<T>(this Dictionary<string, object> dic, string field, T defaultvalue)
	{
		if(dic.ContainsKey(field) == true)
			try
			{
				return (T)dic[field];
			}
			catch(System.Exception e)
			{
				ConsoleLog.Log("Error trying to cast " + (dic[field] == null ? "null" : dic[field].GetType().ToString()) + " into type " + typeof(T).ToString() + " : " + e.Message);
			}
		return defaultvalue;
	}
	
	/// <summary>
	/// This overload is non-generic, so C# picks it over the generic one when the default is an
	/// int. Convert.ToInt32 accepts a stored long or a numeric string such as "5".
	/// </summary>
	public static int GetFieldValue(this Dictionary<string, object> dic, string field, int defaultvalue = 0)
	{
		if(dic.ContainsKey(field) == true)
			try
			{
				return System.Convert.ToInt32(dic[field]);
			}
			catch(System.Exception e)
			{
				ConsoleLog.Log("Error trying to cast " + dic[field].GetType().ToString() + " into type " + typeof(int).ToString() + " : " + e.Message + " : " + dic[field].ToString());
			}
		return defaultvalue;
	}
	
	public static string Dump(this Dictionary<string, object> dic)
	{
		string str = "{";
		foreach(var pair in dic)
		{
			str += "{" + pair.Key + "=" + pair.Value;
			str += "}\n";
		}
		str += "}\n";
		return str;
	}
}
