/*
 * Skin list subpanel with four category tabs. Each tab button sets the show type and calls
 * RefreshPanel, which lights only that tab's flag. RefreshPanel then rebuilds the list with
 * InitData when the type changed, or re-binds the existing containers with UpdateData when it did
 * not. InitData filters the category's skins through IsNeedShow, sorts them by sortid, reuses
 * pooled PiFuContainer objects and creates more on demand, then sizes the scroll content in rows
 * of four. SetEnable registers a red-dot notice on the fourth tab, and while enabled the panel
 * listens for skin deletion to refresh the matching container's flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class PiFuPanel : SubPanel
{
	/// <summary>
	/// Number of tabs. RefreshPanel reads m_listFlag[1..MaxShowType], so m_listFlag must hold
	/// MaxShowType + 1 entries.
	/// </summary>
	private const int MaxShowType = 4;

	/// <summary>
	/// Assigned in Awake; Instance() returns null until this panel has awoken.
	/// </summary>
	private static PiFuPanel m_instance = null;
    public static PiFuPanel Instance()
    {
        return m_instance;
    }

    private Transform m_tfContainerParent = null;
    private Transform m_tfNormalView = null;

    /// <summary>
    /// Container prefab loaded once in Awake and cloned by NewContainer.
    /// </summary>
    private Object m_objPifu = null;

    /// <summary>
    /// Pool of containers that only grows. InitData disables every entry, then re-enables as many
    /// as the current category needs.
    /// </summary>
    private List<PiFuContainer> m_listItem = new List<PiFuContainer>();
    private int m_nShowType = 1;
    /// <summary>
    /// Type last built by InitData; -1 never matches a tab, so it forces a full rebuild on the next
    /// RefreshPanel.
    /// </summary>
    private int m_nLastShowType = -1;

    /// <summary>
    /// Indexed by show type. Slot 0 holds null so that tab n's flag sits at index n.
    /// </summary>
    private List<Transform> m_listFlag = new List<Transform>();

	/// <summary>
	/// Handle returned by RegisterFocusNotice; 0 means no notice is registered.
	/// </summary>
	private uint m_uPifuID = 0u;
	private Button m_btnGuanJianCi = null;

	void Awake()
    {
        m_instance = this;
        m_tfNormalView = transform.FindChild("Scroll View");
        m_tfContainerParent = transform.FindChild("Scroll View/Viewport/Content");

        // Placeholder for index 0, so the four flags below land at indices 1 to 4.
        m_listFlag.Add(null);
        var btn1 = transform.FindChild("GuangHuan").GetComponent<Button>();
        btn1.onClick.AddListener(() =>
        {
            m_nShowType = 1;
            RefreshPanel();
        });

        var tfFlag1 = transform.FindChild("GuangHuan/Flag");
        m_listFlag.Add(tfFlag1);

        var btn2 = transform.FindChild("BaoZi").GetComponent<Button>();
        btn2.onClick.AddListener(() =>
        {
            m_nShowType = 2;
            RefreshPanel();
        });

        var tfFlag2 = transform.FindChild("BaoZi/Flag");
        m_listFlag.Add(tfFlag2);

        var btn3 = transform.FindChild("CanYing").GetComponent<Button>();
        btn3.onClick.AddListener(() =>
        {
            m_nShowType = 3;
            RefreshPanel();
        });

        var tfFlag3 = transform.FindChild("CanYing/Flag");
        m_listFlag.Add(tfFlag3);

        m_btnGuanJianCi = transform.FindChild("GuanJianCi").GetComponent<Button>();
        m_btnGuanJianCi.onClick.AddListener(() =>
        {
            m_nShowType = 4;
            RefreshPanel();
        });

        var tfFlag4 = transform.FindChild("GuanJianCi/Flag");
        m_listFlag.Add(tfFlag4);
 
		// The ShengYiPanel child is optional. When present, it gets its component at runtime and
		// starts hidden.
		var shengyiPanel = transform.FindChild("ShengYiPanel");
		if (shengyiPanel != null) {
			shengyiPanel.gameObject.AddComponent<ShengYiPanel>();
			shengyiPanel.gameObject.SetActive(false);
		}

		m_objPifu = Resources.Load("UI/PiFuContainer");
    }

	/// <summary>
	/// Matches on either the container's data id or its time-limit id, and refreshes only the first
	/// container that matches.
	/// </summary>
	void OnDelSkin(ushort uID) {
		foreach (var item in m_listItem) {
			if (item.GetDataID() == uID || item.GetTimerLimitID() == uID) {
				item.RefreshFlag();
				break;
			}
		}
	}

	//=============================================================================

	public override void SetEnable(bool bEnable)
	{
		// Any earlier notice is removed before registering, so at most one notice from this panel
		// stays registered. OnDisable also removes it and resets the handle.
		if (bEnable) {
			if (m_uPifuID != 0) {
				FocusMgr.Instance().RemoveFocusNotice(m_uPifuID);
			}
			m_uPifuID = FocusMgr.Instance().RegisterFocusNotice(m_btnGuanJianCi.transform.Find("FocusTag"), CheckExtendNotice, FocusType.eFocusType_RedDot);
		}

		// Clearing the last type makes RefreshPanel call InitData, so each SetEnable rebuilds the
		// list from current data, even when hiding.
		m_nLastShowType = -1;
		RefreshPanel();
		gameObject.SetActive(bEnable);
	}

	/// <summary>
	/// Red-dot condition: true when at least one type-1 item can be synthesised or evolved.
	/// </summary>
	private bool CheckExtendNotice()
	{
		var canSynIDList = ItemsMgr.Instance().GetCanSynthesisWithType(1);
		var canUpIDList = ItemsMgr.Instance().GetCanEvolutionWithType(1);
		if (canSynIDList.Count > 0)
			return true;
		if (canUpIDList.Count > 0)
			return true;
		return false;
	}

	/// <summary>
	/// Subscribes to skin deletion only while active; OnDisable unsubscribes, keeping the pairing
	/// balanced.
	/// </summary>
	void OnEnable() {
		AccountInfoMgr.Instance().m_eventDelSkin += OnDelSkin;
	}

	void OnDisable() {
		FocusMgr.Instance().RemoveFocusNotice(m_uPifuID);
		m_uPifuID = 0u;
		AccountInfoMgr.Instance().m_eventDelSkin -= OnDelSkin;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Clones the prefab under the scroll content and resets its scale to 1. Reparenting can
    /// otherwise leave an inherited scale.
    /// </summary>
    private PiFuContainer NewContainer()
    {
		GameObject item = GameObject.Instantiate(m_objPifu as GameObject);
        var Container = item.AddComponent<PiFuContainer>();
        Container.transform.SetParent(m_tfContainerParent);
        Container.transform.localScale = Vector3.one;

        return Container;
    }

    private void RefreshPanel()
    {
	    // Starts at 1 because slot 0 of m_listFlag is the null placeholder.
	    for (int i = 1; i <= MaxShowType; ++i)
	    {
		    if (m_listFlag[i] != null)
			    m_listFlag[i].gameObject.SetActive(m_nShowType == i);
	    }
        m_tfNormalView.gameObject.SetActive(true);
        // A tab change rebuilds and re-sorts the list. Clicking the current tab again only
        // re-binds each container's data in place.
        if (m_nShowType != m_nLastShowType)
            InitData();
        else
            UpdateData();
    }

	public override void RefreshUsedFlag()
	{
		int count = m_listItem.Count;
		for (int i = 0; i < count; i++)
		{
			m_listItem[i].RefreshFlag();
		}
	}


    /*! \brief 判断皮肤是否应该显示
     */
    private bool IsNeedShow(int id)
    {
        var date = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(id);
        // 去除限时皮肤
        if (date != null)
        {
            if (date.limit_time > 0)
            {
                return false;
            }
        }

        // 没有解锁
        if (!AccountInfoMgr.Instance().IsHasSkin(id))
        {
            if (MallMgr.Instance().IsHasSkin(id))
            {
                // 已经在商城里面
                int nMallID = MallMgr.Instance().GetMallIDWithItemID(id);
                // 如果是限时商品借口显示
                if (MallMgr.Instance().IsTimeLimitAndValued(nMallID))
                    return true;

                if (MallMgr.Instance().IsDiscountValued(nMallID))
                    return true;

				// 限量限购的到时间显示
				if (MallMgr.Instance().IsOutPrint(nMallID))
					return true;

                // 已经在商城里面，但是不知道什么现实
                if (date.limitsale != 0)
                {
                    return false;
                }

            }
            else if (date.limitsale != 0)
            {
                return false;
            }

			if (EvolutionMgr.Instance().IsEvolutionTarget(id))
			{
				return false;
			}

			// 用于升阶处理
			if (EvolutionMgr.Instance().Has(id))
			{
				if (EvolutionMgr.Instance().OwnerUpSkin(id))
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			
            return true;
        }

        return true;
    }

    /// <summary>
    /// Despite its name, this orders by sortid ascending. Null entries sort after all non-null
    /// ones, and two nulls compare equal.
    /// </summary>
    public static int CompareByID(Protoskin ps1, Protoskin ps2)
    {
        if (ps1 == null)
        {
            if (ps2 == null)
                return 0;
            return 1;
        }

        if (ps2 == null)
        {
            return -1;
        }

        int rr = ps1.sortid.CompareTo(ps2.sortid);
        return rr;
    }

    private void InitData()
    {
        // Recorded before the null check, so a category with no table still counts as built and
        // will not be retried until the type changes.
        m_nLastShowType = m_nShowType;

        var dt = Singleton<ProtoManager>.instance.GetTypedSkin(m_nShowType);
        if (dt == null) return;

        int listIndex = 0;

        // Pool size captured before any growth. Indices at or past it need a new container;
        // indices below reuse one.
        int itemCount = m_listItem.Count;
        for (int i = 0; i < itemCount; i++)
        {
            m_listItem[i].SetEnable(false);
        }

        List<Protoskin> ss = new List<Protoskin>();
        foreach (var item in dt)
        {
            if (!IsNeedShow(item.Value.id))
                continue;

            ss.Add(item.Value);
        }
        ss.Sort(CompareByID);


        for (int i = 0; i < ss.Count; i++)
        {
            // 道具index大于container数量创建新的道具container

            if (listIndex >= itemCount)
            {
                PiFuContainer Container = NewContainer();
                Container.SetEnable(true);
                Container.SetData(ss[i]);
                // Only new containers get a position. Reused ones keep the slot they were given
                // when created at this same index.
                Container.SetIndexPos(listIndex);

                m_listItem.Add(Container);
            }
            else
            {
                PiFuContainer Container = m_listItem[listIndex];
                Container.SetEnable(true);
                Container.SetData(ss[i]);
            }

            ++listIndex;
        }

        // 调整content高度
        RectTransform rt = m_tfContainerParent.transform.GetComponent<RectTransform>();
        var size = rt.sizeDelta;
        //                 少行数 + 上/下 总行数   * 单元格大小
        size.y = (listIndex / 4 + ((listIndex % 4 == 0) ? 0 : 1)) * 530;
        rt.sizeDelta = size;
        // Scrolls the content back to the top after each rebuild.
        m_tfContainerParent.localPosition = Vector3.zero;
    }

    private void UpdateData()
    {
        // Re-binds every pooled container from the full skin table without re-filtering or
        // re-sorting. Containers whose data id is 0 are skipped.
        var dt = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get();
        var count = m_listItem.Count;
        for (int i = 0; i < count; ++i)
        {
            int key = m_listItem[i].GetDataID();
            if (key == 0)
            {
                continue;
            }

            if (!IsNeedShow(key))
            {
                // A hidden skin that has an upgraded level is rebound to that higher skin.
                // Otherwise it is rebound to its own entry.
                var hightID = EvolutionMgr.Instance().GetSkinUpLevelID(key);
                if (hightID != 0) {
                    //可能同时有多个底阶图标，拥有者应该转移至高阶。
                    m_listItem[i].SetData(dt[hightID]);
                } else {
					m_listItem[i].SetData(dt[key]);
				}
				continue;  //Toggle的状态要改变
            }

			m_listItem[i].SetData(dt[key]);
        }
    }

}
