/*
 * Shows the ranking screen after a match. SetData copies the server's result list and orders it.
 * OnEnable or the rank button then calls RefreshRankData, which fills the player's own row and
 * rebuilds one PlayerInfo row per result from the prefab loaded in Awake. SetData therefore has to
 * run before the panel's object becomes active for new results to be drawn. The return button
 * clears the data, asks the server to leave the room and hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndPanel : UIPanel
{
    private static EndPanel m_instance;
    private Transform m_tfRankContainer = null;
    private Transform m_tfSelfContainer = null;
    private Transform m_tfRankParent = null;
    private Transform m_tfSelfInfo = null;
    /// <summary>
    /// Prefab for one ranking row, loaded from Resources in Awake and cloned by NewPlayerInfo.
    /// </summary>
    private UnityEngine.Object m_objInfo = null;

    private List<msg_class.result> m_listData = new List<msg_class.result>();
    /// <summary>
    /// Rows currently spawned under m_tfRankParent; RefreshRankData destroys and rebuilds them on
    /// every call.
    /// </summary>
    private List<PlayerInfo> m_listPlayerInfo = new List<PlayerInfo>();

    public static EndPanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        m_objInfo = Resources.Load("UI/PlayerInfo");

        m_tfRankContainer = transform.Find("one/ContainerRank");
        m_tfSelfContainer = transform.Find("ContainerSelf");

        Button btnRank = transform.Find("ButtonRank").GetComponent<Button>();
        btnRank.onClick.AddListener(() =>
        {
            m_tfRankContainer.gameObject.SetActive(true);
            m_tfSelfContainer.gameObject.SetActive(false);
            RefreshRankData();
        });
        Button btnSelf = transform.Find("ButtonSelf").GetComponent<Button>();
        btnSelf.onClick.AddListener(() =>
        {

        });

        Button btnReturn = transform.Find("ButtonReturn").GetComponent<Button>();
        btnReturn.onClick.AddListener(DoReturn);

        m_tfSelfInfo = m_tfRankContainer.Find("PlayerSelf");
        m_tfRankParent = m_tfRankContainer.Find("Scroll View/Viewport/Content");
    }

    // Use this for initialization
    void Start()
    {
        GameDefine.UIScreenReset(transform);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Fills one row's text fields from a result. The head icon arrives later through an
    /// asynchronous load callback, which sets the sprite on the captured Image only if a texture
    /// came back.
    /// </summary>
    private void RefreshSelfRankData(Transform tfPlayer, msg_class.result data)
    {
        if (tfPlayer == null)
        {
            return;
        }

        Text textRank = tfPlayer.FindChild("RankNum").GetComponent<Text>();
        textRank.text = data.rank.ToString();

        Text textName = tfPlayer.FindChild("Name").GetComponent<Text>();
        textName.text = FactionMgr.GetFactionString(data.factionid, data.gamename);

        Text textID = tfPlayer.FindChild("ID").GetComponent<Text>();
        textID.text = data.rolename;

        Text textWeight = tfPlayer.FindChild("Weight").GetComponent<Text>();
        textWeight.text = data.weight.ToString();

        Text textEatNum = tfPlayer.FindChild("EatNum").GetComponent<Text>();
        textEatNum.text = data.eatnum.ToString();

        Text textEatPlayer = tfPlayer.FindChild("EatPlayer").GetComponent<Text>();
        textEatPlayer.text = data.eatplaynum.ToString();

        Text textGold = tfPlayer.FindChild("Gold").GetComponent<Text>();
        textGold.text = data.reward.ToString();

        Transform tfHeadIconBg = tfPlayer.FindChild("Image");
        tfHeadIconBg.gameObject.SetActive(true);

        Transform tfTaoPao = tfPlayer.Find("taopaoF");
        tfTaoPao.gameObject.SetActive(data.selfout == 1);

        Image m_imgHeadIcon = tfPlayer.FindChild("Icon").GetComponent<Image>();
        // Custom heads are fetched by player id through PhotoLoadMgr. Any other icon id is looked
        // up in the head-icon table, and its sprite is loaded from the icon bundle.
        if (data.icon == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(data.playerid, (strName, tex) =>
            {
                if (tex != null)
                {
                    m_imgHeadIcon.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            });
        }
        else
        {
            Protoheadicon tempHeadIcon = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get(data.icon);
            ResLoadMgr.Instance().LoadRes(tempHeadIcon.sprite, BundleResType.BundleResType_Icon, (br) =>
            {
                Texture2D tempTexture = br.m_resObj as Texture2D;
                if (tempTexture == null)
                {
                    return;
                }

                m_imgHeadIcon.sprite = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));
            });
        }
    }

    private void RefreshRankData()
    {
        // With no results the method returns before touching any rows, so rows from an earlier
        // call stay on screen.
        int nPlayerCount = m_listData.Count;
        int nSelfIdx = -1;
        if (nPlayerCount <= 0)
        {
            return;
        }

        // The first entry whose playerid equals the logged-in PlayerID fills the own row; if none
        // matches, m_tfSelfInfo is left as it was.
        for (int idx = 0; idx < nPlayerCount; ++idx)
        {
            if (m_listData[idx].playerid == AccountInfoMgr.Instance().PlayerID)
            {
                nSelfIdx = idx;
                break;
            }
        }

        if (nSelfIdx >= 0)
        {
            RefreshSelfRankData(m_tfSelfInfo, m_listData[nSelfIdx]);
        }

        for (int idx = 0; idx < m_listPlayerInfo.Count; ++idx)
        {
            GameObject.Destroy(m_listPlayerInfo[idx].gameObject);
            m_listPlayerInfo[idx] = null;
        }
        m_listPlayerInfo.Clear();

        // Rows are stacked 130 units apart and capped at MAX_RESULTPLAYER_NUMBER. The row at idx 2
        // sits at y = -260, and three rows make the content 3 * 130 = 390 tall, after which the
        // content is moved back to the top.
        for (int idx = 0; idx < nPlayerCount && idx < GameDefine.MAX_RESULTPLAYER_NUMBER; ++idx)
        {
            PlayerInfo newInfo = NewPlayerInfo();
            newInfo.transform.localPosition = new Vector3(0, -130 * idx);
            newInfo.SetData(m_listData[idx]);
            m_listPlayerInfo.Add(newInfo);
        }

        RectTransform rect = m_tfRankParent.GetComponent<RectTransform>();
        Vector2 size = rect.sizeDelta;
        size.y = (m_listPlayerInfo.Count) * 130;
        rect.sizeDelta = size;

        m_tfRankParent.localPosition = Vector3.zero;
    }

    private PlayerInfo NewPlayerInfo()
    {
        // The prefab's local scale is saved before SetParent and restored after it, because
        // SetParent keeps world scale by default and would rescale the clone to match the parent.
        GameObject gameObject = GameObject.Instantiate(m_objInfo as GameObject);

        Vector3 scale = gameObject.transform.localScale;
        gameObject.transform.SetParent(m_tfRankParent);
        gameObject.transform.localScale = scale;

        PlayerInfo info = gameObject.AddComponent<PlayerInfo>();

        return info;
    }

    private void RefreshSelfData()
    {
    }

    private void DoReturn()
    {
        // Dropping the results here means a later OnEnable without a fresh SetData call returns
        // early in RefreshRankData.
        m_listData.Clear();

        ServerMsgMgr.Instance().RequestOutRoom();

        SetEnable(false);
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
    }

    private void OnEnable()
    {
        m_tfRankContainer.gameObject.SetActive(true);
        m_tfSelfContainer.gameObject.SetActive(false);

        RefreshRankData();
    }

    public void SetData(List<msg_class.result> data)
    {
        if (m_listData.Count > 0)
        {
            m_listData.Clear();
        }

        m_listData = null;
        // The incoming list is copied, so later changes to the caller's list do not alter or
        // reorder what this panel shows.
        m_listData = new List<msg_class.result>(data);

        // Single rooms sort ascending by rank, so ranks 3,1,2 become 1,2,3. Other room types only
        // reverse the received order, so A,B,C becomes C,B,A.
        if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SINGLE)
        {
            if (m_listData.Count > 1)
            {
                m_listData.Sort(delegate(msg_class.result x, msg_class.result y)
                {
                    return x.rank.CompareTo(y.rank);
                });
            }
        }
        else
        {
            if (m_listData.Count > 1)
            {
                m_listData.Reverse();
            }
        }
    }
}
