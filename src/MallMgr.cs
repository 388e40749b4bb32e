/*
 * Holds the shop's sale entries received from the server, keyed by mall ID, with a reverse map
 * from item ID to mall ID. The query methods combine an entry's lable, whether the account already
 * owns the skin, and the server timestamp. Lable 1 marks a discount; lable 2 marks a limited-time
 * sale that becomes out-of-print after it ends. The notice checks apply these predicates to every
 * entry.
 */
using System.Collections.Generic;

public class SaleProduct
{
    /// <summary>
    /// 和策划表中的ID相同
    /// </summary>
    public short id;
    /// <summary>
    /// 0为打折，1为限时
    /// </summary>
    public short type;

    /// <summary>
    /// 皮肤ID，相当于-ItemID
    /// </summary>
    public int itemID;

    /// <summary>
    /// 打折或者限时标签
    /// </summary>
    public short lable;

    /// <summary>
    /// 打折或者限时开始时间
    /// </summary>
    public uint timeStart;

    /// <summary>
    /// 打折或者限时结束时间
    /// </summary>
    public uint timeEnd;

    /// <summary>
    /// 钱类型
    /// </summary>
    public short moneyType;

    /// <summary>
    /// 价格，原价
    /// </summary>
    public int money;
}

/// <summary>
/// 商城周期管理器
/// 管理打折，限时销售
/// 只有号码等须知道周期销售的打折，限时销售或者过期销售
/// </summary>
public class MallMgr
{
    /// <summary>
    /// Created lazily by Instance(), which also runs Awake once on creation.
    /// </summary>
    private static MallMgr m_instance;

    /// <summary>
    /// 用MallID作为key
    /// </summary>

    private Dictionary<int, SaleProduct> m_dicSaleProduct = new Dictionary<int, SaleProduct>();
    /// <summary>
    /// Maps item ID to mall ID. AddProduct writes it and only CleanData empties it.
    /// </summary>
    private Dictionary<int, int> m_dicItemToKey = new Dictionary<int, int>();
  

    public static MallMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new MallMgr();
            m_instance.Awake();
        }
        return m_instance;
    }


    private void Awake()
    {

    }

    public void AddProduct(int mallID, SaleProduct sp)
    {
        // A reused mallID overwrites the product. An itemID that was already mapped from a
        // different mallID is remapped to the latest mallID.
        if (m_dicSaleProduct.ContainsKey(mallID))
        {
            m_dicSaleProduct[mallID] =  sp;
            m_dicItemToKey[sp.itemID] = mallID;
        }
        else
        {
            m_dicSaleProduct.Add(mallID, sp);
            m_dicItemToKey[sp.itemID] = mallID;
        }
    }

    public void CleanData()
    {
        // 清理数据，上架的皮肤从协议刷新即可
        m_dicSaleProduct.Clear();
        m_dicItemToKey.Clear();
    }

    public bool IsHasSkin(int itemID)
    {
        return m_dicItemToKey.ContainsKey(itemID);
    }

    /// <summary>
    /// Returns 0 when the item has no sale entry.
    /// </summary>
    public int GetMallIDWithItemID(int itemID)
    {
        if (m_dicItemToKey.ContainsKey(itemID))
        {
            return m_dicItemToKey[itemID];
        }
        return 0;
    }


    public SaleProduct GetSaleProduct(int id)
    {
        if (m_dicSaleProduct.ContainsKey(id))
        {
            return m_dicSaleProduct[id];
        }
        return null;
    }

    /// <summary>
    /// 是否打折周期销售，时间合法
    /// 包括自己是否拥有此皮肤，由于自己拥有此皮肤，由于周期销售打折时自己拥有，则不提示只有首杯为打折价，后期购买一律制定原价
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsDiscountValued(int id)
    {
        if (m_dicSaleProduct.ContainsKey(id))
        {
            var sp = m_dicSaleProduct[id];
            // Only lable 1 counts as a discount, and a skin the account owns never shows it. The
            // time window excludes both ends: with start 100 and end 200, the result is true at
            // 150 but false at 100 or 200.
            if (sp.lable == 1)
            {
                if (AccountInfoMgr.Instance().IsHasSkin(sp.itemID))
                {
                    return false;
                }

                return TimeSynchronization.ServerTimestamp < sp.timeEnd && TimeSynchronization.ServerTimestamp > sp.timeStart;
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// 是否过期销售，过期销售，皮肤价格变成盒蛋价格
    /// </summary>
    public bool IsOutPrint(int nMallID)
    {
        // Out-of-print requires lable 2, a skin not owned, a server time strictly past timeEnd,
        // and a skin table row whose limitsale is above 0. At exactly timeEnd, neither this check
        // nor IsTimeLimitAndValued is true.
        if (m_dicSaleProduct.ContainsKey(nMallID))
        {
            var sp = m_dicSaleProduct[nMallID];
            if (sp.lable == 1)
            {
                return false;
            }
            else if (sp.lable == 2)
            {
                if (AccountInfoMgr.Instance().IsHasSkin(sp.itemID))
                {
                    return false;
                }

                var proto = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(sp.itemID) as Protoskin;
                
                return TimeSynchronization.ServerTimestamp > sp.timeEnd && proto.limitsale>0;
            }

            return false;
        }
        return false;
    }

    /// <summary>
    /// 是否限时内销售
    /// 包括题是自己是否拥有此皮肤，玩家没有，变成可以购买
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsTimeLimitAndValued(int id)
    {
        if (m_dicSaleProduct.ContainsKey(id))
        {
            var sp = m_dicSaleProduct[id];
            // Uses the same exclusive time window as the discount check, but applies to lable 2
            // entries.
            if (sp.lable == 1)
            {
                return false;
            }

            if (sp.lable == 2)
            {
                if (AccountInfoMgr.Instance().IsHasSkin(sp.itemID))
                {
                    return false;
                }

                return TimeSynchronization.ServerTimestamp < sp.timeEnd && TimeSynchronization.ServerTimestamp > sp.timeStart;
            }

            return false;
        }
        return false;
    }

    /// <summary>
    /// Returns true as soon as any entry is a live limited-time sale. CheckDiscountTimeNotice does
    /// the same for discounts.
    /// </summary>
    public bool CheckLimitTimeNotice()
    {
        foreach (var item in m_dicSaleProduct)
        {
            if (IsTimeLimitAndValued(item.Key))
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckDiscountTimeNotice()
    {
        foreach (var item in m_dicSaleProduct)
        {
            if (IsDiscountValued(item.Key))
            {
                return true;
            }
        }
        return false;
    }

}
