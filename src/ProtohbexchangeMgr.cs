/*
 * Parses hbexchange.txt line by line into Protohbexchange rows keyed by id, and exposes them by
 * single id or as the whole dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtohbexchangeMgr : ProtoType
{
	string FileName = "hbexchange.txt";
	private Dictionary<int, Protohbexchange> _AllProtoData = new Dictionary<int, Protohbexchange>();

	public ProtohbexchangeMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protohbexchange _instance = new Protohbexchange();
			_instance.id = StrTo_Int(strs[0]);
			_instance.maxtimes = StrTo_Int(strs[1]);
			// Column 2 goes through StrTo_IntList, so stall is a list rather than a single value.
			_instance.stall = StrTo_IntList(strs[2]);
			_instance.urlhelp = StrTo_String(strs[3]);
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protohbexchange get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// A miss logs the table name hbexchange plus the id, then returns null.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protohbexchange> get()
	{
		return _AllProtoData;
	}
}
