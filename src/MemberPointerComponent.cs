/*
 * Shows edge-of-screen pointers toward teammates whose balls are outside the view. Awake clones
 * the Point template once per team slot, and TeamMgr events add teammates to m_listRp in join
 * order, so list index i drives pointer i and its name text. Each frame, RefreshPosition hides
 * everything while the local player is dead. Otherwise, ComputePos places each off-screen
 * teammate's pointer on the border of a 1700×900 box centred on this object and turns its arrow
 * toward that spot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MemberPointerComponent : MonoBehaviour
{
    private MainRoomPlayer      m_mp;
    private float               m_fK;
    /// <summary>
    /// Half extents of that box in local units; each pointer slides along its border.
    /// </summary>
    private const float         m_fHeight = 900f / 2f;
    private const float         m_fWidth = 1700f / 2f;
    private List<RoomPlayer>    m_listRp = new List<RoomPlayer>();
    private List<Transform>     m_listPointer = new List<Transform>();
    private List<Transform>     m_listChildPointer = new List<Transform>();
    private List<Text>          m_listText = new List<Text>();
    /// <summary>
    /// Clones are made before the template is hidden. Each clone's own Point child is the arrow
    /// that rotates, and its Text child shows the name. m_fK is half-height over half-width,
    /// 450/850 ≈ 0.529, the slope that separates the top and bottom edges from the side edges.
    /// </summary>
    void Awake()
    {
        Transform tfPointer = this.transform.Find("Point");
        Vector3 scale = tfPointer.localScale;
        for (int i = 0; i < GameDefine.TeamMemberNum; i++)
        {
            Transform tf = GameObject.Instantiate(tfPointer.gameObject).transform;
            tf.SetParent(this.transform);
            tf.localScale = scale;
            Transform tfGet = tf.Find("Point");
            Text nameText = tf.Find("Text").GetComponent<Text>();
            tf.gameObject.SetActive(false);
            m_listPointer.Add(tf);
            m_listChildPointer.Add(tfGet);
            m_listText.Add(nameText);
        }
        tfPointer.gameObject.SetActive(false);
        m_fK = (m_fHeight / m_fWidth);

        TeamMgr.Instance().m_evnetAddRoomTeamPlayer += OnAddRoomTeamPlayer;
        TeamMgr.Instance().m_eventDelRoomTeamPlayer += OnDelRoomTeamPlayer;
    }

    void OnDestroy()
    {
        TeamMgr.Instance().m_evnetAddRoomTeamPlayer -= OnAddRoomTeamPlayer;
        TeamMgr.Instance().m_eventDelRoomTeamPlayer -= OnDelRoomTeamPlayer;
    }

    /// <summary>
    /// The local player's own join only stores it as the reference point; any other teammate takes
    /// the next free slot.
    /// </summary>
    void OnAddRoomTeamPlayer(ulong uPlayerID, bool bSelf)
    {
        if (bSelf)
        {
            MainRoomPlayer rp = RoomPlayerMgr.Instance().GetMainRoomPlayer();
            SetMainPlayer(rp);
        }
        else
        {
            RoomPlayer rp = RoomPlayerMgr.Instance().GetRoomPlayer(uPlayerID);
            if (rp != null)
            {
                AddTeamPlayer(rp);
            }

        }
    }

    void OnDelRoomTeamPlayer(ulong uPlayerID)
    {
        // Leaving events are ignored while no local player is known and no teammate is listed.
        if (m_mp == null && m_listRp.Count == 0)
        {
            return;
        }

        try
        {
            int index = m_listRp.FindIndex(o =>
            {
                return o.PlayerID == uPlayerID;
            });

            if (index >= 0)
            {
                m_listRp.RemoveAt(index);
            }

            // After the removal, names are rewritten so the slots stay packed in list order. Slots
            // past the new count are blanked and hidden.
            int nCount = m_listRp.Count;
            for (int i = 0; i < GameDefine.TeamMemberNum; i++)
            {
                if (i < nCount)
                {
                    m_listText[i].text = m_listRp[i].StrName;
                }
                else
                {
                    m_listText[i].text = string.Empty;
                    m_listPointer[i].gameObject.SetActive(false);
                }
            }
        }
        catch
        {
        }
       

    }

    /// <summary>
    /// The new player takes slot Count − 1. Its pointer stays hidden until RefreshPosition shows
    /// it.
    /// </summary>
    private void AddTeamPlayer(RoomPlayer rp)
    {
        m_listRp.Add(rp);
        int nCount = m_listRp.Count - 1;
        m_listText[nCount].text = rp.StrName;
    }

    private void SetMainPlayer(MainRoomPlayer rp)
    {
        m_mp = rp;
    }

    /// <summary>
    /// Clears the local player and every slot. Pointers stay hidden until the local player is set
    /// again.
    /// </summary>
    public void Reset()
    {
        m_mp = null;
        for (int i = 0; i < GameDefine.TeamMemberNum; i++)
        {
            m_listText[i].text = string.Empty;
            m_listPointer[i].gameObject.SetActive(false);
        }
        m_listRp.Clear();
    }

    void Start()
    {

    }
	
	void Update()
    {
	    RefreshPosition();
	}

    public void RefreshPosition()
    {
        if (m_mp == null)
        {
            return;
        }

        if (m_mp.Die)
        {
            for (int i = 0; i < m_listPointer.Count; i++)
            {
                m_listPointer[i].gameObject.SetActive(false);
            }
            return;
        }

        for (int i = 0; i < m_listRp.Count; i++)
        {
            RoomPlayer rp = m_listRp[i];
            if (rp != null)
            {
                // A teammate whose total weight is under 1 is treated as absent, so its pointer is
                // hidden.
                if (rp.SumWeight < 1)
                {
                    m_listPointer[i].gameObject.SetActive(false);
                }
                else
                {
                    ComputePos(rp, m_listPointer[i], m_listChildPointer[i]);
                }
            }
            else
            {
                m_listPointer[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Finds where a ray from the centre along the teammate's direction leaves the box. A slope
    /// steeper than m_fK hits the top or bottom edge; a flatter one hits a side. Example: dir
    /// (0.6,0.8) gives K ≈ 1.333 &gt; 0.529, so y = 450 and x = 450 / 1.333 = 337.5.
    /// </summary>
    void ComputePos(RoomPlayer rp, Transform tfPointer, Transform tfRotation)
    {
        if (rp.HasBallInViewPort())
        {
            tfPointer.gameObject.SetActive(false);
            return;
        }

        Vector2 zero = m_mp.Center;
        if (!tfPointer.gameObject.activeSelf)
        {
            tfPointer.gameObject.SetActive(true);
        }

        Vector2 dir = rp.ArgDir(zero);
        // A zero direction has no bearing to normalize, so the pointer is hidden.
        if (dir == Vector2.zero)
        {
            tfPointer.gameObject.SetActive(false);
            return;
        }

        dir = dir.normalized;
        Vector2 posInView = new Vector2();
        float K = 0.0f;
        // A vertical direction has no finite slope, so it is handled in the else branch.
        if (dir.x != 0)
        {
            K = dir.y / dir.x;
            if (K == 0)
            {
                posInView.y = 0;
                posInView.x = (dir.x > 0 ? 1 : -1) * m_fWidth;
            }
            else if (K * K > m_fK * m_fK)
            {
                posInView.y = m_fHeight * (dir.y > 0 ? 1 : -1);
                posInView.x = posInView.y / K;
            }
            else if (K * K < m_fK * m_fK)
            {
                posInView.x = m_fWidth * (dir.x > 0 ? 1 : -1);
                posInView.y = posInView.x * K;
            }
        }
        else
        {
            posInView.x = 0;
            posInView.y = (dir.y > 0 ? 1 : -1) * m_fHeight;
        }

        tfPointer.localPosition = new Vector3(posInView.x, posInView.y, 0);

        // Rotates the arrow child so its +x axis points from the centre toward the pointer's
        // position.
        Quaternion quter = Quaternion.FromToRotation(Vector3.right, tfPointer.localPosition);
        tfRotation.rotation = quter;
    }
}
