/*
 * Loads role_level.txt into Protorole_level rows keyed by the level column, so get takes a level
 * rather than a row id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class Protorole_levelMgr : ProtoType
{
	string FileName = "role_level.txt";
	private Dictionary<int, Protorole_level> _AllProtoData = new Dictionary<int, Protorole_level>();

	public Protorole_levelMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protorole_level _instance = new Protorole_level();
			_instance.level = StrTo_Int(strs[0]);
			_instance.exp = StrTo_Int(strs[1]);
			// Each level may appear only once, because a repeat throws from Add.
			_AllProtoData.Add(_instance.level, _instance);
		}
	}
	public Protorole_level get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// Example: a missing level 50 logs "Error Tab :role_level ==> Error ID : 50" and returns
		// null.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protorole_level> get()
	{
		return _AllProtoData;
	}
}
