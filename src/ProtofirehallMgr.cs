/*
 * Builds an id-to-Protofirehall dictionary from firehall.txt when constructed, reading four int
 * columns from each line in file order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtofirehallMgr : ProtoType
{
	string FileName = "firehall.txt";
	private Dictionary<int, Protofirehall> _AllProtoData = new Dictionary<int, Protofirehall>();

	public ProtofirehallMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protofirehall _instance = new Protofirehall();
			_instance.id = StrTo_Int(strs[0]);
			_instance.cost = StrTo_Int(strs[1]);
			_instance.isactive = StrTo_Int(strs[2]);
			_instance.usevoucher = StrTo_Int(strs[3]);
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	/// <summary>
	/// Returns the row for key, or logs "Error Tab :firehall ==&gt; Error ID : key" and returns
	/// null.
	/// </summary>
	public Protofirehall get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	/// <summary>
	/// Hands out the stored dictionary itself, so edits made by callers change what later get(key)
	/// calls see.
	/// </summary>
	public Dictionary<int, Protofirehall> get()
	{
		return _AllProtoData;
	}
}
