using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads tips.txt in the constructor into a dictionary keyed by id, taking three columns per row.
/// get(key) returns one tip or null, and get() returns the live dictionary.
/// </summary>
public class PrototipsMgr : ProtoType
{

	string FileName = "tips.txt";
	Dictionary<int, Prototips> _AllProtoData = new Dictionary<int, Prototips>();
		
	public PrototipsMgr()
	{
		// Reading happens inside the constructor, so creating the manager is the moment the
		// table's load cost and parse exceptions occur.
		System.IO.TextReader tr = new DataTabelReader(FileName);
		
		//余下内容行解析
		string each;
		while ((each = tr.ReadLine()) != null)
		{
			
			//取一行数据
			List<string> data = StrSpliteLine(each);
			
			Prototips tips = new Prototips();
			//逐行解析
			tips.id=StrTo_Int(data[0]);

			tips.title=StrTo_String(data[1]);

			tips.info=StrTo_String(data[2]);

			//逐行加入类别表
			_AllProtoData.Add(tips.id,tips);
			
		}
		
	}
	
	
	/// <summary>
	/// 通过key值获取数据
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns> 
	public Prototips get(int key)
	{
		if(_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		else
		{
			// Unknown ids log the table name "tips" with the id and return null; callers must
			// check before use.
			Debug.LogError("Error Tab :"+FileName.Replace('\\','/').Replace(".txt", "").Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : "+ key);
			return null;
		}
		
	}

	public Dictionary<int, Prototips> get()
	{
		return _AllProtoData;
	}
}
