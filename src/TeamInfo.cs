/*
 * Plain data holders for a team and its members, with no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamPlayerInfo
{
    public ulong uPlayerID;
    public ushort uHeadIcon;
    public ushort uSex;
    public ushort uTeamIndex;
    public string strAccountName;
    public string strRoomName;
}

public class TeamInfo
{
    public ulong uTeamID;
    public string strTeamName;

    /// <summary>
    /// Members keyed by a ulong, the same type as uPlayerID.
    /// </summary>
    public Dictionary<ulong, TeamPlayerInfo> dicPlayerInfo = new Dictionary<ulong, TeamPlayerInfo>();
}
