/*
 * Reads notice.txt once, on construction, and stores the id and content of each line as a
 * Protonotice keyed by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtonoticeMgr : ProtoType
{
	string FileName = "notice.txt";
	private Dictionary<int, Protonotice> _AllProtoData = new Dictionary<int, Protonotice>();

	public ProtonoticeMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protonotice _instance = new Protonotice();
			_instance.id = StrTo_Int(strs[0]);
			_instance.content = StrTo_String(strs[1]);
			// Lines are taken in file order, and a repeated id makes Add throw.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protonotice get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// A miss logs notice with the id and returns null, so callers need a null check.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protonotice> get()
	{
		return _AllProtoData;
	}
}
