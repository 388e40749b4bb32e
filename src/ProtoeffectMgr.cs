/*
 * Loads effect.txt in the constructor into a dictionary of Protoeffect rows keyed by their short
 * id, then serves single lookups or the whole table. Each line's fields come from StrSpliteLine
 * and are read by column position with the parse helpers inherited from ProtoType.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtoeffectMgr : ProtoType
{
	string FileName = "effect.txt";
	private Dictionary<short, Protoeffect> _AllProtoData = new Dictionary<short, Protoeffect>();

	public ProtoeffectMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protoeffect _instance = new Protoeffect();
			_instance.id = StrTo_Short(strs[0]);
			_instance.time = StrTo_Float(strs[1]);
			_instance.attrType = StrTo_Int(strs[2]);
			_instance.attrValue = StrTo_Float(strs[3]);
			_instance.endNew = StrTo_Short(strs[4]);
			_instance.extend = StrTo_IntList(strs[5]);
			_instance.clienteffectid = StrTo_Int(strs[6]);
			// Dictionary.Add throws on a repeated id, so a duplicate row stops construction.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protoeffect get(short key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// Example: effect.txt holds no '/', so LastIndexOf gives -1, Substring(0) applies, and the
		// logged table name is effect; null follows.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<short, Protoeffect> get()
	{
		return _AllProtoData;
	}
}
