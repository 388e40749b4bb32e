/*
 * Loads each row of synthesis.txt at construction into a dictionary keyed by id, so lookups never
 * read the file again. Each line is split by the inherited StrSpliteLine and its four columns are
 * converted with the ProtoType helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProtosynthesisMgr : ProtoType
{

	string FileName = "synthesis.txt";
	Dictionary<int, Protosynthesis> _AllProtoData = new Dictionary<int, Protosynthesis>();
		
	public ProtosynthesisMgr()
	{
		System.IO.TextReader tr = new DataTabelReader(FileName);
		
		//余下内容行解析
		string each;
		while ((each = tr.ReadLine()) != null)
		{
			
			//取一行数据
			List<string> data = StrSpliteLine(each);
			
			// One record per row. Dictionary.Add throws on a repeated key, so two rows sharing an
			// id abort the constructor.
			Protosynthesis syn = new Protosynthesis();
			//逐行解析
			syn.id=StrTo_Int(data[0]);

			syn.needsid=StrTo_IntList(data[1]);

			syn.needsnum=StrTo_IntList(data[2]);

			syn.ttype=StrTo_Int(data[3]);

			//逐行加入类别表
			_AllProtoData.Add(syn.id,syn);
			
		}
		
	}
	
	
	/// <summary>
	/// 通过key值获取数据
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns> 
	public Protosynthesis get(int key)
	{
		if(_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		else
		{
			// FileName has no '/', so LastIndexOf returns -1 and Substring(0) keeps "synthesis". A
			// missing key 7 therefore logs "Error Tab :synthesis ==> Error ID : 7".
			Debug.LogError("Error Tab :"+FileName.Replace('\\','/').Replace(".txt", "").Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : "+ key);
			return null;
		}
		
	}

	public Dictionary<int, Protosynthesis> get()
	{
		return _AllProtoData;
	}
}
