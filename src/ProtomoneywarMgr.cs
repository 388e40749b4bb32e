/*
 * Loads moneywar.txt into Protomoneywar rows keyed by id, reading id, costtype and cost from each
 * line as ints.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtomoneywarMgr : ProtoType
{
	string FileName = "moneywar.txt";
	private Dictionary<int, Protomoneywar> _AllProtoData = new Dictionary<int, Protomoneywar>();

	public ProtomoneywarMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protomoneywar _instance = new Protomoneywar();
			_instance.id = StrTo_Int(strs[0]);
			_instance.costtype = StrTo_Int(strs[1]);
			_instance.cost = StrTo_Int(strs[2]);
			// A repeated id throws from Add and stops the load.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protomoneywar get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// Example: get(2) with no row 2 logs "Error Tab :moneywar ==> Error ID : 2" and returns
		// null.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protomoneywar> get()
	{
		return _AllProtoData;
	}
}
