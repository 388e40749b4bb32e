/*
 * Fills a dictionary of Protoskin rows from skin.txt when constructed, one row per line keyed by
 * the int id. It answers lookups by id or returns the whole table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtoskinMgr : ProtoType
{
	string FileName = "skin.txt";
	private Dictionary<int, Protoskin> _AllProtoData = new Dictionary<int, Protoskin>();

	public ProtoskinMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protoskin _instance = new Protoskin();
			// Fifteen columns, 0 through 14, are read by position, so each line needs at least
			// fifteen fields in this order.
			_instance.id = StrTo_Int(strs[0]);
			_instance.type = StrTo_Int(strs[1]);
			_instance.moneytype = StrTo_Int(strs[2]);
			_instance.price = StrTo_Int(strs[3]);
			_instance.icon = StrTo_String(strs[4]);
			_instance.name = StrTo_String(strs[5]);
			_instance.describe = StrTo_String(strs[6]);
			_instance.prefab = StrTo_String(strs[7]);
			_instance.weight = StrTo_Int(strs[8]);
			_instance.level = StrTo_Int(strs[9]);
			_instance.limit_time = StrTo_Int(strs[10]);
			_instance.time_skinid = StrTo_Int(strs[11]);
			_instance.time_oriskinid = StrTo_Int(strs[12]);
			_instance.limitsale = StrTo_Int(strs[13]);
			_instance.sortid = StrTo_Int(strs[14]);
			// A repeated id throws from Add, which stops construction.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protoskin get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// On a miss this logs skin with the id and returns null.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	/// <summary>
	/// Returns the field itself, not a copy.
	/// </summary>
	public Dictionary<int, Protoskin> get()
	{
		return _AllProtoData;
	}
}
