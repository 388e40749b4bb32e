/*
 * Loads third_name.txt at construction into a dictionary keyed by the int in column 0. get(key)
 * returns one name record, and get() returns the shared dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class Protothird_nameMgr : ProtoType
{

	string FileName = "third_name.txt";
	Dictionary<int, Protothird_name> _AllProtoData = new Dictionary<int, Protothird_name>();
		
	public Protothird_nameMgr()
	{
		System.IO.TextReader tr = new DataTabelReader(FileName);
		
		//余下内容行解析
		string each;
		// Each row needs at least two fields; the key must be unique, because Add throws on a
		// duplicate.
		while ((each = tr.ReadLine()) != null)
		{
			
			//取一行数据
			List<string> data = StrSpliteLine(each);
			
			Protothird_name third = new Protothird_name();
			//逐行解析
			third.key=StrTo_Int(data[0]);

			third.name=StrTo_String(data[1]);

			//逐行加入类别表
			_AllProtoData.Add(third.key,third);
			
		}
		
	}
	
	
	/// <summary>
	/// 通过key值获取数据
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns> 
	public Protothird_name get(int key)
	{
		if(_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		else
		{
			// A missing key logs "Error Tab :third_name ==> Error ID : " followed by the key, and
			// returns null.
			Debug.LogError("Error Tab :"+FileName.Replace('\\','/').Replace(".txt", "").Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : "+ key);
			return null;
		}
		
	}

	public Dictionary<int, Protothird_name> get()
	{
		return _AllProtoData;
	}
}
