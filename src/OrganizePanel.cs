/*
 * Drives the team-organizing panel. It shows up to GameDefine.TeamMemberNum member slots, a pooled
 * list of followed players to invite, and a start button that only the team leader sees. Opening
 * it with SetEnable(true) closes other hall panels, requests the relation list, starts a repeating
 * one-second news request, and then either creates a team or redraws from the current team info;
 * TeamMgr events keep the slots current after that. Starting a game reconnects to the first listed
 * server and, once OnConnect reports success, asks to join a room. Closing resets team state and
 * requests leaving the team.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrganizePanel : UIPanel
{
    /// <summary>
    /// Height of one friend row; it sizes the scroll content and places each cloned row.
    /// </summary>
    private const float fContainerHeight = 110;
    /// <summary>
    /// Set in Awake; Instance() returns null until the panel has awoken.
    /// </summary>
    static OrganizePanel m_instance = null;

    Transform m_tfModelGroup = null;

    List<ContainerTeamMember> m_listTeamContainer = new List<ContainerTeamMember>();
    /// <summary>
    /// Pool of friend rows grown by RefreshFriendView; rows are hidden rather than destroyed.
    /// </summary>
    List<ContainerViewFreind> m_listFrientContainer = new List<ContainerViewFreind>();

    /// <summary>
    /// Filter mode cast from OrganizeFreindShowMode, written by the toggles set up in Awake.
    /// </summary>
    ushort m_uViewFriendMode = 0;
    /// <summary>
    /// Id of the repeating news timer; 0 means none is running, which SetEnable checks so that
    /// reopening does not add a second timer.
    /// </summary>
    int m_nMsgTimerID = 0;
    Transform m_tfViewFriendParent;
    /// <summary>
    /// Inactive row that RefreshFriendView clones for each new friend entry.
    /// </summary>
    Transform m_tfViewFriendTemplate;

    Text m_textTeamName;
    Button m_btnStart;
    public static OrganizePanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        m_btnStart = transform.Find("one/ButtonStart").GetComponent<Button>();
        m_btnStart.onClick.AddListener(OnStartGame);

        Button btn_close = transform.Find("one/ButtonClose").GetComponent<Button>();
        btn_close.onClick.AddListener(OnClose);

        Button btn_inviteAll = transform.Find("one/bg/ButtonInviteAll").GetComponent<Button>();
        btn_inviteAll.onClick.AddListener(OnIviteAll);

        Button btn_refreshFriend = transform.Find("one/bg/ButtonRefresh").GetComponent<Button>();
        btn_refreshFriend.onClick.AddListener(RequestFrindData);

        m_tfModelGroup = transform.Find("one/bg/ModelGroup");

        // Each toggle stores its matching show mode whenever its value changes.
        Toggle toggle_fall = m_tfModelGroup.Find("FrendALL").GetComponent<Toggle>();
        toggle_fall.onValueChanged.AddListener(delegate (bool bSelect)
        {
            m_uViewFriendMode = (ushort)OrganizeFreindShowMode.OrganizeFreindShowMode_All;
        });

        Toggle toggle_f0 = m_tfModelGroup.Find("Frend0").GetComponent<Toggle>();
        toggle_f0.onValueChanged.AddListener(delegate (bool bSelect)
        {
            m_uViewFriendMode = (ushort)OrganizeFreindShowMode.OrganizeFreindShowMode_Friend;
        });

        Toggle toggle_f1 = m_tfModelGroup.Find("Frend1").GetComponent<Toggle>();
        toggle_f1.onValueChanged.AddListener(delegate (bool bSelect)
        {
            m_uViewFriendMode = (ushort)OrganizeFreindShowMode.OrganizeFreindShowMode_Fan;
        });


        m_tfModelGroup.gameObject.SetActive(false);

        Transform tf_team = transform.Find("one/bg/TeamBg");

        m_textTeamName = tf_team.Find("TeamName").GetComponent<Text>();

        // Wraps each PlayerInfo<i> child in a ContainerTeamMember and clears it with null, so list
        // index i matches the team slot index used by TeamInfoChange and TeamPlayerLeave.
        for (int i = 0; i < GameDefine.TeamMemberNum; ++i)
        {
            Transform tf = tf_team.Find("PlayerInfo" + i);
            var containter = tf.gameObject.AddComponent<ContainerTeamMember>();
            containter.SetData(null);
            m_listTeamContainer.Add(containter);
        }

        m_tfViewFriendParent = transform.Find("one/bg/FriendView/Viewport/Content");
        m_tfViewFriendTemplate = m_tfViewFriendParent.Find("ButtonInfo");
        // The template stays inactive; clones are activated as they are made.
        m_tfViewFriendTemplate.gameObject.SetActive(false);

        // Subscribed in Awake and removed in OnDestroy, so team updates arrive even while the
        // panel is hidden.
        TeamMgr.Instance().m_eventTeamInfoChange += TeamInfoChange;
        TeamMgr.Instance().m_eventplayerLeave += TeamPlayerLeave;
    }

    void Start()
    {
        GameDefine.UIScreenReset(transform);
    }

    void OnDestroy()
    {
        TeamMgr.Instance().m_eventTeamInfoChange -= TeamInfoChange;
        TeamMgr.Instance().m_eventplayerLeave -= TeamPlayerLeave;
    }

    /// <summary>
    /// Rebuilds all slots from scratch: every slot is cleared first, then each player goes into the
    /// slot given by uTeamIndex. Players whose index is not below the slot count are skipped.
    /// </summary>
    void TeamInfoChange(TeamInfo info)
    {
        // Shows the team name followed by a fixed suffix.
        m_textTeamName.text = info.strTeamName + "的队伍";


        for (int i = 0; i < m_listTeamContainer.Count; ++i)
        {
            m_listTeamContainer[i].SetData(null);
        }

		foreach (var v in info.dicPlayerInfo)
		{
			if(v.Value.uTeamIndex < m_listTeamContainer.Count)
			{
                m_listTeamContainer[(int)v.Value.uTeamIndex].SetData(v.Value);
            }            
		}

        // The start button is visible only when the local player id is the team leader.
        m_btnStart.gameObject.SetActive(TeamMgr.Instance().IsTeamLeader(AccountInfoMgr.Instance().PlayerID));
    }

    /// <summary>
    /// Clears just the slot of the leaving player; out-of-range indexes are ignored.
    /// </summary>
    void TeamPlayerLeave(ushort uIndex)
    {
        if(uIndex < m_listTeamContainer.Count)
        {
            m_listTeamContainer[(int)uIndex].SetData(null);
        }
    }

    /// <summary>
    /// Callback for the ConnectServer call in OnStartGame. On failure it returns to the hall state,
    /// hides the loading panel, reopens the hall and this panel, and shows notice 5008.
    /// </summary>
    void OnConnect(bool bConnect)
    {
        if (!bConnect)
        {
            GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Hall);
            GameLoadingPanel.Instance().SetEnable(false);

            HallPanel.Instance().SetEnable(true);
            SetEnable(true);

            Debug.LogError("JoinRoom connect but not ok");
            NoticeMgr.Instance().Notice(5008);
            return;
        }

        // On success the join key is cleared and the room team reset before JoinRoom(0) is sent.
        AccountInfoMgr.Instance().JoinRoomKey = string.Empty;
        TeamMgr.Instance().ClearRoomTeam();

        ServerMsgMgr.Instance().JoinRoom(0);
    }

    /// <summary>
    /// Marks the room type as team and drops any live connection with the relink reason. It then
    /// connects to the first server in ServerList, which must hold at least one entry; the loading
    /// panel stays up until OnConnect runs.
    /// </summary>
    void OnStartGame()
    {
        AccountInfoMgr.Instance().RoomType = GameDefine.ROOMTYPE_TEAM;


        if (NetManager.Instance().OnLineState == NetManager.eLineState.eLineState_Connected)
        {
            ServerMsgMgr.Instance().DisConnectActive((int)DisConnect_Reason.DisConnect_Reason_ReLink);
        }

        msg_class.server server = ServerMsgMgr.Instance().ServerList[0];
        ServerMsgMgr.Instance().ConnectServer(server.serverip, server.port, OnConnect);

        GameLoadingPanel.Instance().SetEnable(true);
        SetEnable(false);
    }

    /// <summary>
    /// Collects role ids whose m_gameState is 0 and who are not already team members; no request is
    /// sent when none qualify. Example: entries with states 0, 1 and 0, where the first is a
    /// member, yield only the third id.
    /// </summary>
    void OnGetDataToInviteAll(List<RelationInfo> listInfos)
    {
        List<ulong> listInviteIDs = new List<ulong>();
		for (int i = 0; i < listInfos.Count;++i)
		{
            if (listInfos[i].m_gameState != 0)
                continue;

            if (!TeamMgr.Instance().IsMyTeamMember(listInfos[i].m_lRoleID))
            {
                listInviteIDs.Add(listInfos[i].m_lRoleID);
            }
		}

        if(listInviteIDs.Count > 0)
        {
            ServerMsgMgr.Instance().InviteToTeam(listInviteIDs);
        }
    }

    /// <summary>
    /// Fetches followed players and invites from the result, using the same request as
    /// RequestFrindData with a different callback.
    /// </summary>
    void OnIviteAll()
    {
        RelationshipMgr.Instance().RequestNewRelationsState(false, RelationType.RelationType_Follow,
        RelationOrderType.RelationOrderType_Normal, 1, OnGetDataToInviteAll);
    }

    /// <summary>
    /// Resets local team state before asking the server to leave, then hides the panel.
    /// </summary>
    void OnClose()
    {
        TeamMgr.Instance().Reset();
        ServerMsgMgr.Instance().RequestLeaveTeam();
        SetEnable(false);
    }


    void RequestFrindData()
    {
        RelationshipMgr.Instance().RequestNewRelationsState(false, RelationType.RelationType_Follow,
        RelationOrderType.RelationOrderType_Normal, 1, RefreshFriendView);
    }


    /// <summary>
    /// Hides the other hall panels so none stays open alongside this one.
    /// </summary>
    void CloseOtherPanel()
    {
        AccountInfoPanel.Instance().SetEnable(false);
        RankInfoPanel.Instance().SetEnable(false);
        PersonChildInfoPanel.Instance().SetEnable(false);
        MessageReplyPanel.Instance().SetEnable(false);
        SetUpPanel.Instance().SetEnable(false);
        BoxNoticePanel.Instance().SetEnable(false);
        BulletinPanel.Instance().SetEnable(false);
        ShowBoxRewardPanel.Instance().SetEnable(false);
        ShowGetitemPanel.Instance().SetEnable(false);
        GradeChangePanel.Instance().SetEnable(false);

        RelationPanel.Instance().SetEnable(false);
    }

    /// <summary>
    /// Opening refreshes friends and team and starts the news timer if none is running. Closing
    /// hides the friend rows but leaves stopping the timer to OnDisable.
    /// </summary>
    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);

        if (bEnable)
        {
            CloseOtherPanel();

            RequestFrindData();
            if (m_nMsgTimerID == 0)
            {
                // Repeats every second, requesting news, until OnDisable removes it.
                m_nMsgTimerID = Timer.Instance().AddTimer(1.0f, true, delegate () {
                    ServerMsgMgr.Instance().RequestNews();
                }, eTimerType.eTimerType_InHall);
            }

            Refresh();
        }
        else
        {
            if (m_listFrientContainer.Count > 0)
            {
                for (int i = 0; i < m_listFrientContainer.Count;++i)
                {
                    m_listFrientContainer[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Runs whenever Unity deactivates this object. It stops the news timer and calls
    /// SetEnable(true) on MainPanel if that panel's object is already active.
    /// </summary>
    void OnDisable()
    {
        if (m_nMsgTimerID != 0)
        {
            Timer.Instance().RemoveTimer(m_nMsgTimerID);
            m_nMsgTimerID = 0;
        }

        if (MainPanel.Instance().gameObject.activeSelf)
        {
            MainPanel.Instance().SetEnable(true);
        }
    }

    /// <summary>
    /// With no team (id 0) a team is created and the slots fill later through the TeamInfoChange
    /// event; otherwise the current info is drawn now.
    /// </summary>
    void Refresh()
    {
        ulong team_id = TeamMgr.Instance().GetTeamID();
        if (team_id == 0)
        {
            TeamMgr.Instance().CreateTeam();
        }
        else
        {
            TeamInfoChange(TeamMgr.Instance().GetTeamInfo());
        }
    }


    /// <summary>
    /// Sizes the content to count * 110 + 10 and scrolls back to the top. Example: 4 entries give a
    /// height of 450.
    /// </summary>
    void RefreshFriendView(List<RelationInfo> listInfos)
    {
        RectTransform tfRect = m_tfViewFriendParent.GetComponent<RectTransform>();
        Vector2 size = tfRect.sizeDelta;
        size.y = listInfos.Count * fContainerHeight + 10;
        tfRect.sizeDelta = size;

        Vector3 pos = m_tfViewFriendParent.localPosition;
        pos.y = 0;
        m_tfViewFriendParent.localPosition = pos;

        int nListCount = m_listFrientContainer.Count;
        // Hides pooled rows beyond the new list length.
        for (int i = listInfos.Count; i < nListCount; ++i)
        {
            m_listFrientContainer[i].gameObject.SetActive(false);
        }
        // Rows are pooled: existing ones are reused and only the shortfall is cloned, so the pool
        // never shrinks and extra rows from a longer earlier list are hidden.
        for (int i = 0; i < listInfos.Count; ++i)
        {
            if (i >= nListCount)
            {
                GameObject objClone = GameObject.Instantiate(m_tfViewFriendTemplate.gameObject) as GameObject;
                objClone.gameObject.SetActive(true);
                objClone.transform.SetParent(m_tfViewFriendParent);
                // Row i is centred at -(110 * i + 55), so row 0 sits at -55 and row 2 at -275.
                objClone.transform.localPosition = new Vector3(0, -fContainerHeight * i - fContainerHeight / 2, 0);
                objClone.transform.localScale = Vector3.one;

                var viewFriend = objClone.AddComponent<ContainerViewFreind>();
                viewFriend.ViewFriendData(listInfos[i]);
                m_listFrientContainer.Add(viewFriend);
            }
            else
            {
                m_listFrientContainer[i].gameObject.SetActive(true);
                m_listFrientContainer[i].ViewFriendData(listInfos[i]);
            }       
        }
    }
}
