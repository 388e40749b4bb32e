/*
 * Reads skin_keyword.txt, with its path prefixed by AppConst.PROTO_DATA_PATH, through
 * File.OpenText. It stores the id and collectnum of each line as a Protoskin_keyword keyed by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LuaInterface;
using LuaFramework;

public class Protoskin_keywordMgr : ProtoType
{
	string FileName = AppConst.PROTO_DATA_PATH + "skin_keyword.txt";
	private Dictionary<int, Protoskin_keyword> _AllProtoData = new Dictionary<int, Protoskin_keyword>();

	public Protoskin_keywordMgr()
	{
		// The using block disposes the reader whether the loop ends or a parse or Add throws;
		// File.OpenText throws if the file is missing.
		using (StreamReader sr = File.OpenText(FileName))
		{
		string Line = null;
		while ( (Line = sr.ReadLine()) != null)
		{
			var strs = StrSpliteLine(Line);
			Protoskin_keyword _instance = new Protoskin_keyword();
			_instance.id = StrTo_Int(strs[0]);
			_instance.collectnum = StrTo_Int(strs[1]);
			_AllProtoData.Add(_instance.id, _instance);
		}
		}
	}
	public Protoskin_keyword get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// When the path's separators are '/', the table name logged is skin_keyword, because the
		// text up to the last '/' is cut off.
		UnityEngine.Debug.LogError("Error Tab :" + FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/') + 1) + " ==> Error ID : " + key);
		return null;
	}
	public Dictionary<int, Protoskin_keyword> get()
	{
		return _AllProtoData;
	}
}
