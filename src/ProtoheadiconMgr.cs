/*
 * Reads headicon.txt in the constructor and stores the id and sprite string of each line as a
 * Protoheadicon keyed by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtoheadiconMgr : ProtoType
{
	string FileName = "headicon.txt";
	private Dictionary<int, Protoheadicon> _AllProtoData = new Dictionary<int, Protoheadicon>();

	public ProtoheadiconMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protoheadicon _instance = new Protoheadicon();
			_instance.id = StrTo_Int(strs[0]);
			_instance.sprite = StrTo_String(strs[1]);
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	/// <summary>
	/// Returns the row for key; otherwise logs headicon with the id and returns null.
	/// </summary>
	public Protoheadicon get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	/// <summary>
	/// The dictionary returned is the live field, not a copy.
	/// </summary>
	public Dictionary<int, Protoheadicon> get()
	{
		return _AllProtoData;
	}
}
