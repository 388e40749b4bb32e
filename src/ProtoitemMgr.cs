/*
 * Builds a dictionary of Protoitem rows from item.txt when constructed, one row per line keyed by
 * the id in column 0, and serves them by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtoitemMgr : ProtoType
{
	string FileName = "item.txt";
	private Dictionary<int, Protoitem> _AllProtoData = new Dictionary<int, Protoitem>();

	public ProtoitemMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protoitem _instance = new Protoitem();
			// Nine columns are read in this order, so every line needs at least nine fields.
			_instance.id = StrTo_Int(strs[0]);
			_instance.name = StrTo_String(strs[1]);
			_instance.icon = StrTo_String(strs[2]);
			_instance.price = StrTo_Int(strs[3]);
			_instance.info = StrTo_String(strs[4]);
			_instance.type = StrTo_Short(strs[5]);
			_instance.quality = StrTo_Short(strs[6]);
			_instance.sortid = StrTo_Int(strs[7]);
			_instance.time_limit = StrTo_Int(strs[8]);
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protoitem get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// On a miss this logs the table name item with the id and returns null.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protoitem> get()
	{
		return _AllProtoData;
	}
}
