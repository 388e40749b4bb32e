/*
 * Loads grade.txt into Protograde rows keyed by a short id. It parses id and stage as shorts,
 * starnum as an int, and name and icon as strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtogradeMgr : ProtoType
{
	string FileName = "grade.txt";
	private Dictionary<short, Protograde> _AllProtoData = new Dictionary<short, Protograde>();

	public ProtogradeMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protograde _instance = new Protograde();
			_instance.id = StrTo_Short(strs[0]);
			_instance.stage = StrTo_Short(strs[1]);
			_instance.starnum = StrTo_Int(strs[2]);
			_instance.name = StrTo_String(strs[3]);
			_instance.icon = StrTo_String(strs[4]);
			// A repeated id makes Dictionary.Add throw, which stops the constructor.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	/// <summary>
	/// Takes a short key to match the dictionary; a miss logs grade with the id and returns null.
	/// </summary>
	public Protograde get(short key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<short, Protograde> get()
	{
		return _AllProtoData;
	}
}
