/*
 * Loads hbexchange_data.txt into Protohbexchange_data rows keyed by id, reading three int columns
 * per line, and answers lookups by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class Protohbexchange_dataMgr : ProtoType
{
	string FileName = "hbexchange_data.txt";
	private Dictionary<int, Protohbexchange_data> _AllProtoData = new Dictionary<int, Protohbexchange_data>();

	public Protohbexchange_dataMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protohbexchange_data _instance = new Protohbexchange_data();
			_instance.id = StrTo_Int(strs[0]);
			_instance.hbbi = StrTo_Int(strs[1]);
			_instance.rmb = StrTo_Int(strs[2]);
			// Each id must be unique, because a second row with the same id throws from Add.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protohbexchange_data get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// Example: the logged name is hbexchange_data, since LastIndexOf('/') is -1 and Substring
		// starts at 0.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protohbexchange_data> get()
	{
		return _AllProtoData;
	}
}
