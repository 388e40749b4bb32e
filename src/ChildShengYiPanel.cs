/*
 * Shows one clothes entry from the clothes table as a single-instance panel. It puts a 3D preview
 * model under a raw image and shows the entry's skill, name, level and three material slots.
 * SetData stores the entry and calls RefreshData, which picks a mode. Unowned entries get the
 * synthesis view. Owned entries with evolution data get the evolution view. Other owned entries
 * get the max view. The buttons send use, unuse, evolution and synthesis requests through
 * ServerMsgMgr, and every handler reads m_data, so SetData must run before any press. While shown,
 * the panel listens for new clothes, plays an effect, then redraws and may step to the next
 * evolution stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

/** 				偶像换装界面													*/
public class ChildShengYiPanel : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so Instance() returns null until the panel object has woken.
	/// </summary>
	private static ChildShengYiPanel 	m_instance;

	private Transform m_rawImg  = null;

	/// <summary>
	/// Root of the instantiated preview model; OnLoad records it and RefreshData destroys it before
	/// loading the next one.
	/// </summary>
	private Transform	 	m_tfCamreChild;
	private Text 			m_textName;
	private Text 			m_textLevel;
	private Protoclothes 	m_data = null;

	/// <summary>
	/// Parallel lists filled in Awake, so index i in each list refers to the same material slot,
	/// child "Item"+(i+1).
	/// </summary>
	private List<Image> 	m_listItemIcon = new List<Image>();
	private List<Text> 		m_listItemName = new List<Text>();
	private List<Text> 		m_listItemProgress = new List<Text>();
	private List<Image> 	m_listItemDefault = new List<Image>();

	private Button 			m_btnSyn = null;
	private Button 			m_btnUp = null;
	private Button 			m_btnUse = null;
	private Button 			m_btnUnuse = null;

	private Image 			m_imgSkill = null;
	private Text 			m_textSkillName = null;
	private Text 			m_textSkillInfo = null;

	/// <summary>
	/// True while the effect started by OnAddClothes plays; the four button handlers return early
	/// while it is set, and SetEnable clears it.
	/// </summary>
	private bool 			m_bIsBusy = false;

	public static ChildShengYiPanel Instance()
    {
		return m_instance;
	}

    void Awake(){
		m_instance = this;

		m_rawImg = transform.FindChild("RawImagebg/Image/RawImage");

		Button btnPreView = (Button)transform.Find("RawImagebg/Image").gameObject.GetComponent<Button>();
		btnPreView.onClick.AddListener(delegate() {
			RefreshPreView();
		});

		Button btnPreView2 = (Button)transform.FindChild("yanjing").GetComponent<Button>();
		btnPreView2.onClick.AddListener(delegate() {
			RefreshPreView();
		});

		Button btnClose = (Button)transform.FindChild("ButtonClose").GetComponent<Button>();
		btnClose.onClick.AddListener(delegate() {
			SetEnable(false);
		});

		m_imgSkill = (Image)transform.FindChild("Icon").GetComponent<Image>();
		m_textSkillInfo = (Text)transform.FindChild("Info").GetComponent<Text>();
		m_textSkillName = (Text)transform.FindChild("SkillName").GetComponent<Text>();
		m_textName = (Text)transform.FindChild("Name").GetComponent<Text>();
		m_textLevel = (Text)transform.FindChild("Level").GetComponent<Text>();

		m_btnUse = (Button)transform.FindChild("ButtonUse").GetComponent<Button>();
		m_btnUse.onClick.AddListener(OnUse);

		m_btnUnuse = (Button)transform.FindChild("ButtonUnUse").GetComponent<Button>();
		m_btnUnuse.onClick.AddListener(UnUse);

		m_btnUp = (Button)transform.FindChild("ButtonEvolution").GetComponent<Button>();
		m_btnUp.onClick.AddListener(EvolutionSkin);

		m_btnSyn = (Button)transform.FindChild("ButtonSynthesis").GetComponent<Button>();
		m_btnSyn.onClick.AddListener(SynthesisSkin);

		for(int i=1; i<=3; ++i)
		{
			Image icon = (Image)transform.FindChild("Item"+i+"/Icon").GetComponent<Image>();
			Text name = (Text)transform.FindChild("Item"+i+"/Name").GetComponent<Text>();
			Text progress = (Text)transform.FindChild("Item"+i+"/Progress").GetComponent<Text>();
			Image def = (Image)transform.FindChild("Item"+i+"/Default").GetComponent<Image>();
			m_listItemIcon.Add(icon);
			m_listItemName.Add(name);
			m_listItemProgress.Add(progress);
			m_listItemDefault.Add(def);
		}
	}

	void Start () {
		GameDefine.UIScreenReset(this.transform);
	}

	void OnUse()
	{
		if(m_bIsBusy) return;
		// Equipping needs ownership; otherwise notice 4001 is shown and the panel stays open.
		if(!AccountInfoMgr.Instance().HasClothes((ushort)m_data.id))
		{
			NoticeMgr.Instance().Notice(4001);
			return;
		}
		ServerMsgMgr.Instance().UseClothes((ushort)m_data.id, true);
		SetEnable(false);
	}

	void UnUse()
	{
		if(m_bIsBusy) return;
		ServerMsgMgr.Instance().UseClothes((ushort)m_data.id, false);
		SetEnable(false);
	}

	void EvolutionSkin()
	{
		if(m_bIsBusy) return;
		// At max level only notice 7001 is shown and nothing is sent.
		if(EvolutionMgr.Instance().IsLevelMax(m_data.id))
		{
			NoticeMgr.Instance().Notice(7001);
			return;
		}
		// The panel stays open; the result arrives through the add-clothes event handled by
		// OnAddClothes.
		ServerMsgMgr.Instance().Evolution(m_data.id);
	}

	void SynthesisSkin()
	{
		if(m_bIsBusy) return;
		ServerMsgMgr.Instance().Synthesis(m_data.id);
	}

	public void SetEnable(bool bEnable)
	{
		// Cleared on both open and close, so a panel hidden while the effect was playing reopens
		// with its buttons working.
		m_bIsBusy = false;
		this.gameObject.SetActive(bEnable);
		if(bEnable)
		{
			// Each call with true adds one handler and each call with false removes one, so the
			// handler stays single only when opens and closes alternate.
			AccountInfoMgr.Instance().m_eventAddClothes += OnAddClothes;
		}
		else
		{
			AccountInfoMgr.Instance().m_eventAddClothes -= OnAddClothes;
		}
	}

	public void SetData(Protoclothes ptData)
	{
		m_data = ptData;
		RefreshData();
	}

	void OnAddClothes(ushort uID)
	{
		if(m_data == null) return;
		// Locks the buttons until the effect's completion callback clears the flag.
		m_bIsBusy = true;
		UIEffectMgr.Instance().AddEffect(3010, transform, Vector3.one, new Vector3(0,0,-150), delegate() {
			m_bIsBusy = false;
			// Receiving the shown entry itself, for example after synthesis, redraws the same
			// data, which now takes the owned path in RefreshData.
			if(m_data.id == (int)uID)
			{
				RefreshData();
			}
			// Receiving the next stage replaces the shown entry: showing id A whose next id is B,
			// receiving B switches the panel to B's table entry.
			if(EvolutionMgr.Instance().Has(m_data.id) && EvolutionMgr.Instance().GetNextID(m_data.id) == (int)uID)
			{
				Protoclothes nextData = Singleton<ProtoManager>.instance.ProtoClothesMrgTable.get((Int16)uID);
				m_data = nextData;
				RefreshData();
			}
		});
	}

	void ClearChildData()
	{
		// Walks from the last child down to index 0, destroying every object under the preview
		// image.
		for(int i = m_rawImg.transform.childCount; i > 0; --i)
			Destroy(m_rawImg.transform.GetChild(i - 1).gameObject);
	}

	void RefreshData()
	{
		if(m_tfCamreChild != null)
		{
			// The old model is removed first, because the load below is asynchronous and OnLoad
			// only records the new one when it arrives.
			Destroy(m_tfCamreChild.gameObject);
			m_tfCamreChild = null;
		}
		ClearChildData();
		ResLoadMgr.Instance().LoadRes(m_data.prefab, BundleResType.BundleResType_Prefab, OnLoad);

		Protoskill skillData = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get(m_data.skillid);
		if(skillData != null)
		{
			m_textSkillName.text = skillData.name;
			// Table text stores line breaks as a backslash followed by n; these become real
			// newlines.
			m_textSkillInfo.text = skillData.info.Replace("\\n", "\n");
			if(skillData.icon == string.Empty || skillData.icon == string.Empty)
			{}
			else
			{
				ResLoadMgr.Instance().LoadRes(skillData.icon, BundleResType.BundleResType_Icon, delegate(BundleRes br) {
					Texture2D tex = br.m_resObj as Texture2D;
					if(tex == null) return;
					m_imgSkill.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),new Vector2(0.5f,0.5f));
				});
			}
		}
		m_textName.text = m_data.name;
		m_textLevel.text = m_data.level.ToString();

		// Mode choice: not owned leads to synthesis; owned with evolution data leads to evolution;
		// owned without it leads to max.
		if(AccountInfoMgr.Instance().HasClothes((ushort)m_data.id))
		{
			if(EvolutionMgr.Instance().Has(m_data.id))
			{
				RefreshEvolution();
			}
			else
			{// max
				RefreshMax();
			}
		}
		else
		{
			RefreshSynthesis();
		}
	}

	void RefreshMax()
	{
		if(AccountInfoMgr.Instance().GetUsedClothID() == (ushort)m_data.id)
		{
			m_btnUnuse.gameObject.SetActive(true);
			m_btnUse.gameObject.SetActive(false);
		}
		else
		{
			m_btnUnuse.gameObject.SetActive(false);
			m_btnUse.gameObject.SetActive(true);
		}
		m_btnSyn.gameObject.SetActive(false);
		m_btnUp.gameObject.SetActive(false);
		for(int i = 0; i < 3; ++i)
		{
			// Id 0 puts every slot into its placeholder state.
			RefreshItem(0, 0, 0, i);
		}
	}

	void RefreshEvolution()
	{
		m_btnSyn.gameObject.SetActive(false);
		m_btnUp.gameObject.SetActive(true);
		if(m_data.id == AccountInfoMgr.Instance().GetUsedClothID())
		{
			m_btnUnuse.gameObject.SetActive(true);
			m_btnUse.gameObject.SetActive(false);
		}
		else
		{
			m_btnUnuse.gameObject.SetActive(false);
			m_btnUse.gameObject.SetActive(true);
		}
		Protoevolution protoEvolutionInfo = EvolutionMgr.Instance().GetEvolutionInfo(m_data.id);
		if(protoEvolutionInfo != null)
		{
			// A target id of -1 falls through to the max view, which then sets the buttons again
			// and hides Evolution.
			if(protoEvolutionInfo.tid == -1)
			{
				RefreshMax();
				return;
			}
			// Exactly three needed ids are required, one per slot; otherwise an error is logged
			// and the slots keep their old contents.
			if(protoEvolutionInfo.needsid.Count != 3)
			{
				Debugger.LogError("Make table error with id is "+m_data.id+" in evolution");
				return;
			}
			for(int i = 0; i < 3; ++i)
			{
				// Each slot shows owned over needed, for example 2 owned of 5 needed gives "2/5".
				RefreshItem(protoEvolutionInfo.needsid[i], ItemsMgr.Instance().GetItemCount(protoEvolutionInfo.needsid[i]), protoEvolutionInfo.needsnum[i], i);
			}
		}
	}

	void RefreshSynthesis()
	{
		// Only Synthesis is offered for an entry the player does not own.
		m_btnSyn.gameObject.SetActive(true);
		m_btnUp.gameObject.SetActive(false);
		m_btnUse.gameObject.SetActive(false);
		m_btnUnuse.gameObject.SetActive(false);
		Protosynthesis protoSynthesisInfo = SynthesisMgr.Instance().GetSynthesisInfo(m_data.id);
		if(protoSynthesisInfo != null)
		{
			if(protoSynthesisInfo.needsid.Count != 3)
			{
				Debugger.LogError("Make table error with id is "+m_data.id+" in synthesis");
				return;
			}
			for(int i = 0; i < 3; ++i)
			{
				RefreshItem(protoSynthesisInfo.needsid[i], ItemsMgr.Instance().GetItemCount(protoSynthesisInfo.needsid[i]), protoSynthesisInfo.needsnum[i], i);
			}
		}
	}

	void RefreshPreView()
	{
		// The preview opens only for entries with evolution data and shows that entry's levels.
		Protoevolution protoEvolutionInfo = EvolutionMgr.Instance().GetEvolutionInfo(m_data.id);
		if(protoEvolutionInfo != null)
		{
			VestmentShowPanel.Instance().SetVestmentShow(protoEvolutionInfo.levels);
			VestmentShowPanel.Instance().SetEnable(true);
		}
	}

	void OnLoad(BundleRes br)
	{
		// A failed load leaves no model, and m_tfCamreChild stays null.
		if(br.m_resObj == null)
			return;

		GameObject game_obj = GameObject.Instantiate(br.m_resObj as GameObject);
		game_obj.transform.SetParent(m_rawImg);
		game_obj.transform.localScale = GameDefine.SCALE_PROJECTION_SHENGYI;
		game_obj.transform.localPosition = Vector3.zero;

		GameDefine.SetObjsLayer(game_obj, GameDefine.OVERSHADOWS);

		UIDepth uiDepth = game_obj.AddComponent<UIDepth>();
	    uiDepth.isUI = false;
		// Draws one order above the panel's own UIDepth, which the panel root must have.
		uiDepth.order = this.transform.GetComponent<UIDepth>().order + 1;
		
		// record
		m_tfCamreChild = game_obj.transform;
	}

	void RefreshItem(int nID, int nHas, int nNeed, int nIndex)
	{
		// Only slots 0 to 2 exist.
		if(nIndex < 0 || nIndex >= 3) return;
		// Id 0 shows a fixed placeholder name with no progress, and swaps the icon for the default
		// image.
		if(nID == 0)
		{
			m_listItemName[nIndex].text = "敬请期待";
			m_listItemProgress[nIndex].text = string.Empty;
			m_listItemIcon[nIndex].gameObject.SetActive(false);
			m_listItemDefault[nIndex].gameObject.SetActive(true);
		}
		else
		{
			Protoitem protoItemInfo = ItemsMgr.Instance().GetItemData(nID);
			if(protoItemInfo != null)
			{
				m_listItemName[nIndex].text = protoItemInfo.name;
				m_listItemProgress[nIndex].text = string.Format("{0:d}/{1:d}",nHas,nNeed);
				// nIndex is a parameter, so each load callback keeps its own slot index even when
				// several loads finish out of order.
				ResLoadMgr.Instance().LoadRes(protoItemInfo.icon, BundleResType.BundleResType_Icon, delegate(BundleRes br) {
					// The default image is swapped for the icon even when the loaded object is not
					// a texture.
					m_listItemDefault[nIndex].gameObject.SetActive(false);
					m_listItemIcon[nIndex].gameObject.SetActive(true);
					Texture2D tex = br.m_resObj as Texture2D;
					if(tex == null) return;
					m_listItemIcon[nIndex].sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),new Vector2(0.5f,0.5f));
				});
			}
		}
	}
}
