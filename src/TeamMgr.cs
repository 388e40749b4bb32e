/*
 * Keeps two separate team records for the local player. The first is the in-room teams: player IDs
 * grouped by team ID, with m_uMainRoomTeamID marking the local player's team, and add and remove
 * events raised for that team only. The second is the hall party: m_myTeam, whose dicPlayerInfo is
 * keyed by player ID and where slot index 0 is the leader; team changes raise
 * m_eventTeamInfoChange and toggle OrganizePanel. Init, InitData, HasJoinTeam or RefreshTeamInfo
 * must assign m_myTeam before any method that reads its fields. DoJoinGameWithTeam and
 * OnFollowJoinConnected carry the player into a game room; the last received invitation is also
 * held here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TeamMgr
{
    /// <summary>
    /// Created lazily by Instance(); there is no teardown.
    /// </summary>
    static TeamMgr m_instance;

    /// <summary>
    /// Hall party; null until Init, InitData, HasJoinTeam or RefreshTeamInfo assigns it.
    /// </summary>
    TeamInfo m_myTeam;

    /// <summary>
    /// Only the latest invitation is kept; ReceiveInviter overwrites it and ResetInviter nulls it.
    /// </summary>
    InviterInfo m_inviter;

    public delegate void EventAddRoomTeamPlayer(UInt64 uPlayerID, bool bSelf);
    public delegate void EventDelRoomTeamPlayer(UInt64 uPlayerID);
    public EventAddRoomTeamPlayer m_evnetAddRoomTeamPlayer;
    public EventDelRoomTeamPlayer m_eventDelRoomTeamPlayer;


    /// <summary>
    /// Room team ID (or faction ID when GameDefine.PointerFaction is set) mapped to the player IDs
    /// in that team. A player added twice is listed twice.
    /// </summary>
    private Dictionary<UInt64, List<UInt64>> m_dicRoomTeam = new Dictionary<ulong, List<ulong>>();

    /// <summary>
    /// Team of the local player inside the room; 0 means not yet known, and no add events fire
    /// while it is 0.
    /// </summary>
    UInt64 m_uMainRoomTeamID;


    public TeamMgr()
    {
    }

    public static TeamMgr Instance()
    {
        if (null == m_instance)
        {
            m_instance = new TeamMgr();
            m_instance.Awake();
        }

        return m_instance;
    }

    void Awake()
    {
    }

    /// <summary>
    /// Files a room player under a team and, if that team is the local player's known team, raises
    /// the add event with bSelf false. Before the main team is known, FindMyRoomTeam replays the
    /// members later.
    /// </summary>
    public void AddRoomTeamPlayer(UInt64 uTeamID, UInt64 uPlayerID)
    {
        // In faction mode the passed team ID is ignored and the player's FactionID from
        // RoomPlayerMgr is used instead.
        if(GameDefine.PointerFaction)
        {
            var roomer = RoomPlayerMgr.Instance().GetRoomPlayer(uPlayerID);
            uTeamID = roomer.FactionID;
        }

        if (m_dicRoomTeam.ContainsKey(uTeamID))
        {
            m_dicRoomTeam[uTeamID].Add(uPlayerID);
        }
        else
        {
            m_dicRoomTeam.Add(uTeamID, new List<ulong>());
            m_dicRoomTeam[uTeamID].Add(uPlayerID);
        }

        if (0 != m_uMainRoomTeamID && uTeamID == m_uMainRoomTeamID)
        {
            if (null != m_evnetAddRoomTeamPlayer)
            {
                m_evnetAddRoomTeamPlayer(uPlayerID, false);
            }
        }
    }

    /// <summary>
    /// Removes the player from every team list that contains it. The add/del event fires once,
    /// whether one or several lists held it. Lists left empty stay in the dictionary.
    /// </summary>
    public void DelRoomPlayer(UInt64 uPlayerID)
    {
        bool bA = false;
        foreach (var dic in m_dicRoomTeam)
        {
            if (dic.Value.Contains(uPlayerID))
            {
                bA = true;
                dic.Value.Remove(uPlayerID);
            }
        }

        if (bA)
        {
            if (null != m_eventDelRoomTeamPlayer)
            {
                m_eventDelRoomTeamPlayer(uPlayerID);
            }
        }
    }

    /// <summary>
    /// Sets m_uMainRoomTeamID to a team that lists the local player's ID. It then raises the add
    /// event for the local player (bSelf true), followed by each other member of that team (bSelf
    /// false), so listeners can rebuild the team display in one pass.
    /// </summary>
    public void FindMyRoomTeam()
    {
        foreach (var dic in m_dicRoomTeam)
        {
            foreach (var playerID in dic.Value)
            {
                if (playerID == AccountInfoMgr.Instance().PlayerID)
                {
                    m_uMainRoomTeamID = dic.Key;
                    break;
                }
            }
        }

        if (0 != m_uMainRoomTeamID && 0 != m_uMainRoomTeamID)
        {
            if (null != m_evnetAddRoomTeamPlayer)
            {
                m_evnetAddRoomTeamPlayer(AccountInfoMgr.Instance().PlayerID, true);
            }

            foreach (var playerID in m_dicRoomTeam[m_uMainRoomTeamID])
            {
                if (playerID != AccountInfoMgr.Instance().PlayerID)
                {
                    if (null != m_evnetAddRoomTeamPlayer)
                    {
                        m_evnetAddRoomTeamPlayer(playerID, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Zeroing m_uMainRoomTeamID stops add events until a new main team is set.
    /// </summary>
    public void ClearRoomTeam()
    {
        m_uMainRoomTeamID = 0;

        foreach (var sk in m_dicRoomTeam)
        {
            sk.Value.Clear();
        }

        m_dicRoomTeam.Clear();
    }

    public delegate void EventTeamInfoChange(TeamInfo tInfo);
    public delegate void EventTeamPlayerLeave(UInt16 uIndex);

    public EventTeamInfoChange m_eventTeamInfoChange;
    public EventTeamPlayerLeave m_eventplayerLeave;

    /// <summary>
    /// Starts with an empty party whose team ID is 0, the same value Reset uses for no team.
    /// </summary>
    public void Init()
    {
        m_myTeam = new TeamInfo();
        m_myTeam.uTeamID = 0;
        m_myTeam.dicPlayerInfo.Clear();
    }

    public void SetTeamID(UInt64 uID)
    {
        m_myTeam.uTeamID = uID;
    }

    public void InitData(TeamInfo info)
    {
        m_myTeam = info;
        // Receiving a full party shows the organize panel.
        OrganizePanel.Instance().SetEnable(true);
    }

    public void Reset()
    {
        m_myTeam.uTeamID = 0;
        m_myTeam.dicPlayerInfo.Clear();
    }

    public UInt64 GetTeamID()
    {
        return m_myTeam.uTeamID;
    }

    /// <summary>
    /// Only answers for the local party; any other team ID gives 0.
    /// </summary>
    public int GetTeamMemberCount(UInt64 uID)
    {
        if (m_myTeam.uTeamID == uID)
        {
            return m_myTeam.dicPlayerInfo.Count;
        }
        else
        {
            return 0;
        }
    }

    public TeamInfo GetTeamInfo()
    {
        return m_myTeam;
    }

    /// <summary>
    /// The leader is whoever holds slot index 0; players not in the party are never leader.
    /// </summary>
    public bool IsTeamLeader(UInt64 uPlayerID)
    {
        if (m_myTeam.dicPlayerInfo.ContainsKey(uPlayerID))
        {
            return m_myTeam.dicPlayerInfo[uPlayerID].uTeamIndex == 0;
        }

        return false;
    }

    /// <summary>
    /// Returns the lowest slot index below GameDefine.TeamMemberNum that no member uses. For
    /// example, with 4 slots and members at 0 and 2, it returns 1. Indices at or above the array
    /// length are ignored, and 0 is returned when no slot is free.
    /// </summary>
    UInt16 GetSlot()
    {
        UInt16[] vbools = new UInt16[GameDefine.TeamMemberNum];
        for (int i = 0; i < GameDefine.TeamMemberNum; i++)
        {
            vbools[i] = 0;
        }

        foreach (var infos in m_myTeam.dicPlayerInfo)
        {
            if(infos.Value.uTeamIndex < vbools.Length)
            {
                vbools[infos.Value.uTeamIndex] = 1;
            }
        }

        for (UInt16 i = 0; i < vbools.Length; i++)
        {
            if (vbools[i] == 0)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Makes the local player a one-member party. The team ID equals the player's own ID, the team
    /// name is the player's name, and the player holds slot 0 as leader. Listeners are then
    /// notified.
    /// </summary>
    public void CreateTeam()
    {
        m_myTeam.uTeamID = AccountInfoMgr.Instance().PlayerID;
        m_myTeam.dicPlayerInfo.Clear();

        TeamPlayerInfo tpInfo = new TeamPlayerInfo();

        tpInfo.uSex = (UInt16)AccountInfoMgr.Instance().m_attr.sSex;
        tpInfo.strAccountName = AccountInfoMgr.Instance().Name;
        tpInfo.uPlayerID = AccountInfoMgr.Instance().PlayerID;
        tpInfo.uHeadIcon = (UInt16)AccountInfoMgr.Instance().m_attr.sIconID;
        tpInfo.uTeamIndex = 0;
        tpInfo.strRoomName = AccountInfoMgr.Instance().RoomName;

        m_myTeam.strTeamName = tpInfo.strAccountName;

        m_myTeam.dicPlayerInfo.Add(tpInfo.uPlayerID, tpInfo);

        if (null != m_eventTeamInfoChange)
        {
            m_eventTeamInfoChange(m_myTeam);
        }
    }

    /// <summary>
    /// Ignored unless uID is the local party. A uIsNotice of 1 additionally shows notice 5013, and
    /// the organize panel is hidden either way.
    /// </summary>
    public void DissolutionTeam(UInt64 uID, UInt16 uIsNotice)
    {
        if (m_myTeam.uTeamID == uID)
        {
            Reset();

            if (uIsNotice == 1)
            {
                NoticeMgr.Instance().Notice(5013);
            }

            OrganizePanel.Instance().SetEnable(false);
        }
    }

    /// <summary>
    /// Takes the server's team info as-is and adds the local player to it at the slot the caller
    /// supplies. Here the account name field is filled from AccountID, whereas CreateTeam uses
    /// Name.
    /// </summary>
    public void HasJoinTeam(TeamInfo tinfo, UInt16 uIndex)
    {
        m_myTeam = tinfo;

        TeamPlayerInfo tpInfo = new TeamPlayerInfo();

        tpInfo.uSex = (UInt16)AccountInfoMgr.Instance().m_attr.sSex;
        tpInfo.strAccountName = AccountInfoMgr.Instance().AccountID;
        tpInfo.uPlayerID = AccountInfoMgr.Instance().PlayerID;
        tpInfo.uHeadIcon = (UInt16)AccountInfoMgr.Instance().m_attr.sIconID;
        tpInfo.uTeamIndex = uIndex;
        tpInfo.strRoomName = AccountInfoMgr.Instance().RoomName;

        m_myTeam.dicPlayerInfo.Add(tpInfo.uPlayerID, tpInfo);

        OrganizePanel.Instance().SetEnable(true);
    }

    /// <summary>
    /// The leave event gets the departing member's slot index, so it is read before the entry is
    /// removed. Unknown IDs are ignored.
    /// </summary>
    public void OtherLeaveMyTeam(UInt64 uPlayerID)
    {
        if (m_myTeam.dicPlayerInfo.ContainsKey(uPlayerID))
        {
            TeamPlayerInfo uinfo = m_myTeam.dicPlayerInfo[uPlayerID];

            if (null != m_eventplayerLeave)
            {
                m_eventplayerLeave(uinfo.uTeamIndex);
            }

            m_myTeam.dicPlayerInfo.Remove(uPlayerID);
        }
    }

    /// <summary>
    /// A duplicate join only logs an error and leaves the party unchanged. Otherwise any slot index
    /// in the incoming info is replaced by the lowest free slot from GetSlot.
    /// </summary>
    public void OtherJoinMyTeam(TeamPlayerInfo info)
    {
        if (m_myTeam.dicPlayerInfo.ContainsKey(info.uPlayerID))
        {
            Debug.LogError("player" + info.uPlayerID + "is already in my team");
        }
        else
        {
            info.uTeamIndex = GetSlot();
            m_myTeam.dicPlayerInfo.Add(info.uPlayerID, info);
            if (null != m_eventTeamInfoChange)
            {
                m_eventTeamInfoChange(m_myTeam);
            }
        }
    }

    public bool IsMyTeamMember(UInt64 uPlayerID)
    {
        return m_myTeam.dicPlayerInfo.ContainsKey(uPlayerID);
    }

    /// <summary>
    /// Replaces the whole party with the server's version rather than merging.
    /// </summary>
    public void RefreshTeamInfo(TeamInfo tInfo)
    {
        m_myTeam = tInfo;

        if (null != m_eventTeamInfoChange)
        {
            m_eventTeamInfoChange(m_myTeam);
        }
    }

    /// <summary>
    /// Connection callback passed to ConnectServer by DoJoinGameWithTeam. On failure it returns to
    /// the hall state and restores the hall panels. On success it asks to join the room with the
    /// key stored before connecting.
    /// </summary>
    void OnFollowJoinConnected(bool bConnect)
    {
        if (!bConnect)
        {
            GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Hall);
            GameLoadingPanel.Instance().SetEnable(false);
            HallPanel.Instance().SetEnable(true);
            OrganizePanel.Instance().SetEnable(true);
            Debug.LogError("Follow join room connect but not ok");
            NoticeMgr.Instance().Notice(5008);
        }
        else
        {
            ServerMsgMgr.Instance().TeamFollowJoinRoom(AccountInfoMgr.Instance().JoinRoomKey);
        }
    }
    /// <summary>
    /// Clears old room teams before setting m_uMainRoomTeamID, because ClearRoomTeam zeroes it. The
    /// room key is saved on AccountInfoMgr so OnFollowJoinConnected can send it once connected. An
    /// existing connection is dropped first, then the game state and loading panel switch over
    /// while the connection is pending.
    /// </summary>
    public void DoJoinGameWithTeam(string strIP, uint uPort, string strRoomKey, byte uRoomType, UInt64 uTeamID)
    {
        AccountInfoMgr.Instance().RoomType = uRoomType;
        ClearRoomTeam();

        m_uMainRoomTeamID = uTeamID;
        AccountInfoMgr.Instance().JoinRoomKey = strRoomKey;

        if (NetManager.Instance().OnLineState == NetManager.eLineState.eLineState_Connected)
        {
            ServerMsgMgr.Instance().DisConnectActive(8);
        }

        ServerMsgMgr.Instance().ConnectServer(strIP, (int)uPort, OnFollowJoinConnected);
        GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Game);
        GameLoadingPanel.Instance().SetEnable(true);
        OrganizePanel.Instance().SetEnable(false);
    }

    public void RequestLeaveTeam()
    {
        ServerMsgMgr.Instance().RequestLeaveTeam();
    }

    //队长询问是否离开队伍
    public void BeAskedToLeave()
    {
        NoticeMgr.Instance().Notice(5014);
        Reset();
        OrganizePanel.Instance().SetEnable(false);
    }

    /// <summary>
    /// Stores the invitation for GetInviterInfo and shows it through NoticeMgr.
    /// </summary>
    public void ReceiveInviter(InviterInfo info)
    {
        m_inviter = info;

        NoticeMgr.Instance().NoticeInvite(info);
    }

    public InviterInfo GetInviterInfo()
    {
        return m_inviter;
    }

    public void ResetInviter()
    {
        m_inviter = null;
    }
}
