using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The chest slots. Each slot is a ChestItem created in Awake, so the server's chest data can be
/// set while the panel is hidden. Only one chest unlocks at a time.
/// </summary>
public class ChestPanel : UIPanel
{
    /// <summary>
    /// Slots are numbered 0 to MaxChestSlot - 1; slot n is the child "Chests/ChestItemn".
    /// </summary>
    public const int MaxChestSlot = 4;

    static ChestPanel m_instance = null;

    List<ChestItem> m_listChest = new List<ChestItem>();

    public static ChestPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        for (int i = 0; i < MaxChestSlot; ++i)
        {
            ChestItem item = transform.Find("Chests/ChestItem" + i).gameObject.AddComponent<ChestItem>();
            item.Slot = (ushort)i;
            // An empty slot stays hidden until SetChest fills it.
            item.SetEnable(false);
            m_listChest.Add(item);
        }

        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            CheckNowOpening();
        }
    }

    ChestItem GetChest(ushort uSlot)
    {
        if (uSlot >= m_listChest.Count)
        {
            Debug.LogError("chest slot out of range: " + uSlot);
            return null;
        }
        return m_listChest[uSlot];
    }

    /// <summary>
    /// Server chest data for one slot (init, add and unlock answers).
    /// </summary>
    public void SetChest(ushort uSlot, uint uEndTime, uint uChestID, eChestState eState)
    {
        ChestItem item = GetChest(uSlot);
        if (item != null)
        {
            item.SetChest(uEndTime, uChestID, eState);
        }
    }

    /// <summary>
    /// The slot is emptied (the chest was collected or removed).
    /// </summary>
    public void DelBox(ushort uSlot)
    {
        ChestItem item = GetChest(uSlot);
        if (item != null && item.ChestState != eChestState.eChestState_None)
        {
            item.DelBox();
        }
    }

    bool IsOpeningDone(ChestItem item)
    {
        return item.ChestState == eChestState.eChestState_Opening && item.GetEndTimeSnap() <= TimeSynchronization.ServerTimestamp;
    }

    /// <summary>
    /// A chest whose unlock time passed while the panel was hidden (so its Update did not run)
    /// becomes ready.
    /// </summary>
    public void CheckNowOpening()
    {
        for (int i = 0; i < m_listChest.Count; ++i)
        {
            ChestItem item = m_listChest[i];
            if (IsOpeningDone(item))
            {
                item.SetChest(item.GetEndTimeSnap(), item.BoxID, eChestState.eChestState_Opened);
            }
        }
    }

    public void ClearBox()
    {
        for (int i = 0; i < m_listChest.Count; ++i)
        {
            if (m_listChest[i].ChestState != eChestState.eChestState_None)
            {
                m_listChest[i].DelBox();
            }
        }
    }

    /// <summary>
    /// A chest is ready to collect.
    /// </summary>
    public bool HasCanOpen()
    {
        for (int i = 0; i < m_listChest.Count; ++i)
        {
            if (m_listChest[i].ChestState == eChestState.eChestState_Opened || IsOpeningDone(m_listChest[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A locked chest can start unlocking: there is one and no other chest is unlocking.
    /// </summary>
    public bool HasCanUnLock()
    {
        if (HasOpening())
        {
            return false;
        }
        for (int i = 0; i < m_listChest.Count; ++i)
        {
            if (m_listChest[i].ChestState == eChestState.eChestState_Chest)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A chest is still unlocking.
    /// </summary>
    public bool HasOpening()
    {
        for (int i = 0; i < m_listChest.Count; ++i)
        {
            if (m_listChest[i].ChestState == eChestState.eChestState_Opening && !IsOpeningDone(m_listChest[i]))
            {
                return true;
            }
        }
        return false;
    }
}
