/*
 * Path and string helpers: building file paths under the app or the user's documents folder,
 * checking IDs and number formats, shortening text, and parsing ints, floats and compact UTC
 * timestamps.
 */
using System;

public static class MyStringExtensions {
	public static string pathForBundleResource(string file)
	{
		string dataPath = UnityEngine.Application.dataPath;
		// When dataPath ends in "Data", those four characters are cut off before the file name is
		// joined; otherwise dataPath is used as is.
		string bundlesFolder = dataPath.EndsWith("Data") ? dataPath.Substring(0, dataPath.Length - "Data".Length) : dataPath;
		return System.IO.Path.Combine(bundlesFolder, file);
	}

	public static string pathForDocumentsResource(string file)
	{
		string documentsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
		return System.IO.Path.Combine(documentsFolder, file);
	}
	
	public static bool IsFbId(this string id) {
		UInt64 number;
		// True only when the whole string parses as an unsigned 64-bit integer, so null, empty,
		// signed or too-large input gives false.
		return UInt64.TryParse(id, out number);
	}
	public static bool IsGCId(this string id) {
		return id.StartsWith("G:");
	}

	public static bool isAlphaNumeric( this string strToCheck )
	{
		// Letters, digits, whitespace and commas only; the empty string matches.
		System.Text.RegularExpressions.Regex objAlphaNumericPattern=new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9\\s,]*$");
		return objAlphaNumericPattern.IsMatch(strToCheck);
	}

	public static bool isNumeric( this string strToCheck )
	{
		// Digits, spaces and commas, then an optional dot followed by at least one digit:
		// "1,000.5" and ".5" match, "1." does not, and empty matches.
		System.Text.RegularExpressions.Regex objAlphaNumericPattern=new System.Text.RegularExpressions.Regex("^[0-9\\s,]*(\\.[0-9][0-9\\s]*)?$");
		return objAlphaNumericPattern.IsMatch(strToCheck);
	}
	
	public static string Clamp(this string s, int size, string cutadd = "..."){
		// "abcdef".Clamp(3) gives "abc...", so the result can be longer than size by the suffix
		// length.
		if (s.Length > size) {
			return s.Substring(0, size)+ cutadd;
		}
		return s;
	}
		
	public static int ToInt(this string s) {
		// Parsed with the current culture, whereas ToFloat uses the invariant culture.
		return Convert.ToInt32(s);
	}
	public static float ToFloat(this string s) {
		return Convert.ToSingle(s, System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public static DateTime ToDateTime(this string s) {
		// Expects at least 12 characters in the form yyyyMMddHHmm; shorter input throws, and
		// seconds are always 0 in UTC.
		string syear = s.Substring(0, 4);
		string smonth = s.Substring(4, 2);
		string sday = s.Substring(6, 2);
		
		string shour = s.Substring(8, 2);
		string sminute = s.Substring(10, 2);
		
		return new DateTime(syear.ToInt(), smonth.ToInt(), sday.ToInt(), shour.ToInt(), sminute.ToInt(), 0, DateTimeKind.Utc);
	}
	
}
