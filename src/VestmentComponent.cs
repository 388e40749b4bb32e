/*
 * Shows a ball's vestment skin as a child object built from the RoomPlayer's loaded skin template.
 * InitVestment clones the template, swaps in shared materials from the player's
 * m_dicShareMaterials and asks the RoomBall to refresh. Initialize destroys the clone and resets
 * m_nWearWeight. The wanted visibility is kept in m_bActive, so a SetActive call made before the
 * clone exists still applies when the clone is built.
 */
using System;
using UnityEngine;

public class VestmentComponent : MonoBehaviour 
{
    public RoomBall m_roomBall;

    //炫酷形象        
    GameObject   m_gObj;
    bool m_bActive;
    /// <summary>
    /// Holds int.MaxValue whenever no vestment is built.
    /// </summary>
    public int m_nWearWeight = int.MaxValue;

    public void Initialize()
    {
        m_nWearWeight = int.MaxValue;

        //球可以直接清除掉
        if (m_gObj != null)
        {
            Destroy(m_gObj);
            m_gObj = null;
        }
    }

    public void InitVestment()
    {
        //Init Object
        if (m_roomBall.RoomPlayer.m_gobjLoadObjectVestmentSkin != null)
        {
            m_nWearWeight = m_roomBall.RoomPlayer.Vestment.weight;

            m_gObj = Instantiate(m_roomBall.RoomPlayer.m_gobjLoadObjectVestmentSkin);

            Vector3 scale = m_roomBall.RoomPlayer.m_gobjLoadObjectVestmentSkin.transform.localScale;
            // Assigning the parent keeps the world transform, so the local position and scale are
            // set afterwards. The scale is copied from the template.
            m_gObj.transform.parent = this.transform;
            m_gObj.transform.localPosition = Vector3.zero;
            m_gObj.transform.localScale = scale;

            m_gObj.SetActive(m_bActive);


            //Load Materials
            Renderer[] arrRenderers = m_gObj.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < arrRenderers.Length; ++i)
            {
                Material[] arrMaterials = arrRenderers[i].sharedMaterials;
                for (int j = 0; j < arrMaterials.Length; ++j)
                {
                    if (arrMaterials[j] == null) continue;
                    // The lookup key is the cleaned material name followed by the renderer's
                    // object name. Slots without a match keep their own material.
                    string strMaterialName = GameDefine.NameSpitInstance(arrMaterials[j].name);
                    strMaterialName += arrRenderers[i].gameObject.name;
                    if (m_roomBall.RoomPlayer.m_dicShareMaterials.ContainsKey(strMaterialName))
                    {
                        //Share Skills Share Materials
                        arrMaterials[j] = m_roomBall.RoomPlayer.m_dicShareMaterials[strMaterialName];
                    }
                }
                // sharedMaterials returns a copy of the array, so the edited array must be
                // assigned back.
                arrRenderers[i].sharedMaterials = arrMaterials;
            }

            m_roomBall.CheckImageShow();
            m_roomBall.RefreshColor();
        }
    }

    public bool IsActive()
    {
        return m_bActive;
    }

    //Vestment
    public void SetActive(bool bA)
    {
        m_bActive = bA;

        if (m_gObj == null)
        {
            return;
        }

        m_gObj.SetActive(m_bActive);

        m_roomBall.RefreshColor();
    }

    public void PlayAnim(string strAnim)
    {
        // Animations play only on an existing, active clone that has an Animator.
        if (m_gObj == null || !m_gObj.activeSelf)
        {
            return;
        }

        Animator anim = m_gObj.GetComponent<Animator>();
        if (anim != null)
        {
            anim.Play(strAnim);
        }
    }

}
