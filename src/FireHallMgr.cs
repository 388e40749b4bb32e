/*
 * Tracks activity records received from the server, keyed by uID, inside a MonoBehaviour
 * singleton. Instance creates the GameObject on demand, and its Awake stores the component.
 * AddData decides each record's active flag from its model and stores it, replacing any record
 * with the same uID. It then raises m_eventDataChange so listeners can refresh. The Check methods
 * compare the records' start and end times with TimeSynchronization.ServerTimestamp to produce
 * status codes. Reset clears the records after a disconnect. Init loads the stored guide date, and
 * SetGuide0 writes it back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FireHallMgr : MonoBehaviour
{    
    public delegate void EventDataChange();
    public EventDataChange m_eventDataChange;

    static FireHallMgr m_instance = null;

    Dictionary<ushort, FireActivety> m_dicData = new Dictionary<ushort, FireActivety>();

    //funtion and public interface
    public static FireHallMgr Instance()
    {
        if (m_instance == null)
        {
            // AddComponent runs Awake right away, which sets m_instance, so the return below is
            // not null.
            new GameObject("FireHallMgr").AddComponent<FireHallMgr>();
        }
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }

    public void Init()
    {
        // Must run before Model0NeedGuide, otherwise the comparison uses the empty default and the
        // guide shows again.
        m_strGuide0 = PlayerPrefs.GetString(GameDefine.KEY_GUIDEACTIVE0, string.Empty);
    }
    //清除数据  断开网络后的重置
    public void Reset()
    {
        m_dicData.Clear();
    }

    public void RequestFireData()
    {
        ServerMsgMgr.Instance().MoneyWarTime();
    }

    public void AddData(FireActivety fa)
    {
        //添加 处理当前活动是否开启
        if (fa.uModel == 0)
        {
            // Model 0 is always active; a model other than 0 or 1 keeps whatever bActive the
            // caller passed.
            fa.bActive = true;
        }
        else if (fa.uModel == 1)
        {
            Protofirehall p = Singleton<ProtoManager>.instance.ProtoFireHallTable.get(fa.uID);
            fa.bActive = p.isactive == 1;
        }

        // Keyed by uID only, so records of different models that share a uID replace each other.
        if (m_dicData.ContainsKey(fa.uID))
        {
            m_dicData[fa.uID] = fa;            
        }
        else
        {
            m_dicData.Add(fa.uID, fa);
        }

        if (m_eventDataChange != null)
        {
            m_eventDataChange();
        }
    }

    public FireActivety GetDataWithModel(ushort uModel, ushort uID)
    {
        // Scans every record because two fields must match, not only the key.
        foreach (var p in m_dicData)
        {
            if (p.Value.uModel == uModel && p.Value.uID == uID)
            {
                return p.Value;
            }
        }
        return null;
    }

    public FireActivety GetData(ushort uID)
    {
        if (m_dicData.ContainsKey(uID))
        {
            return m_dicData[uID];
        }
        return null;
    }

    public uint CheckSurvial()
    {
        uint uStatus = 0;
        foreach (var p in m_dicData)
        {
            if (p.Value.uModel != 0)
            {
                continue;
            }
            // Both bounds are strict, so the exact start and end seconds count as outside the
            // window.
            if (p.Value.uStartTime < TimeSynchronization.ServerTimestamp && 
                p.Value.uEndTime > TimeSynchronization.ServerTimestamp)
            {
                // No break, so when several model 0 records are live, the last one visited sets
                // the result.
                uStatus = 2;
                // The unsigned difference is at most 1 only for a span of 86399 or 86400 seconds;
                // for example, start 1000 and end 87400 give 0 and status 1, while a span of 86401
                // wraps to a huge value and leaves status 2.
                if ((86400u - (p.Value.uEndTime - p.Value.uStartTime)) <= 1u)
                {
                    uStatus = 1;
                }
            }
        }
        return uStatus;
    }

    public uint CheckFireHall()
    {
        uint uStatus = 0;
        foreach (var p in m_dicData)
        {
            if (!p.Value.bActive)
            {
                continue;
            }
            if (p.Value.uModel != 1)
            {
                continue;
            }

            if (p.Value.uStartTime < TimeSynchronization.ServerTimestamp &&
                p.Value.uEndTime > TimeSynchronization.ServerTimestamp)
            {
                uStatus = 2;
                // A live record with uID above 2 gives 3 and ends the scan, overriding any 1 or 2
                // found earlier.
                if (p.Value.uID > 2)//第三项为排行
                {
                    uStatus = 3;
                    break;
                }
                if ((86400u - (p.Value.uEndTime - p.Value.uStartTime)) <= 1u)
                {
                    uStatus = 1;
                }
            }
        }
        return uStatus;
    }

    public bool CheckActiveFire()
    {
        foreach (var p in m_dicData)
        {
            if (!p.Value.bActive)
            {
                continue;
            }
            if (p.Value.uModel != 1)
            {
                continue;
            }

            // True as soon as any active model 1 record is inside its window.
            if (p.Value.uStartTime < TimeSynchronization.ServerTimestamp &&
                p.Value.uEndTime > TimeSynchronization.ServerTimestamp)
            {
                return true;
            }
        }
        return false;
    }

    private DateTime GetTime(string timeStamp)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros turns seconds into 100-nanosecond ticks; for example, "60" becomes
        // 600000000 ticks, which is 60 seconds added to the local-time epoch.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dtStart.Add(toNow);
    }


    private int ConvertDateTimeInt(System.DateTime time)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // Inverse of GetTime, cut to whole seconds and narrowed to int.
        return (int)(time - startTime).TotalSeconds;
    }

    /// <summary>
    /// Last date text for which the model 0 guide was marked, persisted under
    /// GameDefine.KEY_GUIDEACTIVE0.
    /// </summary>
    string m_strGuide0 = string.Empty;

    public void SetGuide0(string strDate)
    {
        m_strGuide0 = strDate;
        PlayerPrefs.SetString(GameDefine.KEY_GUIDEACTIVE0, strDate);
    }

    public bool Model0NeedGuide()
    {
        // Only the record with model 0 and uID 0 drives the guide.
        FireActivety fa = GetDataWithModel(0, 0);
        if (fa == null)
        {
            return false;
        }
        DateTime dt = DateTime.Today;
        // Matches the stored text only if SetGuide0 was given the same ToLongDateString format for
        // today.
        string strT = dt.ToLongDateString();

        if (fa.uStartTime < TimeSynchronization.ServerTimestamp &&
          fa.uEndTime > TimeSynchronization.ServerTimestamp && 
          strT != m_strGuide0)
        {
            return true;
        }
        return false;
    }

    public void RequestFireChangeData()
    {
        ServerMsgMgr.Instance().RequestExchangeLog();
    }

    public void GetFireChangeData(List<FireChangeRecord> listFR)
    {
        // Forwards the server's exchange list straight to the panel without storing it here.
        FireChangeRecordPanel.Instance().RefreshData(listFR);
    }
}
