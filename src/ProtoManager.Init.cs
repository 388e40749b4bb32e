/*
 * Reads start-up settings from the defaultdata table and answers two queries over other tables.
 * Awake assigns this object to _instance. Init copies values from fixed defaultdata rows into
 * HttpAuthKey and the flags declared in ProtoManager.cs. reset drops the cached table managers, so
 * the next property access rereads their files.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class ProtoManager : Singleton<ProtoManager>
{
	/// <summary>
	/// Set by Init to the last string in defaultdata row 6.
	/// </summary>
	public string HttpAuthKey = string.Empty;


	void Awake()
	{
		_instance = this;
		Inialize();
	}

	// Use this for initialization
	void Start () 
	{
	}

	void Inialize()
	{
	}

	public void Init()
	{
		if(m_ptDefaultMgr == null)
		{
			m_ptDefaultMgr = new ProtodefaultdataMgr();
		}
		// For a missing row, get logs an error and returns null. The null check then skips it, and
		// the field keeps its previous value.
		Protodefaultdata defaultdata = m_ptDefaultMgr.get(6);
		if(defaultdata != null)
		{
			// Each pass overwrites the result, so the last entry wins. Every flag loop below
			// follows the same rule: [0,1] sets true, [1,0] sets false, and an empty list changes
			// nothing.
			foreach(string key in defaultdata.valueString)
			{
				HttpAuthKey = key;
			}
		}

		Protodefaultdata defaultexchangedata = m_ptDefaultMgr.get (12);
		if (defaultexchangedata != null) {
			foreach(int key in defaultexchangedata.value)
			{
				ExchangeEnable = (key == 1)?true:false;
			}
		}

		Protodefaultdata honordata = m_ptDefaultMgr.get (13);
		if (honordata != null) {
			foreach(int key in honordata.value)
			{
				HonorEnale = (key == 1)?true:false;
			}
		}

		Protodefaultdata defaultotherlogin = m_ptDefaultMgr.get (14);
		if (defaultotherlogin != null) {
			foreach(int key in defaultotherlogin.value)
			{
				OtherLogin = (key == 1)?true:false;
			}
		}


		Protodefaultdata defaultspecial = m_ptDefaultMgr.get (18);
		if(defaultspecial != null){
			// Only a row with exactly three ints is used, and only its third: [4,7,9] gives
			// SpecialCost 9. Any other length leaves SpecialCost unchanged.
			if(defaultspecial.value.Count == 3){
				SpecialCost = defaultspecial.value[2];
			}
		}

		Protodefaultdata firehalldata = m_ptDefaultMgr.get (20);
		if (firehalldata != null) {
			foreach(int key in firehalldata.value)
			{
				FireHall = (key == 1)?true:false;
			}
		}
        Protodefaultdata dataInviteShare = m_ptDefaultMgr.get(22);
        if (dataInviteShare != null)
        {
            foreach (int key in dataInviteShare.value)
            {
                InviteSharePanel = (key == 1) ? true : false;
            }
        }
        
        Protodefaultdata dataGroupWar = m_ptDefaultMgr.get(23);
        if (dataGroupWar != null)
        {
            foreach (int key in dataGroupWar.value)
            {
                GroupWar = (key == 1) ? true : false;
            }
        }
		Protodefaultdata data = m_ptDefaultMgr.get (26);
		if(data != null){
			foreach(int key in data.value)
			{
				CharmActivty = (key == 1)?true:false;
			}
		}
	}
	// Update is called once per frame
	void Update () {
	}

	public void reset()
	{
		// reset does not touch HttpAuthKey or the flags; Init has to run again to reread them.
		m_ptBulletinMgr = null;
		m_ptBoxRuleMgr = null;
		m_ptBoxMgr = null;
		m_ptSecondNameMgr = null;
		m_ptNameMgr = null;
		m_ptDefaultMgr = null;
		m_ptChargeMgr = null;
		m_ptGradeMgr = null;
		m_ptRoleLevelMgr = null;
		m_ptAudioMgr = null;
		m_ptHeadIconMgr = null;
		m_ptSynthesisMgr = null;
		m_ptClientEffectMgr = null;
		m_ptEvolutionMgr = null;
		m_ptfactionMgr = null;
		m_ptItemMgr = null;
		m_ptNoticeMgr = null;
		m_ptEffectMgr = null;
		m_ptClothesMgr = null;
		m_ptSkillMgr = null;
		m_ptGuideMgr = null;
		m_ptTipsMgr = null;
		m_ptFireHallMgr = null;
		m_pthbexMgr = null;
		m_pthbDataMgr = null;
		m_ptMaskWordMgr = null;
		m_ptmonrywarMgr = null;
		m_ptgiftMgr = null;
		_ProtoskinMgrTable = null;
		_PrototestMgrTable = null;
	}

	public Dictionary<int, Protoskin> GetTypedSkin( int nType )
	{
		// Reading the property loads the skin table on first use. A fresh dictionary is returned,
		// empty when no skin matches, so callers can change it without altering the cache.
		Dictionary<int, Protoskin> allSkins = ProtoskinMgrTable.get();
		Dictionary<int, Protoskin> typedSkins = new Dictionary<int, Protoskin>();
		foreach(KeyValuePair<int, Protoskin> pSkin in allSkins )
		{
			if(pSkin.Value.type == nType )
			{
				typedSkins.Add(pSkin.Key, pSkin.Value);
			}
		}
		return typedSkins;
	}

	public short GetMaxGrade()
	{
		// Starting from 0 means an empty table, or one with only negative keys, yields 0. Keys
		// {1,5,3} yield 5.
		short nMaxGrade = 0;
		Dictionary<short, Protograde> grades = ProtoGradeTable.get ();
		foreach(KeyValuePair<short, Protograde> pGrade in grades )
		{
			if(pGrade.Key > nMaxGrade )
			{
				nMaxGrade = pGrade.Key;
			}
		}
		return nMaxGrade;
	}

}
