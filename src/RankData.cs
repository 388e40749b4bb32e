using UnityEngine;

/// <summary>
/// Fields shared by every leaderboard row. The subclasses add either grade and stars or eat counts.
/// </summary>
public class RankDataBase
{
    public ushort uRankNo; //nowno
    public ulong uRoleID; //roleid
    public ushort uIconID; //iconid
    public string strName; //name
}

public class RankGrade : RankDataBase
{
    public ushort uGrade; //rankgrade
    public ushort uStar; //rankstar
}
public class RankEat : RankDataBase
{
    public ushort uAddnum; //addnum
    public ushort uTotalnum; //totalnum
}
