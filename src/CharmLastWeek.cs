/*
 * Fills a fixed layout of 30 player slots with last week's charm ranking from GiftRankingDataMgr.
 * It refreshes when the manager raises its last-week event or when SetEnable(true) shows the
 * panel. Each slot i shows entry i's name and head icon, and clicking its head requests that
 * player's role by the id stored at the same index. Every slot is paired with a "location" marker
 * that is hidden while the slot holds a player and shown once it is empty. Head sprites load
 * asynchronously, and a shared callback matches each loaded resource back to its slot by name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CharmLastWeek : MonoBehaviour
{
    /// <summary>
    /// The hierarchy must contain children Player0..Player29 and location0..location29, because
    /// Awake looks each one up by these names.
    /// </summary>
    private static int m_nCharmLastWeekShowCount = 30;

    private Transform m_tfNone;
    private List<Transform> m_listTf = new List<Transform>();
    private List<Image> m_listHeadIcon = new List<Image>();
    private List<Text> m_listNames = new List<Text>();
    private List<ulong> m_listPlayerID = new List<ulong>();
    private List<Transform> m_listTfLocation = new List<Transform>();

    void Awake()
    {
        for (int i = 0; i < m_nCharmLastWeekShowCount; i++)
        {
            m_listTf.Add(transform.Find("Player" + i.ToString()));
            m_listHeadIcon.Add(transform.Find("Player" + i.ToString() + "/HeadIcon").GetComponent<Image>());
            m_listNames.Add(transform.Find("Player" + i.ToString() + "/Name").GetComponent<Text>());
            // Copying i gives each click lambda its own index. Otherwise every lambda would
            // capture the one shared loop variable and see its final value.
            int nIndex = i;
            var btn = transform.Find("Player" + i.ToString() + "/HeadIcon").GetComponent<Button>();
            btn.onClick.AddListener(() => { OnClickHeadIcon(nIndex); });
            m_listTfLocation.Add(transform.Find("location" + i.ToString()));
        }

        // Every slot starts hidden until data arrives.
        for (int i = 0;i < m_listTf.Count;++i)
        {
            m_listTf[i].gameObject.SetActive(false);
        }

        m_tfNone = transform.Find("none");
        m_tfNone.gameObject.SetActive(false);
    }

    void Start()
    {
        GiftRankingDataMgr.Instance().m_eventLastWeekReceive += RefreshData;
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
        if (bEnable == true)
        {
            RefreshData();
        }
    }

    private void RefreshData()
    {
        // Rebuilt in entry order so that index i in the id list always matches slot i, which is
        // the index the click handler uses.
        m_listPlayerID.Clear();

        var listCharmLastWeek = GiftRankingDataMgr.Instance().GetLastWeekCharm();
        if (listCharmLastWeek != null)
        {
            for (int i = 0; i < listCharmLastWeek.Count; i++)
            {
                m_listTf[i].gameObject.SetActive(true);
                // A filled slot hides its location marker. The empty-slot loop below does the
                // reverse.
                m_listTfLocation[i].gameObject.SetActive(false);
                m_listNames[i].text = listCharmLastWeek[i].m_strName;
                if (listCharmLastWeek[i].m_nHeadIcon == GameDefine.CustomHeadIcon)
                {
                    int nLocal = i;
                    // The image object is renamed to a key derived from the player id. Table icons
                    // use the sprite name instead.
                    m_listHeadIcon[i].name = GameDefine.GetHeadIconName(listCharmLastWeek[i].m_lPlayerID);
                    PhotoLoadMgr.Instance().LoadCustomHead(listCharmLastWeek[i].m_lPlayerID,
                        (strName, tex) =>
                        {
                            if (tex == null)
                            {
                                return;
                            }
                            m_listHeadIcon[nLocal].sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        });
                }
                else
                {
                    Protoheadicon protoheadicon = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get(listCharmLastWeek[i].m_nHeadIcon);
                    if (protoheadicon != null)
                    {
                        m_listHeadIcon[i].name = protoheadicon.sprite;
                        ResLoadMgr.Instance().LoadRes(protoheadicon.sprite, BundleResType.BundleResType_Icon, LoadHeadIcon);
                    }
                }
                // A custom head is loaded through PhotoLoadMgr, which has its own callback.
                m_listPlayerID.Add(listCharmLastWeek[i].m_lPlayerID);
            }
            //隐藏那些多余的
            for (int i = listCharmLastWeek.Count; i < m_nCharmLastWeekShowCount; i++)
            {
                m_listTf[i].gameObject.SetActive(false);
                m_listTfLocation[i].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// One callback serves every slot, so the target is found by testing whether the loaded
    /// resource name contains an image's object name. Slots sharing the same icon all receive it. A
    /// non-texture result ends the search.
    /// </summary>
    private void LoadHeadIcon(BundleRes br)
    {
        for (int i = 0; i < m_listHeadIcon.Count; ++i)
        {
            if (br.m_strResName.Contains(m_listHeadIcon[i].name))
            {
                Texture2D texture2D = br.m_resObj as Texture2D;
                if (texture2D == null)
                {
                    return;
                }
                m_listHeadIcon[i].sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            }
        }
    }

    void OnClickHeadIcon(int nIndex)
    {
        // Clicks on slots beyond the current entry count are ignored.
        if(nIndex >= 0 && nIndex < m_listPlayerID.Count)
        {
            ServerMsgMgr.Instance().RequestViewRole(m_listPlayerID[nIndex]);
        }
    }
}
