/*
 * Holds one lazily built manager per data table, plus the switches Init fills. Each property
 * checks its backing field and, when it is null, constructs the manager, whose constructor reads
 * the whole table file. Later reads return the same instance until reset sets the field back to
 * null. The public bools and SpecialCost hold whatever Init last copied from the defaultdata table
 * and keep their defaults until then.
 */
using UnityEngine;

public partial class ProtoManager {
	/// <summary>
	/// Backing field for the property below. Null means the table is not loaded yet, either before
	/// the first access or after reset.
	/// </summary>
	PrototestMgr _PrototestMgrTable;
	/// <summary>
	/// The first read pays the cost of parsing the file. If the constructor throws, the exception
	/// leaves this getter and the field stays null, so the next read tries to load again.
	/// </summary>
	public PrototestMgr PrototestMgrTable{
		get{
			if(_PrototestMgrTable == null)
			{
				_PrototestMgrTable = new PrototestMgr();
			}
			return _PrototestMgrTable;
		}
	}

	/// <summary>
	/// GetTypedSkin reads through this property, so filtering skins loads this table first.
	/// </summary>
	ProtoskinMgr _ProtoskinMgrTable;
	public ProtoskinMgr ProtoskinMgrTable{
		get{
			if(_ProtoskinMgrTable == null)
			{
				_ProtoskinMgrTable = new ProtoskinMgr();
			}
			return _ProtoskinMgrTable;
		}
	}

	ProtoskillMgr m_ptSkillMgr;
	public ProtoskillMgr ProtoSkillMgrTable{
		get{
			if(m_ptSkillMgr == null)
			{
				m_ptSkillMgr = new ProtoskillMgr();
			}
			return m_ptSkillMgr;
		}
	}

	ProtoclothesMgr m_ptClothesMgr;
	public ProtoclothesMgr ProtoClothesMrgTable{
		get{
			if(m_ptClothesMgr == null)
			{
				m_ptClothesMgr = new ProtoclothesMgr();
			}
			return m_ptClothesMgr;
		}
	}

	ProtoeffectMgr m_ptEffectMgr;
	public ProtoeffectMgr ProtoEffectMgrTable{
		get{
			if(m_ptEffectMgr == null)
			{
				m_ptEffectMgr = new ProtoeffectMgr();
			}
			return m_ptEffectMgr;
		}
	}

	ProtonoticeMgr m_ptNoticeMgr;
	public ProtonoticeMgr ProtoNoticeTable{
		get{
			if(m_ptNoticeMgr == null)
			{
				m_ptNoticeMgr = new ProtonoticeMgr();
			}
			return m_ptNoticeMgr;
		}
	}
	
	ProtoitemMgr m_ptItemMgr;
	public ProtoitemMgr ProtoItemTable{
		get{
			if(m_ptItemMgr == null)
			{
				m_ptItemMgr = new ProtoitemMgr();
			}
			return m_ptItemMgr;
		}
	}

	Prototeam_factionMgr m_ptfactionMgr;
	public Prototeam_factionMgr ProtoFactionTable{
		get{
			if(m_ptfactionMgr == null)
			{
				m_ptfactionMgr = new Prototeam_factionMgr();
			}
			return m_ptfactionMgr;
		}
	}

	ProtoevolutionMgr m_ptEvolutionMgr;
	public ProtoevolutionMgr ProtoEvolutionTable{
		get{
			if(m_ptEvolutionMgr == null)
			{
				m_ptEvolutionMgr = new ProtoevolutionMgr();
			}
			return m_ptEvolutionMgr;
		}
	}

	ProtoclienteffectMgr m_ptClientEffectMgr;
	public ProtoclienteffectMgr ProtoClientEffectTable{
		get{
			if(m_ptClientEffectMgr == null)
			{
				m_ptClientEffectMgr = new ProtoclienteffectMgr();
			}
			return m_ptClientEffectMgr;
		}
	}
	
	ProtosynthesisMgr m_ptSynthesisMgr;
	public ProtosynthesisMgr ProtoSynthesisTable{
		get{
			if(m_ptSynthesisMgr == null)
			{
				m_ptSynthesisMgr = new ProtosynthesisMgr();
			}
			return m_ptSynthesisMgr;
		}
	}

	ProtoheadiconMgr m_ptHeadIconMgr;
	public ProtoheadiconMgr ProtoHeadIconTable{
		get{
			if(m_ptHeadIconMgr == null)
			{
				m_ptHeadIconMgr = new ProtoheadiconMgr();
			}
			return m_ptHeadIconMgr;
		}
	}
	
	ProtoaudioMgr m_ptAudioMgr;
	public ProtoaudioMgr ProtoAudioTable{
		get{
			if(m_ptAudioMgr == null)
			{
				m_ptAudioMgr = new ProtoaudioMgr();
			}
			return m_ptAudioMgr;
		}
	}
	
	Protorole_levelMgr m_ptRoleLevelMgr;
	public Protorole_levelMgr ProtoRolelevelTable{
		get{
			if(m_ptRoleLevelMgr == null)
			{
				m_ptRoleLevelMgr = new Protorole_levelMgr();
			}
			return m_ptRoleLevelMgr;
		}
	}

	ProtogradeMgr m_ptGradeMgr;
	/// <summary>
	/// GetMaxGrade scans the dictionary this manager returns.
	/// </summary>
	public ProtogradeMgr ProtoGradeTable{
		get{
			if(m_ptGradeMgr == null)
			{
				m_ptGradeMgr = new ProtogradeMgr();
			}
			return m_ptGradeMgr;
		}
	}
	
	ProtochargeMgr m_ptChargeMgr;
	public ProtochargeMgr ProtoChargeTable{
		get{
			if(m_ptChargeMgr == null)
			{
				m_ptChargeMgr = new ProtochargeMgr();
			}			
			return m_ptChargeMgr;
		}
	}
	
