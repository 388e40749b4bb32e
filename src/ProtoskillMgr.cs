/*
 * Loads skill.txt in the constructor into Protoskill rows keyed by a short id, reading sixteen
 * columns per line by position, and serves them by id or as the whole table. The parse helper
 * chosen for each column sets that field's type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtoskillMgr : ProtoType
{
	string FileName = "skill.txt";
	private Dictionary<short, Protoskill> _AllProtoData = new Dictionary<short, Protoskill>();

	public ProtoskillMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protoskill _instance = new Protoskill();
			_instance.id = StrTo_Short(strs[0]);
			_instance.skilltype = StrTo_Int(strs[1]);
			_instance.cd = StrTo_Int(strs[2]);
			// Column 3 is read with StrTo_ShortList, which gives a list rather than a single
			// value.
			_instance.effectid = StrTo_ShortList(strs[3]);
			_instance.name = StrTo_String(strs[4]);
			_instance.info = StrTo_String(strs[5]);
			_instance.icon = StrTo_String(strs[6]);
			_instance.icon_back = StrTo_String(strs[7]);
			_instance.targettpe = StrTo_Short(strs[8]);
			_instance.targetvalue = StrTo_Short(strs[9]);
			_instance.releasetype = StrTo_Int(strs[10]);
			_instance.delaytime = StrTo_Int(strs[11]);
			_instance.anima = StrTo_String(strs[12]);
			_instance.effecttag = StrTo_String(strs[13]);
			_instance.effect = StrTo_Int(strs[14]);
			_instance.audio = StrTo_Int(strs[15]);
			// A repeated id makes Add throw and stops the load.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	/// <summary>
	/// The key is a short to match the dictionary; a miss logs skill with the id and returns null.
	/// </summary>
	public Protoskill get(short key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<short, Protoskill> get()
	{
		return _AllProtoData;
	}
}
