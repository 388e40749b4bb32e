/*
 * Keeps a table of evolution stages keyed by id, where each entry's tid names the next stage and a
 * tid of -1 marks the last stage. The single instance is built on first call to Instance, which
 * fills the table from ProtoManager's evolution table. The lookup methods read one entry directly.
 * The OwnerUp methods walk the chain from an id through successive tids and ask ItemsMgr or
 * AccountInfoMgr whether any later stage is owned. GetSkinUpLevelID and GetClothesUpLeveID return
 * the first owned later stage instead. Every walk gives up after 100 steps and logs an error, so a
 * cyclic table cannot hang the caller.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 专属进化
/// </summary>
public class  EvolutionMgr 
{
    /// <summary>
    /// Created lazily by Instance; the class is not a MonoBehaviour, so Awake is called by hand
    /// there.
    /// </summary>
    static EvolutionMgr m_instance = null;

    /// <summary>
    /// Starts empty and is replaced in Awake by the dictionary that the proto table returns.
    /// </summary>
    Dictionary<int, Protoevolution> m_data = new Dictionary<int, Protoevolution>();

    public static EvolutionMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new EvolutionMgr();
            m_instance.Awake();
        }
        return m_instance;
    }

    void Awake()
    {
        m_data = Singleton<ProtoManager>.instance.ProtoEvolutionTable.get();
    }

    /// <summary>
    /// 得到进化物体id 
    /// </summary>
    /// <param name="sID">装备id</param>
    /// <returns></returns>
    public int GetNextID(int sID)
    {
        // Unknown ids give 0, which differs from the -1 that marks a last stage.
        if (m_data.ContainsKey(sID))
        {
            return m_data[sID].tid;
        }
        return  0;
    }

    public Protoevolution GetEvolutionInfo(int sID)
    {
        if (m_data.ContainsKey(sID))
        {
            return m_data[sID];
        }
        return null;
    }
    public bool Has(int id)
    {
        return m_data.ContainsKey(id);
    }

    public bool IsLevelMax(int id)
    {
        if (m_data.ContainsKey(id))
        {
            // Ids missing from the table also give false, so false does not prove that a further
            // stage exists.
            return m_data[id].tid == -1;
        }
        return false;
    }

    public bool IsEvolutionTarget(int id)
    {
        bool ret = false;

        // Linear scan over every entry, true as soon as any entry evolves into id.
        foreach(KeyValuePair<int ,Protoevolution> var in m_data)
        {
            if(var.Value.tid == id)
            {
                return true;
            }
        }
        return ret;
    }
    /// <summary>
    /// 判断玩家是否拥有某装备 进化与否牵扯得到
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool OwnerUpObject(int id)
    {
        if (m_data.ContainsKey(id))
        {
            // Collects every stage after id, ending with the tid that left the table; for
            // 1001→1002, 1002→1003 and no 1003 entry it holds [1002, 1003], and id itself is never
            // counted.
            List<int> str = new List<int>();

            int temp = id;
            int loop = 0;
            
            while (m_data.ContainsKey(temp))
            {
                int next = m_data[temp].tid;
                str.Add(next);
                temp = m_data[temp].tid;
                ++loop;
                // Stops after 100 steps, so a chain that loops back on itself returns false
                // instead of spinning forever.
                if(loop > 99)
                {
                    Debugger.LogError("find next obj dead while with id is " +id);
                    return false;
                }
            }

            int count = 0;

            for(int i = 0; i < str.Count; ++i)
            {
                // Sums item counts over the whole later chain; owning any one later stage makes
                // the result true.
                count = count + ItemsMgr.Instance().GetItemCount(str[i]);
            }
            return count > 0; 
        }
        return false;
    }

    /// <summary>
    /// 皮肤升阶查询
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool OwnerUpSkin(int id)
    {
        if (m_data.ContainsKey(id))
        {
            List<int> str = new List<int>();

            int temp = id;
            int loop = 0;
            while (m_data.ContainsKey(temp))
            {
                int next = m_data[temp].tid;
                str.Add(next);
                temp = m_data[temp].tid;
                ++loop;
                if (loop > 99)
                {
                    Debugger.LogError("find next obj dead while with id is " + id);
                    return false;
                }
            }

            int count = 0;
            for (int i = 0; i < str.Count; ++i)
            {
                // Counts owned skins among the later stages; the exact count is not used, only
                // whether it is above zero.
                if (AccountInfoMgr.Instance().IsHasSkin(str[i]))
                {
                    ++count;
                }
            }

            return count > 0;
        }
        return false;
    }
    public int GetSkinUpLevelID(int nID)
    {
        if(m_data.ContainsKey(nID))
        {
            int temp = nID;
            int loop = 0;
            // Returns the owned stage nearest to nID, not the furthest one: with 1→2→3 and both 2
            // and 3 owned, the result is 2.
            while (m_data.ContainsKey(temp))
            {
                int next = m_data[temp].tid;
                if(AccountInfoMgr.Instance().IsHasSkin((int)next))
                {
                    // The owned stage id is returned at full int width.
                    return next;
                }
                temp = m_data[temp].tid;
                ++loop;
                if (loop > 99)
                {
                    Debugger.LogError("find next obj dead while with id is " + nID);
                    // A chain longer than 100 steps yields 0, the same value as "nothing owned".
                    return 0;
                }
            }
        }
        return 0;
    }

    //得到衣服最终用的那一件
    public short GetClothesUpLeveID(short sID)
    {
        if (m_data.ContainsKey(sID))
        {
            int temp = sID;
            int loop = 0;
            while (m_data.ContainsKey(temp))
            {
                int next = m_data[temp].tid;
                // The stage id is cast to ushort for the ownership check and to short for the
                // result, so only ids that fit those widths keep their value.
                if (AccountInfoMgr.Instance().HasClothes((ushort)next))
                {
                    return (short)next;
                }
                temp = m_data[temp].tid;
                ++loop;
                if (loop > 99)
                {
                    Debugger.LogError("find next obj dead while with id is " + sID);
                    return 0;
                }
            }
        }
        return 0;
    }

    public bool OwnerUpClothes(int id)
    {
        if (m_data.ContainsKey(id))
        {
            List<int> str = new List<int>();

            int temp = id;
            int loop = 0;
            while (m_data.ContainsKey(temp))
            {
                int next = m_data[temp].tid;
                str.Add(next);
                temp = m_data[temp].tid;
                ++loop;
                if (loop > 99)
                {
                    Debugger.LogError("find next obj dead while with id is " + id);
                    return false;
                }
            }

            int count = 0;
            for (int i = 0; i < str.Count; ++i)
            {
                // Same chain walk as OwnerUpObject, but ownership is a clothes check per stage
                // rather than an item count.
                if (AccountInfoMgr.Instance().HasClothes((ushort)str[i]) )
                {
                    ++count;
                }
            }
            return count > 0;
        }
        return false;
    }
}
