/*
 * Static helpers shared across the game: sprite swaps loaded from Resources, LeanTween scale
 * animations, compact number formatting, a comma-split row parser, and converters that pull typed
 * values out of Dictionary<string, object> data, object lists or comma strings. The scale
 * overloads all funnel into the six-argument ScaleTo, which picks the RectTransform or GameObject
 * tween and then applies easing, delay and an optional completion callback. The number formatter
 * shares three lookup tables with LookupInit, which fills them on first use. Most converters turn
 * each object into text by concatenating string.Empty, so null becomes an empty string, then
 * TryParse it and fall back to the type's default.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using UnityEngine.UI;

public class GHTool : MonoBehaviour
{
	// Static utility methods

	public static void StopTween(GameObject iGameObject)
	{
		// Cancels the LeanTween tweens running on this object.
		LeanTween.cancel (iGameObject);
	}

	/// <summary>
	/// The path is relative to a Resources folder; if nothing loads, the image keeps its current
	/// sprite rather than being cleared.
	/// </summary>
	public static void ChangeSprite(Image image, string path)
	{
		Sprite sprite = Resources.Load<Sprite>(path);
		if (sprite != null)
		{
			image.sprite = sprite;
		}
	}

	/// <summary>
	/// Same as the Image overload, for a SpriteRenderer.
	/// </summary>
	public static void ChangeSprite(SpriteRenderer image, string path)
	{
		Sprite sprite = Resources.Load<Sprite>(path);
		if (sprite != null)
		{
			image.sprite = sprite;
		}
	}
	
	//scale to
	public static void ScaleTo( GameObject iGameObject, Vector3 iScale, float iDuration)
	{
		// Shorthand with no delay, linear easing and no completion callback.
		ScaleTo(iGameObject, iScale, iDuration, 0f, LeanTweenType.linear, null);
	}
	
	public static void ScaleTo( GameObject iGameObject, Vector3 iScale, float iDuration, LeanTweenType iEasingType)
	{
		ScaleTo(iGameObject, iScale, iDuration, 0f, iEasingType, null);
	}
	
	public static void ScaleTo( GameObject iGameObject, 
								Vector3 iScale, 
								float iDuration,
								float iDelay,
								LeanTweenType iEasingType,
								Action completeAction)
	{
		// UI objects are tweened through the RectTransform overload, anything else through the
		// GameObject overload.
		RectTransform rt = iGameObject.GetComponent<RectTransform>();
		LTDescr desc;
		if (rt != null)
		{
			desc = LeanTween.scale(rt, iScale, iDuration);
		}
		else
		{
			desc = LeanTween.scale(iGameObject, iScale, iDuration);
		}
		// Easing and delay are set on the descriptor after the tween is created; a delay of 0
		// starts it at once.
		desc.setEase(iEasingType);
		desc.setDelay(iDelay);

		// A null callback is skipped so nothing is added to onComplete.
		if (completeAction != null)
		{
			desc.onComplete += completeAction;
		}
	}
	
	// Scale from; from begin to destination scale
	public static void Scale(	GameObject iGameObject, 
								Vector3 iBegin, 
								Vector3 iDestination, 
								float iDuration)
	{
		Scale(iGameObject, iBegin, iDestination, iDuration, 0f, LeanTweenType.linear, null);
	}

	public static void Scale(	GameObject iGameObject, 
								Vector3 iBegin, 
								Vector3 iDestination, 
								float iDuration,
								LeanTweenType iEasingType)
	{
		Scale(iGameObject, iBegin, iDestination, iDuration, 0f, iEasingType, null);
	}

	public static void Scale(	GameObject iGameObject, 
								Vector3 iBegin, 
								Vector3 iDestination, 
								float iDuration,
								float iDelay,
								LeanTweenType iEasingType,
								Action completeAction)
	{
		// The begin scale is applied at once, before any delay, so the object shows iBegin while
		// waiting and the tween then runs from there to iDestination.
		iGameObject.transform.localScale = iBegin;

		// then scale to
		ScaleTo(iGameObject, 
				iDestination, 
				iDuration,
				iDelay,
				iEasingType,
				completeAction);
	}

	// Formatting utilities

	private static string[] value1lookup = new string[1000];
	/// <summary>
	/// Cached digit strings filled by LookupInit: value1lookup holds "0" to "999" and this array
	/// holds two-digit "00" to "99", so formatting reads strings instead of converting numbers.
	/// </summary>
	private static string[] value2lookup = new string[100];
	/// <summary>
	/// Suffix for each power of 1000: 1 is K, 2 M, 3 B, 4 T, then two-letter codes aa to dz for 5
	/// to 108.
	/// </summary>
	private static Dictionary<int,string> expLookup = new Dictionary<int,string>(108);
	/// <summary>
	/// Set by LookupInit on first use; ShowDoubleInShortString checks it before reading the tables.
	/// </summary>
	private static bool lookupInit = false;

	/// <summary>
	/// Fills the tables once; later calls return at the flag check.
	/// </summary>
	private static void LookupInit ()
	{
		if (lookupInit == true)
		{
			return;
		}
		lookupInit = true;
		for(int i = 0; i < value1lookup.Length; ++i)
		{
			value1lookup[i] = i.ToString();
		}
		for(int i = 0; i < value2lookup.Length; ++i)
		{
			value2lookup[i] = i.ToString("D2");
		}

		expLookup[1] = "K";
		expLookup[2] = "M";
		expLookup[3] = "B";
		expLookup[4] = "T";
		expLookup[5] = "aa";
		expLookup[6] = "ab";
		expLookup[7] = "ac";
		expLookup[8] = "ad";
		expLookup[9] = "ae";
		expLookup[10] = "af";
		expLookup[11] = "ag";
		expLookup[12] = "ah";
		expLookup[13] = "ai";
		expLookup[14] = "aj";
		expLookup[15] = "ak";
		expLookup[16] = "al";
		expLookup[17] = "am";
		expLookup[18] = "an";
		expLookup[19] = "ao";
		expLookup[20] = "ap";
		expLookup[21] = "aq";
		expLookup[22] = "ar";
		expLookup[23] = "as";
		expLookup[24] = "at";
		expLookup[25] = "au";
		expLookup[26] = "av";
		expLookup[27] = "aw";
		expLookup[28] = "ax";
		expLookup[29] = "ay";
		expLookup[30] = "az";
		expLookup[31] = "ba";
		expLookup[32] = "bb";
		expLookup[33] = "bc";
		expLookup[34] = "bd";
		expLookup[35] = "be";
		expLookup[36] = "bf";
		expLookup[37] = "bg";
		expLookup[38] = "bh";
		expLookup[39] = "bi";
		expLookup[40] = "bj";
		expLookup[41] = "bk";
		expLookup[42] = "bl";
		expLookup[43] = "bm";
		expLookup[44] = "bn";
		expLookup[45] = "bo";
		expLookup[46] = "bp";
		expLookup[47] = "bq";
		expLookup[48] = "br";
		expLookup[49] = "bs";
		expLookup[50] = "bt";
		expLookup[51] = "bu";
		expLookup[52] = "bv";
		expLookup[53] = "bw";
		expLookup[54] = "bx";
		expLookup[55] = "by";
		expLookup[56] = "bz";
		expLookup[57] = "ca";
		expLookup[58] = "cb";
		expLookup[59] = "cc";
		expLookup[60] = "cd";
		expLookup[61] = "ce";
		expLookup[62] = "cf";
		expLookup[63] = "cg";
		expLookup[64] = "ch";
		expLookup[65] = "ci";
		expLookup[66] = "cj";
		expLookup[67] = "ck";
		expLookup[68] = "cl";
		expLookup[69] = "cm";
		expLookup[70] = "cn";
		expLookup[71] = "co";
		expLookup[72] = "cp";
		expLookup[73] = "cq";
		expLookup[74] = "cr";
		expLookup[75] = "cs";
		expLookup[76] = "ct";
		expLookup[77] = "cu";
		expLookup[78] = "cv";
		expLookup[79] = "cw";
		expLookup[80] = "cx";
		expLookup[81] = "cy";
		expLookup[82] = "cz";
		expLookup[83] = "da";
		expLookup[84] = "db";
		expLookup[85] = "dc";
		expLookup[86] = "dd";
		expLookup[87] = "de";
		expLookup[88] = "df";
		expLookup[89] = "dg";
		expLookup[90] = "dh";
		expLookup[91] = "di";
		expLookup[92] = "dj";
		expLookup[93] = "dk";
		expLookup[94] = "dl";
		expLookup[95] = "dm";
		expLookup[96] = "dn";
		expLookup[97] = "do";
		expLookup[98] = "dp";
		expLookup[99] = "dq";
		expLookup[100] = "dr";
		expLookup[101] = "ds";
		expLookup[102] = "dt";
		expLookup[103] = "du";
		expLookup[104] = "dv";
		expLookup[105] = "dw";
		expLookup[106] = "dx";
		expLookup[107] = "dy";
		expLookup[108] = "dz";
	}
	
	/// <summary>
	/// Shortens a number to at most three whole digits plus a suffix. Example: 1234567 gives
	/// numDigits 6, thousandFactor 2 and displayValue 1.234567, so the text is "1" + "." + "23" +
	/// "M" = "1.23M"; 999 stays "999" with no decimals.
	/// </summary>
	public static string ShowDoubleInShortString(double iValue)
	{
		double rValue = iValue;
		bool isNeg = false;
		// The sign is stripped here and added back at the end, so the tables only see non-negative
		// indices.
		if (rValue < 0.0) {
			isNeg = true;
			rValue = -1.0 * rValue;
		}
		// Anything with magnitude below 1 becomes "0", small negatives included, which lose their
		// sign. NaN fails both comparisons and reaches the checks below.
		if (rValue < 1.0) {
			return "0";
		}
		
		if (!lookupInit) {
			LookupInit ();
		}
		
		// Validate getting an error
		if (Double.IsNaN (rValue)) {
			return "???";
		} else if (Double.IsNegativeInfinity (iValue)) {
			// Negative infinity is tested on the original value because rValue has already been
			// made positive.
			return "&&&";
		} else if (Double.IsPositiveInfinity (rValue)) {
			return "***";
		}
		
		if (rValue == 0) {
			return "0";
		}
		
		// Calculate the log to base 10
		int numDigits = (int)Math.Floor (Math.Log10 (rValue));
		// Integer division groups digit counts by three: 0 to 2 give 0, 3 to 5 give 1, and so on.
		int thousandFactor = numDigits / 3;
		// Shift the value into a range 0 to 1000
		double displayValue = rValue * Math.Pow (0.1, thousandFactor * 3);
		string str = string.Empty;
		

		// Values under 1000 print as a whole number with no fraction.
		if (thousandFactor <= 0) {
			str = value1lookup [(int)displayValue];
		} else if (expLookup.ContainsKey (thousandFactor)) {
			// The two decimals come from the hundredths of displayValue, truncated rather than
			// rounded: 1.239 shows as 1.23.
			str = value1lookup [(int)displayValue] + "." + value2lookup [(int)(displayValue * 100) % 100] + expLookup [thousandFactor];
		} else {
			str = value1lookup [(int)(displayValue * 0.01)] + "." + value2lookup [(int)displayValue % 100 ] + "e" + value1lookup [numDigits];
		}
		if (isNeg == true) {
			str = "-" + str;
		}
		return str;
	}

	/// <summary>
	/// Splits one CSV line on commas and rejoins pieces that sit inside double quotes. Example:
	/// a,"b,c",d splits into a, "b, c", d and yields a, b,c and d. Results go into a fixed 250-slot
	/// array; slots past the last field stay null.
	/// </summary>
	public static string[] ParseRow(string input)
	{
		string[] row = new string[250];
		string[] tempRow = input.Split(',');
		bool inQuote = false;
		string currentString = string.Empty;
		int currentIndex = 0;
		for(int i = 0;i < tempRow.Length;++i)
		{
			if (!inQuote)
			{
				// An empty piece outside quotes is an empty field, as in a,,b.
				if (tempRow[i].Equals(string.Empty))
				{
					currentString = string.Empty;
				}
				else if (tempRow[i].Substring(0,1).Equals("\""))
				{
					// A piece that starts and ends with a quote is a whole quoted field; both
					// quotes are trimmed.
					if (tempRow[i].Substring(tempRow[i].Length - 1, 1) == "\"")
					{
						currentString = tempRow[i].Substring(1, tempRow[i].Length - 2);
					}
					else
					{
						inQuote = true;
						currentString = tempRow[i].Substring(1);
					}
				}
				else
				{
					currentString = tempRow[i];
				}
			}
			else
			{
				// An empty piece inside quotes means two commas in a row in the quoted text, so
				// only a comma is added and the field stays open.
				if (tempRow[i].Equals(string.Empty))
				{
					currentString = currentString + ",";
					continue;
				}
				
				
				// A closing quote ends the field; the quote is dropped and the joined text is
				// stored below.
				if (tempRow[i].Substring(tempRow[i].Length - 1, 1) == "\"")
				{
					inQuote = false;
					currentString = currentString + "," + tempRow[i].Substring(0, tempRow[i].Length - 1);
				}	
				else
				{
					currentString = currentString + "," + tempRow[i];			
				}
			}
			
			// Only complete fields are stored; while a quote is open the text keeps building
			// across pieces.
			if (!inQuote)
			{
				row[currentIndex] = currentString;
				currentIndex++;
			}
		}
		
		return row;
	}
	
	// Reflection code to parse a string into your enum type.
	public static object GetEnum(Type enumType,string value)
	{
		// Enum.IsDefined with a string matches names exactly, case included, so unknown names
		// return null instead of Enum.Parse throwing.
		if (Enum.IsDefined(enumType,value))
		{
			return Enum.Parse(enumType,value);
		}
		return null;
	}

	/// <summary>
	/// A null dictionary logs an error, a missing key a warning; both return false, as does text
	/// bool.TryParse rejects. Values become text first, so a stored true or "True" both parse.
	/// </summary>
	public static bool GetBoolFromDict (string iKey, Dictionary<string, object> iDictionary)
	{
		if (iDictionary == null)
		{
			Debug.LogError("Dictionary data is null for " + iKey);
		}

		bool data = false;
		if (iDictionary != null && iDictionary.ContainsKey(iKey))
		{
			bool.TryParse(iDictionary[iKey] + string.Empty, out data);
		}
		else
		{
			Debug.LogWarning("Key does not exist in Dictionary data:" + iKey);
		}
		return data;
	}

	/// <summary>
	/// Same lookup rules as GetBoolFromDict; absent or unparsable values give 0, so "12.5" gives 0
	/// because int.TryParse rejects decimals.
	/// </summary>
	public static int GetIntFromDict (string iKey, Dictionary<string, object> iDictionary)
	{
		if (iDictionary == null)
		{
			Debug.LogError("Dictionary data is null for " + iKey);
		}
		
		int data = 0;
		if (iDictionary != null && iDictionary.ContainsKey(iKey))
		{
			int.TryParse(iDictionary[iKey] + string.Empty, out data);
		}
		else {
			Debug.LogWarning("Key does not exist in Dictionary data:" + iKey);
		}
		return data;
	}

	//parsing json to Dictionary<string, int>
	public static Dictionary<string, int> ConvertToIntDictionary(Dictionary<string, object> iDictionary)
	{
		// Every key is kept; values that do not parse map to 0 rather than being dropped.
		Dictionary<string, int> rData = new Dictionary<string, int>();
		
		foreach(string key in iDictionary.Keys)
		{
			int data = 0;
			int.TryParse(iDictionary[key] + string.Empty, out data);
			rData[key] = data;
		}
		return rData;
	}

	//parsing json to Dictionary<string, bool>
	public static Dictionary<string, bool> ConvertToBoolDictionary(Dictionary<string, object> iDictionary)
	{
		// Every key is kept; values that do not parse map to false.
		Dictionary<string, bool> rData = new Dictionary<string, bool>();
		
		foreach(string key in iDictionary.Keys)
		{
			bool data = false;
			bool.TryParse(iDictionary[key] + string.Empty, out data);
			rData[key] = data;
		}
		return rData;
	}

	public static Dictionary<string, DateTime> ConvertToTimeDictionary(Dictionary<string, object> iDictionary)
	{
		// Unparsable values map to DateTime.MinValue, the value TryParse leaves on failure.
		Dictionary<string, DateTime> rData = new Dictionary<string, DateTime>();
		
		foreach(string key in iDictionary.Keys)
		{
			DateTime data = DateTime.MinValue;
			DateTime.TryParse(iDictionary[key] + string.Empty, out data);
			rData[key] = data;
		}
		return rData;
	}

	/// <summary>
	/// Output keeps input order and length; null or unparsable entries become 0.
	/// </summary>
	public static List<double> ConvertToDoubleList(List<object> iList)
	{
		List<double> rData = new List<double>();
		
		for(int i = 0; i < iList.Count; ++i)
		{
			double data = 0;
			double.TryParse(iList[i] + string.Empty, out data);
			rData.Add(data);
		}
		
		return rData;
	}

	public static List<int> ConvertToIntList(List<object> iList)
	{
		List<int> rData = new List<int>();
		
		for(int i = 0; i < iList.Count; ++i)
		{
			int data = 0;
			int.TryParse(iList[i] + string.Empty, out data);
			rData.Add(data);
		}
		
	   return rData;
	}

	/// <summary>
	/// Output keeps input order; null or unparsable entries become false.
	/// </summary>
	public static List<bool> ConvertToBoolList(List<object> iList)
	{
		List<bool> rData = new List<bool>();
		
		for(int i = 0; i < iList.Count; ++i)
		{
			bool data = false;
			bool.TryParse(iList[i] + string.Empty, out data);
			rData.Add(data);
		}
		
		return rData;
	}

	/// <summary>
	/// Every comma-separated piece yields an entry, so "1,,2" gives 1, 0, 2 and an empty string
	/// gives a single 0.
	/// </summary>
	public static List<double> ParseStringToListDouble(string listString)
	{
		List<double> list = new List<double>();
		string[] numberString = listString.Split(',');
		for (int i = 0; i < numberString.Length; i++)
		{
			double n = 0;
			double.TryParse(numberString[i], out n);
			list.Add(n);
		}
		
		return list;
	}

	/// <summary>
	/// Same splitting as ParseStringToListDouble; pieces that are not whole numbers give 0.
	/// </summary>
	public static List<int> ParseStringToListInt(string listString)
	{
		List<int> list = new List<int>();
		string[] numberString = listString.Split(',');
		for (int i = 0; i < numberString.Length; i++)
		{
			int n = 0;
			int.TryParse(numberString[i], out n);
			list.Add(n);
		}
		
		return list;
	}

	/// <summary>
	/// Same rules as GetIntFromDict; float.TryParse without a culture argument reads the text with
	/// the current culture's number format.
	/// </summary>
	public static float GetFloatFromDict (string iKey, Dictionary<string, object> iDictionary)
	{
		if (iDictionary == null)
		{
			Debug.LogError("Dictionary data is null for " + iKey);
		}
		
		float data = 0f;
		if ( iDictionary != null && iDictionary.ContainsKey(iKey))
		{
			float.TryParse(iDictionary[iKey] + string.Empty, out data);
		}
		else 
		{
			Debug.LogWarning("Key does not exist in Dictionary data:" + iKey);
		}
		return data;
	}

	public static DateTime GetDateTimeFromDict(string iKey, Dictionary<string, object> iDictionary)
	{
		if (iDictionary == null)
		{
			Debug.LogError("Dictionary data is null for " + iKey);
		}
		
		// A missing key or unparsable text returns DateTime.MinValue.
		DateTime data = DateTime.MinValue;
		if (iDictionary != null && iDictionary.ContainsKey(iKey))
		{
			DateTime.TryParse(iDictionary[iKey] + string.Empty, out data);
		}
		else 
		{
			Debug.LogWarning("Key does not exist in Dictionary data:" + iKey);
		}
		return data;
	}
	/// <summary>
	/// A stored null comes back as an empty string. iShowWarning only controls the missing-key
	/// warning; a null dictionary is always logged as an error.
	/// </summary>
	public static string GetStringFromDict(string iKey, Dictionary<string, object> iDictionary, bool iShowWarning)
	{
		if (iDictionary == null)
		{
			Debug.LogError("Dictionary data is null for " + iKey);
		}
		
		string data = string.Empty;
		
		if (iDictionary != null && iDictionary.ContainsKey(iKey))
		{
			data = iDictionary[iKey] + string.Empty;
		}
		else
		{
			if (iShowWarning)
			{
				Debug.LogWarning("Key does not exist in Dictionary data:" + iKey);
			}
		}
		
		return data;
	}
	
	/// <summary>
	/// Defaults to logging the missing-key warning.
	/// </summary>
	public static string GetStringFromDict(string iKey, Dictionary<string, object> iDictionary)
	{
		return GetStringFromDict(iKey, iDictionary, true);
	}

	// Public method to format the time remaining
	public static string ShowTimeIn_HHMM_AND_MMSS(float iTime)
	{   
		// 00:59s -> 59m
		TimeSpan t = TimeSpan.FromSeconds(iTime); 
		string rString;

		// Under an hour shows minutes:seconds with "s", so 59 seconds give "00:59s"; from an hour
		// on shows hours:minutes with "m", so 3725 seconds give "01:02m". Hours come from
		// TotalHours, truncated, and may exceed 24.
		if (t.TotalHours < 1)
		{
			rString = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds) + "s";
		}
		else
		{
			rString = string.Format("{0:00}:{1:00}", (int)t.TotalHours, t.Minutes) + "m";
		}
		return rString;
	}

	public static string ShowTimeIn_HHh_MMm(float iTime)
	{   
		// 1h15m
		TimeSpan t = TimeSpan.FromSeconds(iTime); 
		string rString;
		// Seconds are dropped: 45 seconds give "0m", 3600 give "1h", 4500 give "1h15m".
		if (t.TotalHours < 1)
		{
			rString = string.Format("{0}m", t.Minutes);
		}
		else
		{
			rString = string.Format("{0}h", (int)t.TotalHours);
			if (t.Minutes > 0)
			{
				rString += string.Format("{0}m", t.Minutes);
			}
		}
		return rString;
	}
	
	// Time format
	public static string ShowTimeSpan(TimeSpan iTimeSpan)
	{
		// Days appear only when there is at least one whole day: 93784 seconds give "1d 02:03:04".
		if (iTimeSpan.Days > 0)
		{
			return string.Format("{0}d {1:00}:{2:00}:{3:00}", iTimeSpan.Days, iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds);
		}
		
		return string.Format("{0:00}:{1:00}:{2:00}", iTimeSpan.Hours, iTimeSpan.Minutes, iTimeSpan.Seconds);
	}
	
	public static string ShowTimeSpanHoursMinutesSeconds(TimeSpan iTimeSpan)
	{
		// TotalHours folds days into the hour field, so 26 hours give "26:00:00".
		return string.Format("{0:00}:{1:00}:{2:00}", (int)iTimeSpan.TotalHours, iTimeSpan.Minutes, iTimeSpan.Seconds);
	}

	public static string ShowTimeSpanHoursMinutesSecondsNoLeadingZero(TimeSpan iTimeSpan)
	{
		// The {0:0} format lets single-digit hours print as "5:04:09".
		return string.Format("{0:0}:{1:00}:{2:00}", (int)iTimeSpan.TotalHours, iTimeSpan.Minutes, iTimeSpan.Seconds);
	}
	
	public static string ShowTimeSpanHoursMinutes(TimeSpan iTimeSpan)
	{
		// Hours again come from TotalHours, so they can pass 24.
		return string.Format("{0:00}:{1:00}", (int)iTimeSpan.TotalHours, iTimeSpan.Minutes);
	}

	public static string ShowTimeSpanHoursMinutesAMPM (TimeSpan iTimeSpan)
	{
		bool isPM = false;
		// Uses the hour-of-day part and ignores days. 12 stays 12 with pm, 13 to 23 become 1 to 11
		// with pm, and 0 stays "00" with am, so 13:05 gives "01:05pm".
		int hourInt = iTimeSpan.Hours;
		if (hourInt >= 12)
		{
			isPM = true;
		}
		if (hourInt >= 13)
		{
			hourInt -= 12;
		}
		string rString = string.Format("{0:00}:{1:00}", hourInt, iTimeSpan.Minutes);
		if (isPM)
		{
			rString = rString + "pm";
		}
		else
		{
			rString = rString + "am";
		}
		return rString;
	}
	
}
