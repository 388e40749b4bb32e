/*
 * Defines row classes and the loaders for tab-separated data tables. Each manager's constructor
 * reads its file line by line, splits each line on tabs with StrSpliteLine, and converts columns
 * by fixed position into a row object stored under its key column. get(key) returns the stored
 * row, or logs an error naming the table and returns null. get() hands back the dictionary itself.
 * ProtoclosthMgr opens its file directly; the others read through DataTabelReader.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using LuaFramework;



/// <summary>
/// Column order in the file must match the indexes the loader reads: id, speed, weight.
/// </summary>
public class Protoattr 
{
	public int id;
	public float speed;
	public int weight;
}

public class ProtoattrMgr : ProtoType
{
	/// <summary>
	/// Plain file name passed to DataTabelReader; the same string supplies the table name in get's
	/// error message.
	/// </summary>
	private string FileName = "attr.txt";
	private Dictionary<int, Protoattr> _AllProtoData = new Dictionary<int, Protoattr>();
	public ProtoattrMgr()
	{
		TextReader _SR = new DataTabelReader(FileName);
		string _sLine = null;
		// Runs until ReadLine returns null. Any line the reader returns with fewer than three tab
		// fields throws ArgumentOutOfRangeException at strs[i].
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protoattr tmp = new Protoattr();
			// StrTo_Int and StrTo_Float turn unparsable text into 0, so a bad cell loads as 0
			// instead of failing.
			tmp.id = StrTo_Int(strs[0]);
			tmp.speed = StrTo_Float(strs[1]);
			tmp.weight = StrTo_Int(strs[2]);
			// Dictionary.Add throws ArgumentException on a repeated id, which aborts this
			// constructor and with it the ProtoManager property that called it.
			_AllProtoData.Add(tmp.id, tmp);
		}
	}
	
	public Protoattr get(int key)
	{
		// Missing keys are logged, not thrown, so callers must handle a null result.
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// The table name is FileName with '.txt' removed. LastIndexOf is taken on the original
		// string and is -1 for 'attr.txt', so Substring(0) keeps 'attr'. Key 5 logs 'Error Tab
		// :attr ==> Error ID : 5'.
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<int, Protoattr> get()
	{
		// Returns the live cache, not a copy, so a caller's changes are seen by every later
		// lookup.
		return _AllProtoData;
	}
}

public class Protoaudio 
{
	public short audioid;
	public string audiores;
	public int loop;
	public float spatialblend;
	public float mindistance;
	public float maxdistance;
	public float duringtime;
	public int music;
}

public class ProtoaudioMgr : ProtoType
{
	private string FileName = "audio.txt";
	private Dictionary<short, Protoaudio> _AllProtoData = new Dictionary<short, Protoaudio>();
	public ProtoaudioMgr()
	{
		TextReader _SR = new DataTabelReader(FileName);
		string _sLine = null;
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protoaudio tmp = new Protoaudio();
			// StrTo_Short has no fallback. A non-numeric id, or one outside -32768..32767, throws
			// instead of becoming 0 like the int columns.
			tmp.audioid = StrTo_Short(strs[0]);
			tmp.audiores = StrTo_String(strs[1]);
			tmp.loop = StrTo_Int(strs[2]);
			tmp.spatialblend = StrTo_Float(strs[3]);
			tmp.mindistance = StrTo_Float(strs[4]);
			tmp.maxdistance = StrTo_Float(strs[5]);
			tmp.duringtime = StrTo_Float(strs[6]);
			tmp.music = StrTo_Int(strs[7]);
			_AllProtoData.Add(tmp.audioid, tmp);
		}
	}
	
	/// <summary>
	/// The key is a short, so an int variable must be cast before the lookup.
	/// </summary>
	public Protoaudio get(short key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<short, Protoaudio> get()
	{
		return _AllProtoData;
	}
}

public class Protobox 
{
	public int id;
	public short type;
	public int level;
	public int high_num;
	public int middle_num;
	public int low_num;
}

public class ProtoboxMgr : ProtoType
{
	private string FileName = "box.txt";
	private Dictionary<int, Protobox> _AllProtoData = new Dictionary<int, Protobox>();
	public ProtoboxMgr()
	{
		TextReader _SR = new DataTabelReader(FileName);
		string _sLine = null;
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protobox tmp = new Protobox();
			tmp.id = StrTo_Int(strs[0]);
			// type is a short column, so a bad value here throws rather than loading as 0.
			tmp.type = StrTo_Short(strs[1]);
			tmp.level = StrTo_Int(strs[2]);
			tmp.high_num = StrTo_Int(strs[3]);
			tmp.middle_num = StrTo_Int(strs[4]);
			tmp.low_num = StrTo_Int(strs[5]);
			_AllProtoData.Add(tmp.id, tmp);
		}
	}
	
	public Protobox get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<int, Protobox> get()
	{
		return _AllProtoData;
	}
}

public class Protoboxrule 
{
	public int type;
	public int boxtime;
	public string icon;
}

public class ProtoboxruleMgr : ProtoType
{
	private string FileName = "boxrule.txt";
	private Dictionary<int, Protoboxrule> _AllProtoData = new Dictionary<int, Protoboxrule>();
	public ProtoboxruleMgr()
	{
		TextReader _SR = new DataTabelReader(FileName);
		string _sLine = null;
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protoboxrule tmp = new Protoboxrule();
			tmp.type = StrTo_Int(strs[0]);
			tmp.boxtime = StrTo_Int(strs[1]);
			tmp.icon = StrTo_String(strs[2]);
			// Rows are keyed by type, so two rules with the same type throw on Add.
			_AllProtoData.Add(tmp.type, tmp);
		}
	}
	
	public Protoboxrule get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<int, Protoboxrule> get()
	{
		return _AllProtoData;
	}
}

public class Protobulletin 
{
	public int id;
	public string icon;
}

public class ProtobulletinMgr : ProtoType
{
	private string FileName = "bulletin.txt";
	private Dictionary<int, Protobulletin> _AllProtoData = new Dictionary<int, Protobulletin>();
	public ProtobulletinMgr()
	{
		TextReader _SR = new DataTabelReader(FileName);
		string _sLine = null;
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protobulletin tmp = new Protobulletin();
			// Only id and icon are read; any further columns on the line are ignored.
			tmp.id = StrTo_Int(strs[0]);
			tmp.icon = StrTo_String(strs[1]);
			_AllProtoData.Add(tmp.id, tmp);
		}
	}
	
	public Protobulletin get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<int, Protobulletin> get()
	{
		return _AllProtoData;
	}
}

public class ProtochargeMgr : ProtoType
{
	private string FileName = "charge.txt";
	private Dictionary<int, Protocharge> _AllProtoData = new Dictionary<int, Protocharge>();
	public ProtochargeMgr()
	{
		TextReader _SR = new DataTabelReader(FileName);
		string _sLine = null;
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protocharge tmp = new Protocharge();
			tmp.id = StrTo_Int(strs[0]);
			tmp.productid = StrTo_String(strs[1]);
			// Seven columns are read, so each line needs at least seven tab fields.
			tmp.sell_rmb = StrTo_Int(strs[2]);
			tmp.gold = StrTo_Int(strs[3]);
			tmp.gift_gold = StrTo_Int(strs[4]);
			tmp.icon = StrTo_String(strs[5]);
			tmp.describe = StrTo_String(strs[6]);
			_AllProtoData.Add(tmp.id, tmp);
		}
	}
	
	public Protocharge get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<int, Protocharge> get()
	{
		return _AllProtoData;
	}
}

public class Protoclienteffect 
{
	public int id;
	public string prefab;
	public int duration;
	public int countdown;
}

public class ProtoclienteffectMgr : ProtoType
{
	private string FileName = "clienteffect.txt";
	private Dictionary<int, Protoclienteffect> _AllProtoData = new Dictionary<int, Protoclienteffect>();
	public ProtoclienteffectMgr()
	{
		TextReader _SR = new DataTabelReader(FileName);
		string _sLine = null;
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protoclienteffect tmp = new Protoclienteffect();
			tmp.id = StrTo_Int(strs[0]);
			tmp.prefab = StrTo_String(strs[1]);
			tmp.duration = StrTo_Int(strs[2]);
			tmp.countdown = StrTo_Int(strs[3]);
			_AllProtoData.Add(tmp.id, tmp);
		}
	}
	
	public Protoclienteffect get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<int, Protoclienteffect> get()
	{
		return _AllProtoData;
	}
}

public class Protoclosth 
{
	public int id;
	public int type;
	public int price;
	public string icon;
	public string name;
}

public class ProtoclosthMgr : ProtoType
{
	/// <summary>
	/// Full path built from AppConst.PROTO_DATA_PATH, unlike the plain names the other loaders pass
	/// to DataTabelReader.
	/// </summary>
	private string FileName = AppConst.PROTO_DATA_PATH + "closth.txt";
	private Dictionary<int, Protoclosth> _AllProtoData = new Dictionary<int, Protoclosth>();
	public ProtoclosthMgr()
	{
		// The using block disposes the reader even when a line fails to parse.
		using (StreamReader _SR = File.OpenText(FileName))
		{
		string _sLine = null;
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protoclosth tmp = new Protoclosth();
			tmp.id = StrTo_Int(strs[0]);
			tmp.type = StrTo_Int(strs[1]);
			tmp.price = StrTo_Int(strs[2]);
			tmp.icon = StrTo_String(strs[3]);
			tmp.name = StrTo_String(strs[4]);
			_AllProtoData.Add(tmp.id, tmp);
		}
		}
	}
	
	public Protoclosth get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		// Here FileName includes the data path. With '/' separators, the logged name is the part
		// after the last '/', without '.txt'.
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<int, Protoclosth> get()
	{
		return _AllProtoData;
	}
}

public class ProtoclothesMgr : ProtoType
{
	/// <summary>
	/// Keyed by a short id, unlike ProtoclosthMgr above, which keys its rows by int.
	/// </summary>
	private string FileName = "clothes.txt";
	private Dictionary<short, Protoclothes> _AllProtoData = new Dictionary<short, Protoclothes>();
	public ProtoclothesMgr()
	{
		TextReader _SR = new DataTabelReader(FileName);
		string _sLine = null;
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protoclothes tmp = new Protoclothes();
			// id and skillid are shorts and throw on bad text, while weight and level become 0.
			tmp.id = StrTo_Short(strs[0]);
			tmp.skillid = StrTo_Short(strs[1]);
			tmp.name = StrTo_String(strs[2]);
			tmp.prefab = StrTo_String(strs[3]);
			tmp.weight = StrTo_Int(strs[4]);
			tmp.level = StrTo_Int(strs[5]);
			_AllProtoData.Add(tmp.id, tmp);
		}
	}
	
	public Protoclothes get(short key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<short, Protoclothes> get()
	{
		return _AllProtoData;
	}
}

/// <summary>
/// One defaultdata row: an int key and three list columns. ProtoManager.Init reads value and
/// valueString by key.
/// </summary>
public class Protodefaultdata 
{
	public int key;
	public List<int> value;
	public List<Vector3> vector3_value;
	public List<string> valueString;
}

public class ProtodefaultdataMgr : ProtoType
{
	private string FileName = "defaultdata.txt";
	private Dictionary<int, Protodefaultdata> _AllProtoData = new Dictionary<int, Protodefaultdata>();
	public ProtodefaultdataMgr()
	{
		TextReader _SR = new DataTabelReader(FileName);
		string _sLine = null;
		while ((_sLine = _SR.ReadLine()) != null)
		{
			List<string> strs = StrSpliteLine(_sLine);
			Protodefaultdata tmp = new Protodefaultdata();
			tmp.key = StrTo_Int(strs[0]);
			// List columns use bracket syntax: '[0,1]' gives [0,1] and '[]' gives an empty list.
			// In vector3_value, '[{1,2,3}]' gives one Vector3, and a count of numbers not
			// divisible by three throws.
			tmp.value = StrTo_IntList(strs[1]);
			tmp.vector3_value = StrTo_PointList(strs[2]);
			tmp.valueString = StrTo_StrList(strs[3]);
			_AllProtoData.Add(tmp.key, tmp);
		}
	}
	
	/// <summary>
	/// Init calls this with fixed keys. A missing key logs 'Error Tab :defaultdata ==&gt; Error ID
	/// : n', and Init skips that setting.
	/// </summary>
	public Protodefaultdata get(int key)
	{
		if (_AllProtoData.ContainsKey(key))
		{
			return _AllProtoData[key];
		}
		Debug.LogError("Error Tab :"+ FileName.Replace('\\', '/').Replace(".txt", string.Empty).Substring(FileName.LastIndexOf('/')+1) + " ==> Error ID : " + key);
		return null;
	}

	public Dictionary<int, Protodefaultdata> get()
	{
		return _AllProtoData;
	}
}
