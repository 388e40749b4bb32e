/*
 * Reads second_name.txt into Protosecond_name rows keyed by the key column, parsing an int and a
 * name string from each line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class Protosecond_nameMgr : ProtoType
{
	string FileName = "second_name.txt";
	private Dictionary<int, Protosecond_name> _AllProtoData = new Dictionary<int, Protosecond_name>();

	public Protosecond_nameMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protosecond_name _instance = new Protosecond_name();
			_instance.key = StrTo_Int(strs[0]);
			_instance.name = StrTo_String(strs[1]);
			// Add throws if a key repeats, which ends the constructor.
			_AllProtoData.Add(_instance.key, _instance);
		}
	}
	public Protosecond_name get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// On a miss this logs second_name with the key and returns null.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	/// <summary>
	/// Returns the dictionary field itself, not a copy.
	/// </summary>
	public Dictionary<int, Protosecond_name> get()
	{
		return _AllProtoData;
	}
}
