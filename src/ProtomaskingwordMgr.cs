/*
 * Reads maskingword.txt into Protomaskingword rows keyed by id, one per line, each holding an id
 * and a word string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;

public class ProtomaskingwordMgr : ProtoType
{
	string FileName = "maskingword.txt";
	private Dictionary<int, Protomaskingword> _AllProtoData = new Dictionary<int, Protomaskingword>();

	public ProtomaskingwordMgr()
	{
		TextReader tr = new DataTabelReader(FileName);
		string Line = null;
		while ( (Line = tr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protomaskingword _instance = new Protomaskingword();
			_instance.id = StrTo_Int(strs[0]);
			_instance.word = StrTo_String(strs[1]);
			// Ids must be unique, since Add throws on a repeat.
			_AllProtoData.Add(_instance.id, _instance);
		}
	}
	public Protomaskingword get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// A missing id logs maskingword with the id and yields null.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	/// <summary>
	/// Returns the stored dictionary itself, so callers that iterate it see every row loaded.
	/// </summary>
	public Dictionary<int, Protomaskingword> get()
	{
		return _AllProtoData;
	}
}
