/*
 * Reads evolution.txt in the constructor and stores each line as a Protoevolution keyed by its sid
 * column; a lookup by an unknown sid logs an error and returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtoevolutionMgr : ProtoType
{
	string FileName = "evolution.txt";
	private Dictionary<int, Protoevolution> _AllProtoData = new Dictionary<int, Protoevolution>();

	public ProtoevolutionMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protoevolution _instance = new Protoevolution();
			_instance.sid = StrTo_Int(strs[0]);
			// Columns 1, 2 and 5 are lists parsed by StrTo_IntList, while columns 0, 3 and 4 are
			// single ints.
			_instance.needsid = StrTo_IntList(strs[1]);
			_instance.needsnum = StrTo_IntList(strs[2]);
			_instance.tid = StrTo_Int(strs[3]);
			_instance.ttype = StrTo_Int(strs[4]);
			_instance.levels = StrTo_IntList(strs[5]);
			// The key is sid rather than an id field, and a repeated sid makes Add throw.
			_AllProtoData.Add(_instance.sid, _instance);
		}
	}
	public Protoevolution get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protoevolution> get()
	{
		return _AllProtoData;
	}
}
