/*
 * Shows or hides notice markers attached under UI transforms according to caller-supplied
 * callbacks. InitRes loads the marker prefabs into fields. RegisterFocusNotice clones one prefab
 * per handle, and RegisterFocusSelectNotice clones three variants, with both drawing IDs from one
 * shared counter. CheckStart runs DoCheck every second through Timer to re-evaluate every handle.
 * CheckEnd destroys all markers, clears both tables, resets the counter and stops the timer.
 * Registering needs the prefabs that InitRes delivers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A single marker object whose visibility follows funCheck's boolean result.
/// </summary>
public class FocusHandle
{
    public uint uID;
    public GameObject gObj;
    public FunctionCheck funCheck;
}

/// <summary>
/// Holds three marker variants; funSelect returns 1-3 to show that variant, or 0 to show none.
/// </summary>
public class FocusSelectHandle
{
    public uint uID;
    public List<GameObject> listObj = new List<GameObject>();
    public FunctionSelelect funSelect;
}

public class FocusMgr
{
    private static FocusMgr m_instance;
    /// <summary>
    /// Zero means no timer is registered.
    /// </summary>
    private int m_nTimerID;

    /// <summary>
    /// Shared by both dictionaries, so an ID lives in only one of them; IDs start at 1 and 0
    /// signals failure.
    /// </summary>
    private uint m_nHandleID = 0;

    private Object m_objResDot;

    private Object m_objResFunc;

    private Object m_objResGuide;

    private Object m_objResLimitBuy;

    private Object m_objResDiscount;

    private Object m_objEffect;

    private Object m_objResSelect1;

    private Object m_objResSelect2;

    private Object m_objResSelect3;

    private Dictionary<uint, FocusHandle> m_dicHandle = new Dictionary<uint, FocusHandle>();
    private Dictionary<uint, FocusSelectHandle> m_dicSelectHandle = new Dictionary<uint, FocusSelectHandle>();

    public static FocusMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new FocusMgr();
            m_instance.Awake();
        }

        return m_instance;
    }

    void Awake()
    {
    }

    public void InitRes()
    {
        // Each callback stores its prefab, so a type registered before its callback runs has a
        // null source.
        ResLoadMgr.Instance().LoadRes("focusnotice", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_objResDot = br.m_resObj;
        });

        ResLoadMgr.Instance().LoadRes("hotfuncnotice", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_objResFunc = br.m_resObj;
        });

        ResLoadMgr.Instance().LoadRes("tips", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_objResGuide = br.m_resObj;
        });

        ResLoadMgr.Instance().LoadRes("limitbuynotice", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_objResLimitBuy = br.m_resObj;
        });

        ResLoadMgr.Instance().LoadRes("discountnotice", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_objResDiscount = br.m_resObj;
        });

        ResLoadMgr.Instance().LoadRes("hotselect1", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_objResSelect1 = br.m_resObj;
        });

        ResLoadMgr.Instance().LoadRes("hotselect2", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_objResSelect2 = br.m_resObj;
        });

        ResLoadMgr.Instance().LoadRes("hotselect3", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_objResSelect3 = br.m_resObj;
        });

        ResLoadMgr.Instance().LoadRes("showeffect", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_objEffect = br.m_resObj;
        });
    }

    public void CheckStart()
    {
        // Removing the earlier timer keeps DoCheck from being scheduled twice when CheckStart is
        // called again.
        if(m_nTimerID != 0)
        {
            Timer.Instance().RemoveTimer(m_nTimerID);
            m_nTimerID = 0;
        }

        m_nTimerID = Timer.Instance().AddTimer(1f, true, () => { DoCheck(); }, eTimerType.eTimerType_Normal);
    }

    public void CheckEnd()
    {
        ResetRes();

        // Restarting at 0 means IDs issued after CheckEnd repeat ones handed out before it.
        m_nHandleID = 0;
        m_dicHandle.Clear();
        m_dicSelectHandle.Clear();
        if (m_nTimerID != 0)
        {
            Timer.Instance().RemoveTimer(m_nTimerID);
            m_nTimerID = 0;
        }
    }

    private void DoCheck()
    {
        // CheckHandle searches both tables by ID, and since IDs are unique across them, each
        // handle is evaluated once per tick.
        foreach(KeyValuePair<uint, FocusHandle> kvp in m_dicHandle)
        {
            if(kvp.Value != null)
                CheckHandle(kvp.Key);
        }
        foreach (KeyValuePair<uint, FocusSelectHandle> kvp in m_dicSelectHandle)
        {
            if (kvp.Value != null)
                CheckHandle(kvp.Key);
        }
    }

    public void ResetRes()
    {
        foreach(KeyValuePair<uint, FocusHandle> kvp in m_dicHandle)
        {
            if(kvp.Value != null && kvp.Value.gObj != null)
            {
                Object.Destroy(kvp.Value.gObj);
            }
        }
        m_dicHandle.Clear();

        foreach (KeyValuePair<uint, FocusSelectHandle> kvp in m_dicSelectHandle)
        {
            if (kvp.Value != null)
            {
                // Each select handle holds exactly three objects, as RegisterFocusSelectNotice
                // creates them.
                for (int i = 0; i < 3; i++)
                {
                    Object.Destroy(kvp.Value.listObj[i]);
                }
            }
        }
        m_dicSelectHandle.Clear();
    }

    public uint RegisterFocusNotice(Transform tfParent, FunctionCheck funCheck, FocusType eType)
    {
        // The counter advances before creation, so a failed registration still uses up an ID.
        m_nHandleID += 1;

        FocusHandle focusHandle = new FocusHandle();
        focusHandle.uID = m_nHandleID;

        GameObject gObj = null;
        switch (eType)
        {
            case FocusType.eFocusType_RedDot:
                gObj = Object.Instantiate(m_objResDot) as GameObject;
                break;
            case FocusType.eFocusType_HotFunc:
                gObj = Object.Instantiate(m_objResFunc) as GameObject;
                break;
            case FocusType.eFocusType_Guide:
                gObj = Object.Instantiate(m_objResGuide) as GameObject;
                break;
            case FocusType.eFocusType_LimitBuy:
                gObj = Object.Instantiate(m_objResLimitBuy) as GameObject;
                break;
            case FocusType.eFocusType_Discount:
                gObj = Object.Instantiate(m_objResDiscount) as GameObject;
                break;
            case FocusType.eFocusType_Effect:
                gObj = Object.Instantiate(m_objEffect) as GameObject;
                break;
            default:
                // An unlisted type leaves gObj null, so the method returns 0 and stores nothing.
                Debug.LogError("RegistError focusRes type is " + eType);
                break;
        }

        if (gObj == null)
        {
            return 0;
        }

        // The marker is reparented, then given unit scale and zero local position so it sits at
        // the parent's origin.
        gObj.transform.SetParent(tfParent);
        gObj.transform.localScale = Vector3.one;
        gObj.transform.localPosition = Vector3.zero;
        // It starts hidden; CheckHandle then decides whether it is visible.
        gObj.SetActive(false);

        focusHandle.gObj = gObj;
        focusHandle.funCheck = funCheck;
        m_dicHandle.Add(m_nHandleID, focusHandle);

        // Evaluating at once shows the right state before the first timer tick.
        CheckHandle(m_nHandleID);

        return m_nHandleID;
    }

    public uint RegisterFocusSelectNotice(Transform tfParent, FunctionSelelect funcSelect)
    {
        m_nHandleID += 1;

        FocusSelectHandle selectHandle = new FocusSelectHandle();
        selectHandle.uID = m_nHandleID;

        // Creation order sets the list index, so variant 1 is listObj[0] and variant 3 is
        // listObj[2].
        GameObject gObj1 = null;
        gObj1 = Object.Instantiate(m_objResSelect1) as GameObject;
        gObj1.transform.SetParent(tfParent);
        gObj1.transform.localScale = Vector3.one;
        gObj1.transform.localPosition = Vector3.zero;
        gObj1.SetActive(false);
        selectHandle.listObj.Add(gObj1);

        GameObject gObj2 = null;
        gObj2 = Object.Instantiate(m_objResSelect2) as GameObject;
        gObj2.transform.SetParent(tfParent);
        gObj2.transform.localScale = Vector3.one;
        gObj2.transform.localPosition = Vector3.zero;
        gObj2.SetActive(false);
        selectHandle.listObj.Add(gObj2);

        GameObject gObj3 = null;
        gObj3 = Object.Instantiate(m_objResSelect3) as GameObject;
        gObj3.transform.SetParent(tfParent);
        gObj3.transform.localScale = Vector3.one;
        gObj3.transform.localPosition = Vector3.zero;
        gObj3.SetActive(false);
        selectHandle.listObj.Add(gObj3);

        selectHandle.funSelect = funcSelect;
        m_dicSelectHandle.Add(m_nHandleID, selectHandle);

        CheckHandle(m_nHandleID);

        return m_nHandleID;
    }

    /// <summary>
    /// Looks in both tables, so either kind of handle is removed; an unknown ID does nothing.
    /// </summary>
    public void RemoveFocusNotice(uint uID)
    {
        if (m_dicHandle.ContainsKey(uID))
        {
            Object.Destroy(m_dicHandle[uID].gObj);
            m_dicHandle.Remove(uID);
        }
        if (m_dicSelectHandle.ContainsKey(uID))
        {
            for (int i = 0; i < 3; i++)
            {
                Object.Destroy(m_dicSelectHandle[uID].listObj[i]);
            }
            m_dicSelectHandle.Remove(uID);
        }
    }

    public void CheckHandle(uint uID)
    {
        if (m_dicHandle.ContainsKey(uID))
        {
            // The callback runs each tick; true shows the marker and false hides it.
            bool bNeedNotice = m_dicHandle[uID].funCheck();
            if (bNeedNotice)
            {
                m_dicHandle[uID].gObj.SetActive(true);
            }
            else
            {
                m_dicHandle[uID].gObj.SetActive(false);
            }
        }

        if (m_dicSelectHandle.ContainsKey(uID))
        {
            // For example, 2 hides all three and then shows listObj[1]; 0 or anything above 3
            // leaves all hidden.
            byte bNeedNotice = (byte)m_dicSelectHandle[uID].funSelect();
            // Hiding every variant first keeps at most one visible at a time.
            for (int i = 0; i < 3; i++)
            {
                m_dicSelectHandle[uID].listObj[i].SetActive(false);
            }
            switch (bNeedNotice)
            {
                case 0:
                    break;
                case 1:
                    m_dicSelectHandle[uID].listObj[bNeedNotice - 1].SetActive(true);
                    break;
                case 2:
                    m_dicSelectHandle[uID].listObj[bNeedNotice - 1].SetActive(true);
                    break;
                case 3:
                    m_dicSelectHandle[uID].listObj[bNeedNotice - 1].SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

}
