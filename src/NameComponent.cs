/*
 * Builds and updates the floating name tag of a room ball. Init clones the owning player's name
 * prefab under this object and sets its offline sign, lives counter and title effect from the
 * player's state. It also swaps the clone's materials for shared ones cached on the player.
 * SetOffLine and SetXin change the tag later. Initialize destroys the clone and empties the
 * title-effect list; it must run before Init is repeated, because Init appends to that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class NameComponent : MonoBehaviour
{
    public RoomBall m_roomBall;
    
    private GameObject m_gObj;
    private Transform m_tfXin;
    private TextMesh m_tmXin;
    private Animation m_anima;

    private Transform m_tfTitle;
    private List<Transform> m_listTitleEffect = new List<Transform>();

    void Start()
    {
        
    }

    void Update()
    {

    }

    public void Init()
    {
        if(m_roomBall.RoomPlayer.m_gobjLoadObjectName != null)
        {
            m_gObj = GameObject.Instantiate(m_roomBall.RoomPlayer.m_gobjLoadObjectName);
            // Setting parent keeps the world transform and so changes localScale. Assigning the
            // saved value afterwards gives the tag the prefab's own scale relative to this object.
            Vector3 vec3 = m_roomBall.RoomPlayer.m_gobjLoadObjectName.transform.localScale;
            m_gObj.transform.parent = transform;
            m_gObj.transform.localPosition = new Vector3(0, 1, -0.001f);
            m_gObj.transform.localScale = vec3;
            m_gObj.SetActive(true);

            //更新离线状态
            Transform tfOffLine = m_gObj.transform.Find(GameDefine.OFFLINESIGN);
            if(tfOffLine != null)
            {
                tfOffLine.gameObject.SetActive(!m_roomBall.RoomPlayer.OnLine);
            }

            //更新生命
            m_tfXin = m_gObj.transform.Find("Xin");
            if(m_tfXin != null)
            {
                // Lives are shown only in the HONGBAO and SHENGCUN room types. In those types the
                // whole tag also moves to NAMEOFFSETINLIVEMODE instead of (0, 1, -0.001).
                bool isShow = AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO || AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN;
                if(isShow)
                {
                    m_gObj.transform.localPosition = GameDefine.NAMEOFFSETINLIVEMODE;
                }
                m_tfXin.gameObject.SetActive(isShow);
                m_tmXin = m_tfXin.Find("Text").GetComponent<TextMesh>();
                m_anima = m_tfXin.GetComponent<Animation>();
                // bAdd is false here, so the starting value is written without playing the gain
                // animation.
                SetXin(m_roomBall.RoomPlayer.Lifes, false);
            }


            //更新称号
            m_tfTitle = m_gObj.transform.Find("title");
            if(m_tfTitle != null)
            {
                // Collects children named titleeffect01 to titleeffect06 and hides each one.
                // Missing children are skipped, so list positions follow only the children that
                // were found.
                for(int i = 1; i <= 6; i++)
                {
                    Transform tf = m_tfTitle.Find("titleeffect0" + i);
                    if(tf != null)
                    {
                        tf.gameObject.SetActive(false);
                        m_listTitleEffect.Add(tf);
                    }
                }

                int nLevel = m_roomBall.RoomPlayer.GetTitleEffectLevel();
                if(nLevel > 0)
                {

                    m_tfTitle.gameObject.SetActive(true);
                    // Level n shows list entry n-1; for example, level 1 shows the first effect
                    // found. A level of 0 or below hides the whole title.
                    m_listTitleEffect[(nLevel - 1)].gameObject.SetActive(true);
                }
                else
                {
                    m_tfTitle.gameObject.SetActive(false);
                }
            }



            // For each non-null shared material, the key is NameSpitInstance of the material name
            // followed by the renderer's GameObject name. A hit in the player's
            // m_dicShareMaterials replaces that slot.
            Renderer[] renderers = m_gObj.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; ++i)
            {
                if (renderers[i].sharedMaterials != null)
                {
                    for (int j = 0; j < renderers[i].sharedMaterials.Length; j++)
                    {
                        if (renderers[i].sharedMaterials[j] == null) continue;
                        string path = GameDefine.NameSpitInstance(renderers[i].sharedMaterials[j].name);
                        path += renderers[i].gameObject.name;

                        if (m_roomBall.RoomPlayer.m_dicShareMaterials.ContainsKey(path))
                        {
                            // sharedMaterials returns an array copy, so the slot is changed in the
                            // copy and the whole array is assigned back.
                            Material[] mats = renderers[i].sharedMaterials;
                            mats[j] = m_roomBall.RoomPlayer.m_dicShareMaterials[path];
                            renderers[i].sharedMaterials = mats;
                        }
                    }
                }
            }
        }
    }

    public void Initialize()
    {
        if (m_gObj != null)
        {
            GameObject.Destroy(m_gObj);
            m_gObj = null;
        }
        m_listTitleEffect.Clear();
    }

    public void SetOffLine(bool b)
    {
        if (m_gObj != null)
        {
            Transform tf = m_gObj.transform.Find(GameDefine.OFFLINESIGN);
            if (tf != null)
            {
                tf.gameObject.SetActive(b);
            }
        }
    }

    /// <summary>
    /// Writes n as the lives text. The "jiaxin" animation plays only when bAdd is true and an
    /// Animation was found, and nothing happens until Init has found the Xin text.
    /// </summary>
    public void SetXin(int n, bool bAdd)
    {
        if(m_tmXin != null)
        {
            m_tmXin.text = n.ToString();
            if (bAdd && m_anima != null)
            {
                m_anima.Play("jiaxin");
            }
        }
    }
}
