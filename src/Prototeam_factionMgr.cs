/*
 * Reads team_faction.txt once in the constructor into a dictionary keyed by short id. get(key)
 * then serves single rows, and get() returns the live dictionary itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class Prototeam_factionMgr : ProtoType
{

	string FileName = "team_faction.txt";
	/// <summary>
	/// Keys are short, so a caller holding an int id must cast it before calling get.
	/// </summary>
	Dictionary<short, Prototeam_faction> _AllProtoData = new Dictionary<short, Prototeam_faction>();
		
	public Prototeam_factionMgr()
	{
		System.IO.TextReader tr = new DataTabelReader(FileName);
		
		//余下内容行解析
		string each;
		// Runs until ReadLine returns null. A row with fewer than three fields makes data[2] throw
		// ArgumentOutOfRangeException.
		while ((each = tr.ReadLine()) != null)
		{
			
			//取一行数据
			List<string> data = StrSpliteLine(each);
			
			Prototeam_faction team = new Prototeam_faction();
			//逐行解析
			team.id=StrTo_Short(data[0]);

			team.name=StrTo_String(data[1]);

			team.color=StrTo_String(data[2]);

			//逐行加入类别表
			_AllProtoData.Add(team.id,team);
			
		}
		
	}
	
	
	/// <summary>
	/// 通过key值获取数据
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns> 
	public Prototeam_faction get(short key)
	{
		if(_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		else
		{
			// With no '/' in FileName, Substring(0) leaves "team_faction", so the log line names
			// the table without its extension.
			Debug.LogError("Error Tab :"+FileName.Replace('\\','/').Replace(".txt", "").Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : "+ key);
			return null;
		}
		
	}

	public Dictionary<short, Prototeam_faction> get()
	{
		return _AllProtoData;
	}
}
