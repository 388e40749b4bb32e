/*
 * Reads firstcharge.txt and records the first column of each line as a Protofirstcharge keyed by
 * that same id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtofirstchargeMgr : ProtoType
{
	string FileName = "firstcharge.txt";
	private Dictionary<int, Protofirstcharge> _AllProtoData = new Dictionary<int, Protofirstcharge>();

	public ProtofirstchargeMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protofirstcharge _instance = new Protofirstcharge();
			// Only strs[0] is read, so any further columns on a line are ignored.
			_instance.id = StrTo_Int(strs[0]);
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	/// <summary>
	/// A missing id logs an error naming firstcharge and yields null, so callers must check the
	/// result.
	/// </summary>
	public Protofirstcharge get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protofirstcharge> get()
	{
		return _AllProtoData;
	}
}
