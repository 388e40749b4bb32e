/*
 * Keeps a per-RelationType cache of relation lists and answers paged requests from UI callbacks,
 * either from the cache or after asking ServerMsgMgr for a segment. A segment is uItemPerPage *
 * uPagePerSegment entries. Each request is inserted at the front of m_listRequest. SetRelations
 * and UpdateRelations store fetched data and then call HandleRequest, which slices the front
 * request's page from the cached list, sorts it, invokes its callback and dequeues it. Awake must
 * run first: it is the only place the singleton is set and the dictionary keys are created.
 */
using UnityEngine;  
using UnityEngine.UI;  
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class RelationshipMgr : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Awake, so Instance() returns null before that.
    /// </summary>
    static RelationshipMgr m_instance;
    /// <summary>
    /// With both defaults a segment is 6 * 20 = 120 entries, the unit requested from the server.
    /// </summary>
    public static uint uItemPerPage = 6;
    public static uint uPagePerSegment = 20;
    /// <summary>
    /// 1-based segment index last stored by SetRelations for this type; 0 means none stored yet.
    /// RequestRelations compares against it to decide on a cache hit.
    /// </summary>
    uint m_nIndex_FollowSegment = 0;
    uint m_nIndex_FocusedSegment = 0;

    public static RelationshipMgr Instance()
    { 
        return m_instance;
    }

	void Awake()
	{
        m_instance = this;
        // Creates an empty list for RelationType values 0 through 3, so the dictionary lookups
        // elsewhere do not throw KeyNotFoundException.
        for (int i = 0; i < 4; i++)
        {
            m_dicAllRelations.Add((RelationType)i, new List<RelationInfo>());
        }
    }

    public long RelationFocused
    {
        get
        {
            return m_lRelationFocused;
        }
        set
        {            
            m_lRelationFocused = value;
        }
    }

    public long RelationFollow
    {
        get
        {
            return m_lRelationFollow;
        }
        set
        {
            m_lRelationFollow = value;
        }
    }

    /// <summary>
    /// Follow and Focused return the totals set through the properties, not the cached list size.
    /// Search counts the current search results. Enemy and any other value give 0.
    /// </summary>
    public long RelationCount(RelationType type)
    {
        switch (type)
        {
            case RelationType.RelationType_Follow:
                return RelationFollow;
            case RelationType.RelationType_Focused:
                return RelationFocused;
            case RelationType.RelationType_Enemy:
                return 0;
            case RelationType.RelationType_Search:
                return m_dicAllRelations[type].Count;
        }
        return 0;
    }

    long m_lRelationFocused = 0;
    long m_lRelationFollow = 0;
    bool m_bHasNewFans = false;
    public bool HasNewFans
    {
        get
        {
            return m_bHasNewFans;
        }
        set
        {
            m_bHasNewFans = value;
        }
    }

    // Use this for initialization  
    void Start()
    {
    }

    public bool CheckNew()
    {
        return HasNewFans;
    }

    public void ResetData()
    {
        // Empties the lists but keeps the keys, the segment indices and the totals.
        for (int i = 0; i < 4; i++)
        {
            m_dicAllRelations[(RelationType)i].Clear();
        }
    }

    public void SetRelations(RelationType rt, List<RelationInfo> listR, uint uStartID, uint uDataNum)
    {
        // Maps a start offset to a 1-based segment. For example, uStartID 240 gives 240 / 6 = 40,
        // then 40 / 20 = 2, then + 1 = 3. This matches PassRequestToServer, which sends start (3 -
        // 1) * 120 = 240.
        uint segment = uStartID / RelationshipMgr.uItemPerPage / RelationshipMgr.uPagePerSegment + 1;


        if (rt == RelationType.RelationType_Focused)
        {
            m_nIndex_FocusedSegment = segment;
        }
        else if (rt == RelationType.RelationType_Follow)
        {
            m_nIndex_FollowSegment = segment;
        }
        
        // If uDataNum > 0 but listR is empty, the old cached list stays. A non-empty listR is
        // stored by reference, replacing the old list.
        if(uDataNum > 0)
        {
            if (listR.Count > 0)
            {
                m_dicAllRelations[rt] = listR;
            }
        }
        else
        {
            m_dicAllRelations[rt].Clear();
        }
        // Serves the newest pending request with the data just stored.
        HandleRequest();
    }

    /// <summary>
    /// Replaces cached entries that have the same m_lRoleID, keeping their position. Ids not found
    /// are only logged, never added.
    /// </summary>
    public void UpdateRelations(RelationType rt, List<RelationInfo> listR)
    {
        if (listR.Count > 0)
        {

            for (int i = 0; i < listR.Count; i++)
            {
                RelationInfo info = m_dicAllRelations[rt].Find(o => o.m_lRoleID == listR[i].m_lRoleID);
                if (info != null)
                {                    
                    int index = m_dicAllRelations[rt].IndexOf(info);
                    m_dicAllRelations[rt][index] = listR[i];
                }
                else
                {
                    Debug.LogError("update relation can not find player id is " + listR[i].m_lRoleID);
                }
            }
        }
        HandleRequest();
    }

    /// <summary>
    /// Removes only the first match from the follow list. RelationFollow is left unchanged.
    /// </summary>
    public void DelAttention(ulong uPlayerID)
    {
        RelationType rt = RelationType.RelationType_Follow;
        var list = m_dicAllRelations[rt];
        RelationInfo info = list.Find(o => o.m_lRoleID == uPlayerID);
        if (info != null)
        {
            list.Remove(info);
        }
    }

    /// <summary>
    /// Orders ascending by m_gameState; entries with equal states compare as 0.
    /// </summary>
    int CompareWithRelationOrder(RelationInfo a, RelationInfo b)
    {
        if (a.m_gameState > b.m_gameState)
        {
            return 1;
        }
        else if (a.m_gameState < b.m_gameState)
        {
            return -1;
        }        
        else
        {
            return 0;
        }
    }

    Dictionary<RelationType, List<RelationInfo>> m_dicAllRelations = new Dictionary<RelationType,List<RelationInfo>>();
    List<RequesetRelation> m_listRequest = new List<RequesetRelation>();

    /// <summary>
    /// Serves just one request per call, the one at index 0. Because requests are inserted at the
    /// front, the newest is answered first and older ones wait for later calls.
    /// </summary>
    void HandleRequest()
    {
        if(m_listRequest.Count < 1)
        {
            return;
        }

        RequesetRelation request = m_listRequest[0];
        List<RelationInfo> listInfo = new List<RelationInfo>();

        // With bLoadLimit only one page is returned; otherwise up to a full segment from the
        // page's offset. For example, uPageInSeg 2 gives indices 12..17, or 12..131, both cut off
        // at the list's end.
        if (request.bLoadLimit)
        {
            for (int j = 0; j < uItemPerPage; j++)
            {
                if (j + request.uPageInSeg * uItemPerPage < m_dicAllRelations[request.eType].Count)
                {
                    listInfo.Add(m_dicAllRelations[request.eType][(int)(j + request.uPageInSeg * uItemPerPage)]);
                }
                else
                {
                    break;
                }
            }
        }
        else
        {
            for (int j = 0; j < uItemPerPage * uPagePerSegment; j++)
            {
                if (j + request.uPageInSeg * uItemPerPage < m_dicAllRelations[request.eType].Count)
                {
                    listInfo.Add(m_dicAllRelations[request.eType][(int)(j + request.uPageInSeg * uItemPerPage)]);
                }
                else
                {
                    break;
                }
            }
        }
        
        // Sorting happens after slicing, so the order holds only within the returned page.
        listInfo.Sort(CompareWithRelationOrder);
        request.action(listInfo);
        m_listRequest.Remove(request);
    }


    void PassRequestToServer(RelationType rt, uint uSegment)
    {
        // For example, uSegment 3 gives start 240 and num 120. Enemy and Search send nothing.
        uint start = (uSegment - 1) * uItemPerPage * uPagePerSegment; 
        uint num = uItemPerPage * uPagePerSegment;

        switch (rt)
        {
            case RelationType.RelationType_Focused:
                //fans
                ServerMsgMgr.Instance().RequestFansList(start, num, 0);
                break;
            case RelationType.RelationType_Follow:
                //attention
                ServerMsgMgr.Instance().RequestAttentionList(start, num, 0);
                break;
            case RelationType.RelationType_Enemy:
                break;
        }
    }

    /// <summary>
    /// Same offsets as PassRequestToServer, but passes 1 instead of 0 as the last argument.
    /// RequestNewRelationsState uses this one.
    /// </summary>
    void PassRequestToServerForceUpdate(RelationType rt, uint uSegment)
    {
        uint start = (uSegment - 1) * uItemPerPage * uPagePerSegment;
        uint num = uItemPerPage * uPagePerSegment;

        switch (rt)
        {
            case RelationType.RelationType_Focused:
                //fans         
                ServerMsgMgr.Instance().RequestFansList(start, num, 1);
                break;
            case RelationType.RelationType_Follow:
                //attention                
                ServerMsgMgr.Instance().RequestAttentionList(start, num, 1);
                break;
            case RelationType.RelationType_Enemy:
                break;
        }
    }

    /// <summary>
    /// Filters rt's cached list by case-sensitive substring match on m_strRelationName into the
    /// Search list. It then serves page 0 right away; bLoadLimit is not set here.
    /// </summary>
    public void RequestSearched(RelationType rt, RelationOrderType rot, string strName, System.Action<List<RelationInfo>> action)
    {
        List<RelationInfo> list = m_dicAllRelations[rt];
        m_dicAllRelations[RelationType.RelationType_Search].Clear();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_strRelationName.Contains(strName))
            {
                m_dicAllRelations[RelationType.RelationType_Search].Add(list[i]);
            }
        }

        RequesetRelation request = new RequesetRelation();
        request.action = action;
        request.eType = RelationType.RelationType_Search;
        request.rot = rot;
        request.uPageInSeg = 0;
        m_listRequest.Insert(0, request);
        HandleRequest();
    }

    public void RequestNewRelationsState(bool bLimitLoad, RelationType rt, RelationOrderType rot, uint uPage, System.Action<List<RelationInfo>> action)
    {
        // Ceiling of uPage / 20. For example, uPage 21 gives 1 + 1 = 2, and uPage 20 gives 1 + 0 =
        // 1.
        uint uSegment = uPage / uPagePerSegment + (uint)(uPage % uPagePerSegment == 0 ? 0 : 1);
            switch (rt)
            {
                case RelationType.RelationType_Focused:
                    // With 13 fans, 13 / 6 + 1 = 3 pages. A higher page invokes the callback with
                    // null and queues nothing.
                    uint maxPageFocus = (uint)RelationFocused / uItemPerPage + 1;
                    if (uPage > maxPageFocus)
                    {
                        action(null);
                        return;
                    }
                    RequesetRelation req = new RequesetRelation();
                    req.action = action;
                    req.eType = rt;
                    req.bLoadLimit = bLimitLoad;
                    req.rot = rot;
                    // 0-based page within the segment. For example, uPage 21 gives 20 % 20 = 0.
                    req.uPageInSeg = (uPage- 1) % uPagePerSegment;
                    m_listRequest.Insert(0, req);
                    // Always asks the server, even if the segment is cached. The queued request is
                    // answered once SetRelations or UpdateRelations runs.
                    PassRequestToServerForceUpdate(rt, uSegment);
                    break;
                case RelationType.RelationType_Follow:
                    uint maxPageFollow = (uint)RelationFollow / uItemPerPage + 1;
                    if (uPage > maxPageFollow)
                    {
                        action(null);
                        return;
                    }

                    RequesetRelation req2 = new RequesetRelation();
                    req2.action = action;
                    req2.eType = rt;
                    req2.bLoadLimit = bLimitLoad;
                    req2.rot = rot;
                    req2.uPageInSeg = (uPage - 1) % uPagePerSegment;
                    m_listRequest.Insert(0, req2);
                    PassRequestToServerForceUpdate(rt, uSegment);
                    break;
                case RelationType.RelationType_Enemy:
                    break;
                case RelationType.RelationType_Search:
                    RequesetRelation req3 = new RequesetRelation();
                    req3.action = action;
                    req3.eType = rt;
                    req3.bLoadLimit = bLimitLoad;
                    req3.rot = rot;
                    // Search pages are not reduced modulo the segment length. They index the whole
                    // search list and are served at once.
                    req3.uPageInSeg = uPage - 1;
                    m_listRequest.Insert(0, req3);
                    HandleRequest();
                    break;
            }
    }

    public void RequestRelations(bool bLimitLoad, RelationType rt, RelationOrderType rot, uint uPage, System.Action<List<RelationInfo>> action)
    {        
        uint uSegment = uPage / uPagePerSegment + (uint)(uPage % uPagePerSegment == 0 ? 0 : 1);
        switch (rt)
        {
            case RelationType.RelationType_Focused:
                // Opening the fans list clears the new-fans flag.
                HasNewFans = false;
                uint maxPageFocus = (uint)RelationFocused / uItemPerPage + 1;
                if (uPage > maxPageFocus)
                {
                    action(null);
                    return;
                }
                RequesetRelation request = new RequesetRelation();
                request.action = action;
                request.eType = rt;
                request.rot = rot;
                request.bLoadLimit = bLimitLoad;
                request.uPageInSeg = (uPage - 1) % uPagePerSegment;
                m_listRequest.Insert(0, request);
                // Served from the cache only when this segment is the one last stored and the page
                // is neither the first nor the last of the segment. For example, uPage 5 gives
                // segment 1 and page-in-segment 4, a local hit if segment 1 is cached. uPage 1
                // (page-in-segment 0) always goes to the server.
                if (uSegment == m_nIndex_FocusedSegment && request.uPageInSeg != 0 && request.uPageInSeg != (uPagePerSegment-1))
                {
                    HandleRequest();
                }
                else
                {
                    PassRequestToServer(rt, uSegment);
                }
                break;
            case RelationType.RelationType_Follow:
                uint maxPageFollow = (uint)RelationFollow / uItemPerPage + 1;
                if (uPage > maxPageFollow)
                {
                    action(null);
                    return;
                }
                RequesetRelation request2 = new RequesetRelation();
                request2.action = action;
                request2.eType = rt;
                request2.bLoadLimit = bLimitLoad;
                request2.rot = rot;
                request2.uPageInSeg = (uPage - 1) % uPagePerSegment;
                m_listRequest.Insert(0, request2);
                // Same cache rule as the Focused case, using the follow segment index.
                if (uSegment == m_nIndex_FollowSegment && request2.uPageInSeg != 0 && request2.uPageInSeg != (uPagePerSegment - 1))
                {
                    HandleRequest();
                }
                else
                {
                    PassRequestToServer(rt, uSegment);
                }
                break;
            // Enemy queues nothing, so the callback is never invoked.
            case RelationType.RelationType_Enemy:
                break;
            case RelationType.RelationType_Search:
                RequesetRelation request3 = new RequesetRelation();
                request3.action = action;
                request3.eType = rt;
                request3.bLoadLimit = bLimitLoad;
                request3.rot = rot;
                request3.uPageInSeg = uPage - 1;
                m_listRequest.Insert(0, request3);
                HandleRequest();
                break;
        }
    }
}
