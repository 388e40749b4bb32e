/*
 * Shows a halo on a RoomBall. InitHalo clones the player's loaded halo object under this
 * transform, keeps its scale and wear weight, and swaps its materials for shared ones. It then
 * applies the remembered visibility and asks the ball to refresh its display. SetActive stores
 * visibility even before the clone exists, so a later InitHalo honours it. Initialize destroys the
 * clone and resets the weight.
 */
using UnityEngine;

public class HaloComponent : MonoBehaviour
{
    public RoomBall m_roomBall;

    GameObject m_gObj = null;

    /// <summary>
    /// Reset to int.MaxValue by Initialize; otherwise holds the worn halo's weight.
    /// </summary>
    public int m_nWearWeight = int.MaxValue;
    bool m_bActive = false;

    public void Initialize()
    {
        m_nWearWeight = int.MaxValue;
        if (m_gObj != null)
        {
            GameObject.Destroy(m_gObj);
            m_gObj = null;
        }
    }

    public void InitHalo()
    {
        if (m_roomBall.RoomPlayer.m_gobjLoadObjectHalo != null)
        {
            m_nWearWeight = m_roomBall.RoomPlayer.Halo.weight;
            m_gObj = Instantiate(m_roomBall.RoomPlayer.m_gobjLoadObjectHalo) as GameObject;

            // The prefab's scale is reapplied after reparenting, because setting parent keeps
            // world scale and would otherwise distort the clone under a scaled parent.
            Vector3 oldscale = m_roomBall.RoomPlayer.m_gobjLoadObjectHalo.transform.localScale;
            m_gObj.transform.parent = transform;
            m_gObj.transform.localPosition = Vector3.zero;
            m_gObj.transform.localScale = oldscale;
            m_gObj.SetActive(m_bActive);

            Renderer[] rs = m_gObj.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < rs.Length; ++i)
            {
                Material[] mats = rs[i].sharedMaterials;
                for (int j = 0; j < mats.Length; ++j)
                {
                    if (mats[j] == null) continue;
                    // The lookup key is the name derived from the material name, followed by the
                    // renderer's object name; materials without a matching shared entry are kept
                    // as cloned.
                    string strShaderName = GameDefine.NameSpitInstance(mats[j].name);
                    strShaderName += rs[i].gameObject.name;

                    if (m_roomBall.RoomPlayer.m_dicShareMaterials.ContainsKey(strShaderName))
                    {
                        mats[j] = m_roomBall.RoomPlayer.m_dicShareMaterials[strShaderName];
                    }
                }
                // The sharedMaterials getter returns a copy, so the edited array must be assigned
                // back for the swaps to take effect.
                rs[i].sharedMaterials = mats;
            }
            m_roomBall.CheckImageShow();
            m_roomBall.RefreshColor();
        }
    }

    public void SetActive(bool bA)
    {
        m_bActive = bA;
        // With no clone yet, the flag is still kept for InitHalo to apply.
        if (m_gObj == null)
        {
            return;
        }
        m_gObj.SetActive(m_bActive);
    }
}
