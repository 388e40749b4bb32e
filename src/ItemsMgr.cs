/*
 * Lazy singleton that keeps the player's item counts by prototype id and answers item questions
 * against the tables in Singleton<ProtoManager>. InitMyItems loads the counts in bulk and
 * UpdateItem changes one at a time; UpdateItem is the only place that raises m_evnetMyItemChange.
 * GetItemData treats ids above 10000 as skins and builds a temporary item from the skin table. The
 * synthesis and evolution checks compare each required id and amount with the stored counts. The
 * GetCan... methods filter the recipe tables with those checks, plus ownership tests from
 * AccountInfoMgr and EvolutionMgr.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemsMgr
{
    public delegate void EventMyItemChange();

    private static ItemsMgr m_instance;
    public EventMyItemChange m_evnetMyItemChange;
    /// <summary>
    /// Maps item prototype id to the count held. A missing id and a stored zero both read as 0
    /// through GetItemCount.
    /// </summary>
    private Dictionary<int, int> m_dicMyItem = new Dictionary<int, int>();

    public ItemsMgr()
    {

    }

    /// <summary>
    /// CompareByShowItem reads m_instance directly, so this must have run once before any sorting
    /// with it.
    /// </summary>
    public static ItemsMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new ItemsMgr();
            m_instance.Awake();
        }
        return m_instance;
    }

    void Awake()
    {

    }

    public void Init()
    {

    }

    /// <summary>
    /// Sorts by sortid ascending and breaks ties by id. For example, two items with sortid 2 and
    /// ids 5 and 7 give -1, so id 5 comes first.
    /// </summary>
    public static int CompareByItem(Protoitem itemA, Protoitem itemB)
    {
        if (itemA.sortid < itemB.sortid)
        {
            return -1;
        }
        else if (itemA.sortid > itemB.sortid)
        {
            return 1;
        }

        return itemA.id < itemB.id ? -1 : 1;
    }

    /// <summary>
    /// Both ids go through GetItemData, so skins sort by the sortid set there. Permanent skins (-3)
    /// come ahead of limited-time ones (-1).
    /// </summary>
    public static int CompareByShowItem(ShowItem showA, ShowItem showB)
    {
        Protoitem itemA = m_instance.GetItemData(showA.nID);
        Protoitem itemB = m_instance.GetItemData(showB.nID);

        return CompareByItem(itemA, itemB);
    }

    /// <summary>
    /// 获取物品的任何信息
    /// 若id大于10000，为皮肤，需要换算
    /// </summary>
    public Protoitem GetItemData(int nID)
    {
        // Example: id 10005 reads skin 5, and the built item keeps id 10005. A new Protoitem is
        // made on every call, so changes to it are not kept.
        if (nID > 10000)
        {
            Protoitem item = new Protoitem();
            Protoskin skin = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(nID - 10000);

            item.id = nID;
            item.icon = skin.icon;
            item.name = skin.name;
            item.info = string.Empty;
            item.price = skin.price;
            // A positive skin limit_time marks the item as time limited with quality 2. Otherwise
            // it gets quality 3.
            if (skin.limit_time > 0)
            {
                item.time_limit = 1;
                item.quality = 2;
                item.sortid = -1;
            }
            else
            {
                item.time_limit = 0;
                item.quality = 3;
                item.sortid = -3;
            }
            item.type = 0;
            return item;
        }

        return Singleton<ProtoManager>.instance.ProtoItemTable.get(nID);
    }
    public Dictionary<int, Protoitem> GetAllItemData()
    {
        return Singleton<ProtoManager>.instance.ProtoItemTable.get();
    }
    /// <summary>
    /// None yields null. Count returns the stored dictionary itself, so callers can change stored
    /// counts through it. Any other type gets a new dictionary of owned items with a positive count
    /// whose table type matches.
    /// </summary>
    public Dictionary<int, int> GetItemsID(ItemType eType)
    {
        if (eType == ItemType.eItemType_None)
        {
            return null;
        }
        if (eType == ItemType.eItemType_Count)
        {
            return m_dicMyItem;
        }

        Dictionary<int, Protoitem> allItem = Singleton<ProtoManager>.instance.ProtoItemTable.get();

        Dictionary<int, int> dicRst = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> pair in m_dicMyItem)
        {
            if (pair.Value > 0)
            {
                if (allItem[pair.Key].type == (int)eType)
                {
                    dicRst.Add(pair.Key, pair.Value);
                }
            }
        }
        return dicRst;
    }
    public int GetItemCount(int nID)
    {
        if (m_dicMyItem.ContainsKey(nID))
        {
            return m_dicMyItem[nID];
        }
        return 0;
    }
    /// <summary>
    /// Replaces all counts without raising the change event. A protoid repeated in data makes
    /// Dictionary.Add throw.
    /// </summary>
    public void InitMyItems(List<msg_class.itemdata> data)
    {
        m_dicMyItem.Clear();
        foreach (msg_class.itemdata item in data)
        {
            m_dicMyItem.Add((int)item.protoid, (int)item.num);
        }
    }
    public void ClearMyItems()
    {
        m_dicMyItem.Clear();
    }
    /// <summary>
    /// Sets the count to nNum rather than adding to it. Listeners are told after every call, even
    /// when the value did not change.
    /// </summary>
    public void UpdateItem(int nID, int nNum)
    {
        if (m_dicMyItem.ContainsKey(nID))
        {
            m_dicMyItem[nID] = nNum;
        }
        else
        {
            m_dicMyItem.Add(nID, nNum);
        }

        if (m_evnetMyItemChange != null)
        {
            m_evnetMyItemChange();
        }
    }
    /// <summary>
    /// Keeps recipes of the given type that the player can afford. Inside the switch, continue
    /// moves on to the next recipe, so only entries that pass the ownership tests reach
    /// listRst.Add.
    /// </summary>
    public List<int> GetCanSynthesisWithType(int nSynType)
    {
        List<int> listRst = new List<int>();
        Dictionary<int, Protosynthesis> dic = Singleton<ProtoManager>.instance.ProtoSynthesisTable.get();
        foreach (KeyValuePair<int, Protosynthesis> pair in dic)
        {
            if (pair.Value.ttype == nSynType)
            {
                if (CanSynthsisItem(pair.Key))
                {
                    switch (nSynType)
                    {
                        // Type 1 drops skins the player already has or that EvolutionMgr reports
                        // as owned through an upgrade.
                        case 1:
                            //皮肤的是否已经有了
                            if (AccountInfoMgr.Instance().IsHasSkin(pair.Key))
                            {
                                continue;
                            }
                            if (EvolutionMgr.Instance().OwnerUpSkin(pair.Key))
                            {
                                continue;
                            }
                            break;
                        default:
                            //配饰的是否有了同样部位的配饰
                            if (AccountInfoMgr.Instance().HasClothes((ushort)pair.Key))
                            {
                                continue;
                            }
                            if (EvolutionMgr.Instance().OwnerUpClothes(pair.Key))
                            {
                                continue;
                            }
                            break;
                    }

                    listRst.Add(pair.Key);
                }
            }
        }
        return listRst;
    }

    /// <summary>
    /// Ownership is checked first, so only things the player already has are offered. After that,
    /// entries with tid -1 are dropped, and the type must match and the cost must be affordable.
    /// </summary>
    public List<int> GetCanEvolutionWithType(int nEvoType)
    {
        List<int> listRst = new List<int>();
        Dictionary<int, Protoevolution> dic = Singleton<ProtoManager>.instance.ProtoEvolutionTable.get();
        foreach (KeyValuePair<int, Protoevolution> pair in dic)
        {
            switch (nEvoType)
            {
                case 1:
                    {
                        if (!AccountInfoMgr.Instance().IsHasSkin(pair.Key))
                        {
                            continue;
                        }
                    }
                    break;
                default:
                    {
                        if (!AccountInfoMgr.Instance().HasClothes((ushort)pair.Key))
                        {
                            continue;
                        }
                    }
                    break;
            }
            if (pair.Value.tid == -1)
            {
                continue;
            }
            if (pair.Value.ttype == nEvoType)
            {
                if (CanEvolutionItem(pair.Key))
                {
                    listRst.Add(pair.Key);
                }
            }
        }
        return listRst;
    }



    /// <summary>
    /// needsid and needsnum are parallel lists. For example, [3,8] with [2,1] needs at least 2 of
    /// item 3 and 1 of item 8. An id the player lacks fails just like a short count.
    /// </summary>
    public bool CanSynthsisItem(int nID)
    {
        if (nID == 0)//金币没这功能
        {
            return false;
        }
        Protosynthesis psp = SynthesisMgr.Instance().GetSynthesisInfo(nID);
        if (psp == null)
        {
            return false;
        }
        for (int i = 0; i < psp.needsid.Count; ++i)
        {
            if (!m_dicMyItem.ContainsKey(psp.needsid[i]))
            {
                return false;
            }
            if (m_dicMyItem[psp.needsid[i]] < psp.needsnum[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same cost test as CanSynthsisItem, but run over evolution data. Entries with tid -1 never
    /// qualify.
    /// </summary>
    public bool CanEvolutionItem(int nID)
    {
        if (nID == 0)
        {
            return false;
        }
        Protoevolution pE = EvolutionMgr.Instance().GetEvolutionInfo(nID);
        if (pE == null)
        {
            return false;
        }
        if (pE.tid == -1)
        {
            return false;
        }
        for (int i = 0; i < pE.needsid.Count; ++i)
        {
            int nConsumeItemID = pE.needsid[i];
            if (!m_dicMyItem.ContainsKey(nConsumeItemID))
            {
                return false;
            }
            if (m_dicMyItem[nConsumeItemID] < pE.needsnum[i])
            {
                return false;
            }
        }
        return true;
    }

    //专门用来获取皮肤的虚拟的solditem
    public Protoitem GetVirtulItemWithSkinID(int nID)
    {
        // Builds the same skin item as GetItemData but skips the id > 10000 test, so nID must
        // already carry the 10000 offset.
        Protoitem item = new Protoitem();
        Protoskin skin = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(nID - 10000);

        item.id = nID;
        item.icon = skin.icon;
        item.name = skin.name;
        item.info = string.Empty;
        item.price = skin.price;
        if (skin.limit_time > 0)
        {
            item.time_limit = 1;
            item.quality = 2;
            item.sortid = -1;
        }
        else
        {
            item.time_limit = 0;
            item.quality = 3;
            item.sortid = -3;
        }
        // The sortid chosen in the branch above is replaced here by the skin's type, so items from
        // this method sort by skin type.
        item.sortid = skin.type;
        item.type = 0;
        return item;
    }
}
