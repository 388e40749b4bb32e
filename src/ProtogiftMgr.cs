/*
 * Fills a dictionary of Protogift rows from gift.txt in the constructor, one row per line keyed by
 * the id in column 0, and serves lookups by id or returns the whole map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtogiftMgr : ProtoType
{
	string FileName = "gift.txt";
	private Dictionary<int, Protogift> _AllProtoData = new Dictionary<int, Protogift>();

	public ProtogiftMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protogift _instance = new Protogift();
			// Columns run id, name, picture, add_charm, moneytype, price and effectid, so each
			// line needs all seven.
			_instance.id = StrTo_Int(strs[0]);
			_instance.name = StrTo_String(strs[1]);
			_instance.picture = StrTo_String(strs[2]);
			_instance.add_charm = StrTo_Int(strs[3]);
			_instance.moneytype = StrTo_Int(strs[4]);
			_instance.price = StrTo_Int(strs[5]);
			_instance.effectid = StrTo_Int(strs[6]);
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	/// <summary>
	/// On an unknown id this logs with the table name gift and returns null.
	/// </summary>
	public Protogift get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protogift> get()
	{
		return _AllProtoData;
	}
}
