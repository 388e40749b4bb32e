/*
 * Shows one player's game information in three tabs, each in its own scroll view: a totals block,
 * a list of play logs and a grid of Horno entries. Awake wires each tab toggle so that turning it
 * on stores its number in the shared m_nIndex and calls Refresh. Refresh forces the toggles to
 * match that index, and RefreshSub then shows the matching scroll view, destroys the items built
 * before, and rebuilds the selected tab from RankPersonInfoMgr data. The totals block is built
 * once and reused; log and Horno items are rebuilt from prefabs loaded in Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


//个人游戏信息
public class RankGameInfoPanel : MonoBehaviour
{
    //页签类型(0:游戏场次统计,1:对战记录,2:战绩)
    const int PAGENUM = 3;

    /// <summary>
    /// Set in Awake; Instance() returns null until this panel's Awake has run.
    /// </summary>
    static RankGameInfoPanel m_instance;

    /// <summary>
    /// All four lists are indexed by tab number 0 to 2 and are filled in that order in Awake.
    /// </summary>
    List<Transform> m_listScroeView = new List<Transform>();
    List<Transform> m_listParent = new List<Transform>();
    List<Transform> m_listNoneFlag = new List<Transform>();
    List<Toggle> m_listTog  =new List<Toggle>();

    /// <summary>
    /// Items created for tabs 2 and 1; RefreshSub destroys and clears both lists before every
    /// rebuild.
    /// </summary>
    List<HornoContainer> m_listHorno = new List<HornoContainer>();
    List<LogContainer> m_listLog = new List<LogContainer>();
     

    /// <summary>
    /// Selected tab, 0 to 2; Refresh moves it back to 0 if it is 2 while the third tab is hidden.
    /// </summary>
    int m_nIndex = 0;

    /// <summary>
    /// Prefabs loaded once in Awake; if a load fails, the New…Con helpers return null and no items
    /// are added for that tab.
    /// </summary>
    UnityEngine.Object m_objLog;
    UnityEngine.Object m_objHorno;

    GameTotalContainer m_containerGameTotal;

    public static RankGameInfoPanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;
        // Putting the three toggles in one group makes turning one on switch the others off.
        ToggleGroup tg = transform.Find("Label").GetComponent<ToggleGroup>();
        for (int i = 0; i < 3; ++i)
        {
            Toggle tog = transform.Find("Label/Toggle" + i).GetComponent<Toggle>();
            tog.group = tg;
            // A copy of the loop variable is needed because a for-loop variable is shared by all
            // iterations; without it every lambda would see 3.
            int nIndex = i;
            tog.onValueChanged.AddListener((bool bSelect) =>
            {
                // onValueChanged also fires for the toggle that turns off, so only the one turning
                // on updates the index and refreshes.
                if (bSelect)
                {
                    m_nIndex = nIndex;
                    Refresh();
                }
            });
            m_listTog.Add(tog);
        
            // Each scroll view SV0..SV2 holds a "none" marker shown when empty and a
            // Viewport/Content parent for items.
            Transform tScroe = transform.Find("SV" + i);
            Transform tNone = tScroe.Find("none");
            Transform tParent = tScroe.Find("Viewport/Content");

            m_listNoneFlag.Add(tNone);
            m_listParent.Add(tParent);
            m_listScroeView.Add(tScroe);
        }
  
        UnityEngine.Object objCon = Resources.Load("UI/GameTotalContainer");
        GameObject objCount = UnityEngine.Object.Instantiate(objCon) as GameObject;
        m_containerGameTotal = objCount.AddComponent<GameTotalContainer>();

        // The totals block lives under tab 0's content and is never destroyed; RefreshSub only
        // clears log and Horno items.
        objCount.transform.SetParent(m_listParent[0]);
        objCount.transform.localPosition = Vector3.zero;
        objCount.transform.localScale = Vector3.one;
        m_objLog = Resources.Load("UI/LogContainer");
        m_objHorno = Resources.Load("UI/HornoContainer");

    }
    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
        if (bEnable)
        {
            Refresh();
        }
    }
    /// <summary>
    /// Keeps the toggles in line with m_nIndex and rebuilds only the selected tab.
    /// </summary>
    public void Refresh()
    {
            //荣誉未开启时，隐藏荣誉面板
        if (!Singleton<ProtoManager>.instance.HonorEnale)
        {
            // With HonorEnale off, the third toggle is hidden and an index of 2 falls back to tab
            // 0.
            m_listTog[2].gameObject.SetActive(false);
            if (m_nIndex > 1)
            {
                m_nIndex = 0;
            }
        }

        for (int i = 0; i < 3; ++i)
        {
            // RefreshSub runs once, for the selected index; the other toggles are only switched
            // off.
            if (i == m_nIndex)
            {
                m_listTog[i].isOn = true;
                RefreshSub();
            }
            else
            {
                m_listTog[i].isOn = false;
            }

        }
    }
    void RefreshSub()
    {
        for (int i = 0; i < 3; ++i)
        {
            m_listScroeView[i].gameObject.SetActive(i == m_nIndex);
        }


        // Items are cleared whichever tab is chosen, so leaving a tab frees the objects it built.
        for (int i = 0; i < m_listLog.Count; ++i)
        {
            Destroy(m_listLog[i].gameObject);
        }
        m_listLog.Clear();

        for (int i = 0; i < m_listHorno.Count; ++i)
        {
            Destroy(m_listHorno[i].gameObject);
        }
        m_listHorno.Clear();

        switch (m_nIndex)
        {
            case 0:
                RefreshGameCountInfo();
                break;
            case 1:
                RefreshPlayLog();
                break;
            case 2:
                RefreshHorno();
                break;
            default:
                Debugger.LogError("gameinfopanel select error index is " + m_nIndex);
                break;
        }

    }

    void RefreshGameCountInfo()
    {
        m_containerGameTotal.SetEnable(true);
        // Fills the totals block from the manager's m_attr first, then passes it the game info
        // list.
        m_containerGameTotal.Refresh(RankPersonInfoMgr.Instance().m_attr);
        m_containerGameTotal.ReceiveData(RankPersonInfoMgr.Instance().ListGameInfo);
    }

    void RefreshPlayLog()
    {
        OnReceiveGameResultLog(RankPersonInfoMgr.Instance().ListGameLog);
    }

    void OnReceiveGameResultLog(List<LogResult> listData)
    {
        Transform tf = m_listParent[1];
        RectTransform rtf = tf.GetComponent<RectTransform>();
        Vector2 vtSize = rtf.sizeDelta;
        // Content grows 160 units per log, e.g. 5 logs give a height of 800, and is reset to the
        // top.
        vtSize.y = listData.Count * 160;
        rtf.sizeDelta = vtSize;
        tf.localPosition = Vector3.zero;
        // Reverse works on a copy, so the list held by RankPersonInfoMgr keeps its order.
        listData = new List<LogResult>(listData);
        listData.Reverse();
        // Counts only the items actually created and gives each one its position in the list.
        int number = 0;
        for (int i = 0; i < listData.Count; ++i)
        {
            LogContainer logcontainer = NewLogContainer();
            if (logcontainer != null)
            {

                logcontainer.SetData(listData[i], number, true);
                m_listLog.Add(logcontainer);
                number++;
            }
        }

        // The "none" marker shows only when there are no logs.
        m_listNoneFlag[1].gameObject.SetActive(listData.Count == 0);
    }

    LogContainer NewLogContainer()
    {
        if (m_objLog == null)
        {
            return null;
        }

        GameObject logcon = UnityEngine.Object.Instantiate(m_objLog) as GameObject;
        LogContainer container = logcon.AddComponent<LogContainer>();

        // New logs go under tab 1's content, in creation order, which is the reversed list.
        container.transform.SetParent(m_listParent[1]);
        container.transform.localScale = Vector3.one;

        return container;
    }
    HornoContainer NewHornoCon()
    {
        if (m_objHorno == null)
        {
            return null;
        }
        GameObject hornocon = UnityEngine.Object.Instantiate(m_objHorno) as GameObject;
        HornoContainer container = hornocon.AddComponent<HornoContainer>();

        // Horno items go under tab 2's content.
        container.transform.SetParent(m_listParent[2]);
        container.transform.localScale = Vector3.one;

        return container;
    }
    void RefreshHorno()
    {
        OnReceiveHorno(RankPersonInfoMgr.Instance().ListGameHorno);
    }

    void OnReceiveHorno(List<HornoData> listData)
    {
        int num = 0;
        for (int i=0;i<listData.Count;++i)
        {
            HornoContainer Con = NewHornoCon();
            if (Con != null)
            {
                Con.SetData(listData[i].uMatchID, listData[i].uGradeID, listData[i].uStar, num);
                m_listHorno.Add(Con);
                num++;
            }
        }
        Transform tParent = m_listParent[2];
        RectTransform rect = tParent.GetComponent<RectTransform>();
        Vector2 vt = rect.sizeDelta;
        // Three entries per row, 650 units each, rounding up: 7 entries give 2 + 1 = 3 rows, so
        // 1950; 6 give 1300; 0 give 0.
        vt.y = (listData.Count / 3 + (listData.Count % 3 == 0 ? 0 : 1)) * 650;
        rect.sizeDelta = vt;
        tParent.localPosition = Vector3.zero;

        m_listNoneFlag[2].gameObject.SetActive(listData.Count == 0);

    }
}