	/// <summary>
	/// Init assigns this same field directly instead of going through the property, so either path
	/// leaves one shared instance.
	/// </summary>
	ProtodefaultdataMgr m_ptDefaultMgr;
	public ProtodefaultdataMgr ProtoDefaultTable{
		get{
			if(m_ptDefaultMgr == null)
			{
				m_ptDefaultMgr = new ProtodefaultdataMgr();
			}
			return m_ptDefaultMgr;
		}
	}
	/// <summary>
	/// Init sets these flags, in declaration order, from defaultdata rows 12, 13, 14, 20, 26, 22
	/// and 23. A flag is true only when the last int in its row is 1.
	/// </summary>
	public bool ExchangeEnable;
	public bool HonorEnale;
	public bool OtherLogin;
	public bool FireHall;
    public bool CharmActivty;
    public bool InviteSharePanel;
    public bool GroupWar;
    public float HideDefaultWeightAttennuation;
    /// <summary>
    /// Third value of defaultdata row 18 when that row has exactly three ints. Otherwise it keeps
    /// its previous value, which is 0 at start.
    /// </summary>
    public int SpecialCost;

	/// <summary>
	/// The field and property names differ here; reset clears this table by the field name
	/// m_ptNameMgr.
	/// </summary>
	Protothird_nameMgr m_ptNameMgr;
	public Protothird_nameMgr ProtoThirdNameTable {
		get {
			if(m_ptNameMgr == null){
				m_ptNameMgr = new Protothird_nameMgr();
			}

			return m_ptNameMgr;
		}
	}

	Protosecond_nameMgr m_ptSecondNameMgr;
	public Protosecond_nameMgr ProtoSecondNameTable {
		get {
			if(m_ptSecondNameMgr == null){
				m_ptSecondNameMgr = new Protosecond_nameMgr();
			}
			
			return m_ptSecondNameMgr;
		}
	}

	ProtoboxMgr m_ptBoxMgr;
	public ProtoboxMgr ProtoBoxMgr{
		get{
			if(m_ptBoxMgr == null)
			{
				m_ptBoxMgr = new ProtoboxMgr();
			}
			return m_ptBoxMgr;
		}
	}


	/// <summary>
	/// Box rules are keyed by their type column, not by an id, so lookups here take a box type.
	/// </summary>
	ProtoboxruleMgr m_ptBoxRuleMgr;
	public ProtoboxruleMgr ProtoBoxRuleTable{
		get{
			if(m_ptBoxRuleMgr == null)
			{
				m_ptBoxRuleMgr = new ProtoboxruleMgr();
			}
			return m_ptBoxRuleMgr;
		}
	}


	ProtobulletinMgr m_ptBulletinMgr;
	public ProtobulletinMgr ProtoBulletinTable{
		get{
			if(m_ptBulletinMgr == null)
			{
				m_ptBulletinMgr = new ProtobulletinMgr();
			}
			return m_ptBulletinMgr;
		}
	}

	ProtoguideMgr m_ptGuideMgr;
	public ProtoguideMgr ProtoGuideTabe{
		get{
			if(m_ptGuideMgr == null)
			{
				m_ptGuideMgr = new ProtoguideMgr();
			}
			return m_ptGuideMgr;
		}
	}

	ProtomaskingwordMgr m_ptMaskWordMgr;
	public ProtomaskingwordMgr ProtoMaskwordTable{
		get{
			if(m_ptMaskWordMgr == null)
			{
				m_ptMaskWordMgr = new ProtomaskingwordMgr();
			}
			return m_ptMaskWordMgr;
		}
	}
	
	PrototipsMgr m_ptTipsMgr;
	public PrototipsMgr ProtoTipsTable{
		get{
			if(m_ptTipsMgr == null)
			{
				m_ptTipsMgr = new PrototipsMgr();
			}
			return m_ptTipsMgr;
		}
	}
	/// <summary>
	/// This table is cached separately from the FireHall flag, which Init reads from defaultdata
	/// rather than from this table.
	/// </summary>
	ProtofirehallMgr m_ptFireHallMgr;
	public ProtofirehallMgr ProtoFireHallTable{
		get{
			if(m_ptFireHallMgr == null){
				m_ptFireHallMgr = new ProtofirehallMgr();
			}
			return m_ptFireHallMgr;
		}
    }

	ProtomoneywarMgr m_ptmonrywarMgr;
	public ProtomoneywarMgr ProtoMoneyWarTable {
		get {
			if (m_ptmonrywarMgr == null) {
				m_ptmonrywarMgr = new ProtomoneywarMgr ();
			}
			return m_ptmonrywarMgr;
		}
    }

	ProtogiftMgr m_ptgiftMgr;
	public ProtogiftMgr ProtoGiftMgr {
		get {
			if(m_ptgiftMgr == null){
				m_ptgiftMgr = new ProtogiftMgr();
			}
			return m_ptgiftMgr;
		}
	}

	/// <summary>
	/// This manager and the next one are two separate tables, each cached and cleared on its own.
	/// </summary>
	ProtohbexchangeMgr m_pthbexMgr;
	public ProtohbexchangeMgr ProtoHbExchangeTable{
		get{
			if(m_pthbexMgr == null){
				m_pthbexMgr = new ProtohbexchangeMgr();
			}
			return m_pthbexMgr;
		}
	}

	Protohbexchange_dataMgr m_pthbDataMgr;
	public Protohbexchange_dataMgr ProtoHbDataTable{
		get{
			if(m_pthbDataMgr == null){
				m_pthbDataMgr = new Protohbexchange_dataMgr();
			}
			return m_pthbDataMgr;
		}
	}
}
