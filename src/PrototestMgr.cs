/*
 * Parses test.txt into a dictionary keyed by the int in column 0. Each row must supply seven
 * fields, which are converted in order by the inherited StrTo_* helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrototestMgr : ProtoType
{

	string FileName = "test.txt";
	Dictionary<int, Prototest> _AllProtoData = new Dictionary<int, Prototest>();
		
	public PrototestMgr()
	{
		System.IO.TextReader tr = new DataTabelReader(FileName);
		
		//余下内容行解析
		string each;
		// Every row read becomes one entry. A short row throws on its first missing index, and a
		// repeated key throws in Add, so either stops loading the whole table.
		while ((each = tr.ReadLine()) != null)
		{
			
			//取一行数据
			List<string> data = StrSpliteLine(each);
			
			Prototest test = new Prototest();
			//逐行解析
			test.key=StrTo_Int(data[0]);

			test.test_string=StrTo_String(data[1]);

			test.test_float=StrTo_Float(data[2]);

			test.test_list_int=StrTo_IntList(data[3]);

			test.test_list_string=StrTo_StrList(data[4]);

			// Columns 5 and 6 go through StrTo_Point and StrTo_PointList. Their text must match
			// whatever layout those inherited helpers parse.
			test.test_point=StrTo_Point(data[5]);

			test.test_point_list=StrTo_PointList(data[6]);

			//逐行加入类别表
			_AllProtoData.Add(test.key,test);
			
		}
		
	}
	
	
	/// <summary>
	/// 通过key值获取数据
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns> 
	public Prototest get(int key)
	{
		if(_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		else
		{
			// Unknown keys log the table name "test" plus the key, and return null rather than
			// throwing.
			Debug.LogError("Error Tab :"+FileName.Replace('\\','/').Replace(".txt", "").Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : "+ key);
			return null;
		}
		
	}

	public Dictionary<int, Prototest> get()
	{
		return _AllProtoData;
	}
}
