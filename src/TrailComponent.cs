/*
 * Attaches the owning player's trail prefab as a child of this ball. The trail keeps the prefab's
 * local scale, takes the stored active flag, and has its materials replaced with the player's
 * shared materials where a matching key exists. Every frame it is rotated so its +X axis points
 * opposite the ball's current force direction. SetActive may be called before InitTrail; the flag
 * is remembered and applied when the trail is created.
 */
using UnityEngine;

public class TrailComponent : MonoBehaviour
{
    public RoomBall m_roomBall;
    GameObject m_gObj;

    /// <summary>
    /// Weight of the worn trail; int.MaxValue while no trail is attached.
    /// </summary>
    public int m_nWearWeight = int.MaxValue;

    bool m_bActive;

    Vector3 m_v3Dir = Vector3.zero;

    public void Initialize()
    {
        m_nWearWeight = int.MaxValue;

        if (null != m_gObj)
        {
            Destroy(m_gObj);
            m_gObj = null;
        }
    }

    public void InitTrail()
    {
        // Nothing happens when the player has no loaded trail prefab, leaving m_gObj null so
        // Update does nothing.
        if (null != m_roomBall.RoomPlayer.m_gobjLoadObjectTrail)
        {
            m_nWearWeight = m_roomBall.RoomPlayer.Trail.weight;
            m_gObj = Instantiate(m_roomBall.RoomPlayer.m_gobjLoadObjectTrail) as GameObject;
            Vector3 vA = m_roomBall.RoomPlayer.m_gobjLoadObjectTrail.transform.localScale;
            m_gObj.transform.parent = transform;
            m_gObj.transform.localPosition = Vector3.zero;
            m_gObj.transform.localScale = vA;

            m_gObj.SetActive(m_bActive);

            Renderer[] cps = m_gObj.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < cps.Length; i++)
            {
                Material[] mats = cps[i].sharedMaterials;
                for (int j = 0; j < mats.Length; j++)
                {
                    if (mats[j] == null) continue;
                    // Lookup key is the material name returned by GameDefine.NameSpitInstance
                    // followed by the renderer's GameObject name; unmatched materials are kept.
                    string strTemp = GameDefine.NameSpitInstance(mats[j].name);
                    strTemp += cps[i].gameObject.name;
                    if (m_roomBall.RoomPlayer.m_dicShareMaterials.ContainsKey(strTemp))
                    {
                        mats[j] = m_roomBall.RoomPlayer.m_dicShareMaterials[strTemp];
                    }
                }
                // The array is assigned back because changes to the array from sharedMaterials are
                // not applied to the renderer until it is reassigned.
                cps[i].sharedMaterials = mats;
            }

            m_roomBall.CheckImageShow();
            m_roomBall.RefreshColor();
        }
    }

    void Update()
    {
        if (null == m_gObj)
        {
            return;
        }

        m_v3Dir.Set(-m_roomBall.CurrentForceDir.x, -m_roomBall.CurrentForceDir.y, 0);

        // Example: a force direction of (1,0) gives (-1,0,0), turning the trail's right axis 180
        // degrees to face backward.
        m_gObj.transform.rotation = Quaternion.FromToRotation(Vector3.right, m_v3Dir);
    }

    public void SetActive(bool bA)
    {
        m_bActive = bA;

        if (null == m_gObj)
        {
            return;
        }

        m_gObj.SetActive(m_bActive);
    }
}
