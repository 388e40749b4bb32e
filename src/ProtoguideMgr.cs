/*
 * Reads guide.txt once, on construction, into Protoguide rows keyed by id; each line gives an id
 * and a content string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtoguideMgr : ProtoType
{
	string FileName = "guide.txt";
	private Dictionary<int, Protoguide> _AllProtoData = new Dictionary<int, Protoguide>();

	public ProtoguideMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protoguide _instance = new Protoguide();
			_instance.id = StrTo_Int(strs[0]);
			_instance.content = StrTo_String(strs[1]);
			// Rows are added in file order, and Add throws if an id repeats.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protoguide get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// Example: get(7) with no row 7 logs "Error Tab :guide ==> Error ID : 7" and returns null.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protoguide> get()
	{
		return _AllProtoData;
	}
}
