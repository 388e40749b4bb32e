/*
 * Base class for the table loaders, supplying the text-to-value conversions they apply to each
 * column. Lines are split on tabs first, then each cell is converted by its type. Scalar
 * converters either throw or fall back to 0, and list converters split bracketed, comma-separated
 * text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProtoType
{
	/// <summary>
	/// Empty fields are kept, so 'a', empty, 'b' separated by two tabs gives three entries and
	/// column indexes stay aligned.
	/// </summary>
	public List<string> StrSpliteLine(string Line)
	{
		List<string> strs = new List<string>();
		string[] strParas = Line.Split('\t');
		foreach (string item in strParas)
		{
			strs.Add(item);
		}
		return strs;
	}

	public long StrTo_Long(string Str)
	{
		return Convert.ToInt64(Str.Trim());
	}

	public short StrTo_Short(string Str)
	{
		// No trim and no catch: bad text throws FormatException, and values outside -32768..32767
		// throw OverflowException.
		return Convert.ToInt16(Str);
	}

	public int StrTo_Int(string Str)
	{
		// Any failure, including null or blank input, returns 0.
		try
		{
			return Convert.ToInt32(Str.Trim());
		}catch 
		{
			return 0;
		}
	}

	public double StrTo_Double(string Str)
	{
		// InvariantCulture makes '.' the decimal separator whatever the device locale.
		return Convert.ToDouble(Str.Trim(), System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public float StrTo_Float(string Str)
	{
		try
		{
			return (float)Convert.ToDouble(Str.Trim(), System.Globalization.CultureInfo.InvariantCulture);
		}catch(Exception)
		{
			return 0;
		}
	}
	
	public string StrTo_String(string Str)
	{
		return Str.Trim();
	}

	public List<int> StrTo_IntList(string Str)
	{
		List<int> tmp = new List<int>();
		// Brackets and commas all act as separators, and empty pieces are dropped. '[1,2,3]' gives
		// 1, 2, 3 and '[]' gives an empty list; a non-integer piece throws.
		string[] strs = Str.Trim().Split(new char[] { '[', ',',']'}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string item in strs)
		{
			tmp.Add(Convert.ToInt32(item));
		}
		return tmp;
	}

	public List<short> StrTo_ShortList(string Str)
	{
		List<short> tmp = new List<short>();
		string[] strs = Str.Split(new char[] { '[', ','  ,']'}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string item in strs)
		{
			tmp.Add(Convert.ToInt16(item));
		}
		return tmp;
	}

	public List<float> StrTo_FloatList(string Str)
	{
		List<float> tmp = new List<float>();
		string[] strs = Str.Trim().Split(new char[] { '[', ',', ']' }, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string item in strs)
		{
			tmp.Add((float)Convert.ToDouble(item, System.Globalization.CultureInfo.InvariantCulture));
		}
		return tmp;
	}

	public List<string> StrTo_StrList(string Str)
	{
		List<string> tmp = new List<string>();
		// Pieces are not trimmed: '[a, b]' gives 'a' and ' b'.
		string[] strs = Str.Trim().Split(new char[] { '[', ',', ']' }, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string item in strs)
		{
			tmp.Add(item);
		}
		return tmp;
	}

	public List<string> TupleTo_StrList(string Str)
	{
		List<string> tmp = new List<string>();
		// Braces replace brackets: '{a,b}' gives 'a' and 'b'.
		string[] strs = Str.Trim().Split(new char[] { '{', ',', '}' }, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string item in strs)
		{
			tmp.Add(item);
		}
		return tmp;
	}

	public Vector3 StrTo_Point(string Str)
	{

		string[] str3 = Str.Trim().Split(new char[] { '{', ',', '}' }, System.StringSplitOptions.RemoveEmptyEntries);
		// '{1,2,3}' gives (1,2,3). Fewer than three numbers, or unparsable text, returns
		// Vector3.zero.
		try
		{
			float pointx = (float)Convert.ToDouble(str3[0], System.Globalization.CultureInfo.InvariantCulture);
			float pointy = (float)Convert.ToDouble(str3[1], System.Globalization.CultureInfo.InvariantCulture);
			float pointz = (float)Convert.ToDouble(str3[2], System.Globalization.CultureInfo.InvariantCulture);		
			Vector3 tmppoint = new Vector3(pointx, pointy, pointz);
			return tmppoint;
		}
		catch
		{
			return Vector3.zero;
		}
	}

	public List<Vector3> StrTo_PointList(string Str )
	{
		// All brackets and braces are discarded, and the numbers are regrouped in threes.
		// '[{1,2,3},{4,5,6}]' yields six pieces and two vectors. A count not divisible by three
		// throws IndexOutOfRangeException.
		string[] str3 = Str.Trim().Split(new char[] { '[', '{', ',', '}', ']' }, System.StringSplitOptions.RemoveEmptyEntries);
		List<Vector3> tmppointlist = new List<Vector3>();
		for (int i = 0; i < str3.Length; i += 3)
		{
			float pointx = (float)Convert.ToDouble(str3[i], System.Globalization.CultureInfo.InvariantCulture);
			float pointy = (float)Convert.ToDouble(str3[i + 1], System.Globalization.CultureInfo.InvariantCulture);
			float pointz = (float)Convert.ToDouble(str3[i + 2], System.Globalization.CultureInfo.InvariantCulture);
			Vector3 tmppoint = new Vector3(pointx, pointy, pointz);
			tmppointlist.Add(tmppoint);
		}
		return tmppointlist;
	}
}
