/*
 * Loads language.txt into Protolanguage rows keyed by id, each line giving an id and a character
 * string, and serves them by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtolanguageMgr : ProtoType
{
	string FileName = "language.txt";
	private Dictionary<int, Protolanguage> _AllProtoData = new Dictionary<int, Protolanguage>();

	public ProtolanguageMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protolanguage _instance = new Protolanguage();
			_instance.id = StrTo_Int(strs[0]);
			_instance.character = StrTo_String(strs[1]);
			// Add throws on a duplicate id, so each id may appear only once.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protolanguage get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// A miss logs language with the id and returns null.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protolanguage> get()
	{
		return _AllProtoData;
	}
}
