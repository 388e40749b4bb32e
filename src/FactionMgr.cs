using System.Collections.Generic;

/// <summary>
/// Factions (teams) of the room, from the team_faction table and the room's players.
/// </summary>
public static class FactionMgr
{
    // "[faction]name"; a player without a faction (0 or not in the table) keeps the bare name.
    public static string GetFactionString(ushort factionID, string strName)
    {
        if (factionID == 0)
        {
            return strName;
        }
        Prototeam_faction proto = Singleton<ProtoManager>.instance.ProtoFactionTable.get((short)factionID);
        if (proto == null)
        {
            return strName;
        }
        return "[" + proto.name + "]" + strName;
    }

    /// <summary>
    /// The factions present in the room, heaviest first (sum of their players' weight).
    /// </summary>
    public static List<FactionInfo> GetFactionRankList()
    {
        Dictionary<ushort, FactionInfo> dic = new Dictionary<ushort, FactionInfo>();
        foreach (KeyValuePair<ulong, RoomPlayer> kv in RoomPlayerMgr.Instance().GetAllRoomPlayer())
        {
            ushort uFaction = kv.Value.FactionID;
            if (uFaction == 0)
            {
                continue;
            }
            FactionInfo info;
            if (!dic.TryGetValue(uFaction, out info))
            {
                info = new FactionInfo();
                info.uID = uFaction;
                Prototeam_faction proto = Singleton<ProtoManager>.instance.ProtoFactionTable.get((short)uFaction);
                info.strName = proto != null ? proto.name : uFaction.ToString();
                dic.Add(uFaction, info);
            }
            info.uWeight += kv.Value.SumWeight;
        }
        List<FactionInfo> list = new List<FactionInfo>(dic.Values);
        list.Sort((a, b) => b.uWeight.CompareTo(a.uWeight));
        return list;
    }
}
