/*
 * Data holders for the relation feature. RelationInfo carries one related role's profile and
 * status, while RequesetRelation bundles a paged query's type, ordering and load-limit flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class RelationInfo
{
    public ulong m_lRoleID;
    public string m_strRelationName;
    public byte m_bSex;
    public ulong m_lRelationTime;
    public ushort m_uIconID;//图片id
    public ushort m_uGrade;//等级
    public uint m_uStar;//明星值
    public uint m_uConcer;
    public uint m_uFansNum;
    public uint m_uDistance;
    public ushort m_uShieldTime;
    public ushort m_isBoth;
    public string m_lastDynamic;

    public byte m_gameState;
}

public class RequesetRelation
{
    public uint uPageInSeg;
    public RelationType eType;
    public RelationOrderType rot;
    public bool bLoadLimit;
    /// <summary>
    /// Callback that receives the resulting list of RelationInfo entries.
    /// </summary>
    public System.Action<List<RelationInfo>> action;
}
