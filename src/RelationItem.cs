/*
 * Shows one player entry in a relation list. Awake looks up fixed child paths and wires the
 * buttons, and SetData then fills name, avatar, grade, state and counts from a RelationInfo,
 * relying on the fields Awake set. The avatar and grade images arrive through asynchronous load
 * callbacks that assign sprites later. Which widgets show depends on the mode read from
 * RelationPanel during SetData, so one prefab serves three list layouts. Clicking the item opens
 * the local account panel or requests another role's view, and BtnMore asks for confirmation
 * before sending DelAttentionPlayer for the shown ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RelationItem : MonoBehaviour
{
    private Image m_imageHeadIcon;
    private Text m_txtName;
    private Image m_imgGrade;
    private Text m_txtLastDynamic;
    private Text m_txtState;
    private Text m_txtFansNumber;
    private Text m_txtDistance;
    private Text m_txtShieldTime;

    /// <summary>
    /// Copied from RelationPanel on each SetData; 0, 1 and 2 select the three layouts in
    /// SetShowHide.
    /// </summary>
    private int m_curModel;

    /// <summary>
    /// Stays 0 until SetData runs, and OnClickItem treats 0 as "no player" and ignores clicks.
    /// </summary>
    ulong m_lPlayerID;

    bool isOpen =true;

    private Transform m_tfMore;

    private Transform m_tfRelieve;

    private Transform m_tfBtns;

    private Button m_fixPlayerName;//修改昵称
    private Button m_cancelCare;//取消关注

    private Transform m_mutCareMark;//互粉

    /// <summary>
    /// Holds exactly the five transforms Star0 to Star4 that Awake finds, and RefreshGrade indexes
    /// 0 to 4 into it.
    /// </summary>
    private List<Transform> m_listGradeStar = new List<Transform>();

    private Button m_btnItem;

    private Text m_textMaxNo;

    private Transform m_tfGradeMax;
    private Transform m_tfGradeNormal;


    /// <summary>
    /// Every child path is looked up by name, so renaming or removing a child in the prefab breaks
    /// the lookups that follow it.
    /// </summary>
    void Awake()
    {
        //头像
        Transform tf = transform.Find("HeadIcon");
        m_imageHeadIcon = tf.GetComponent<Image>();

        m_mutCareMark = transform.Find("HeadIcon/MutCareMark");
        m_mutCareMark.gameObject.SetActive(false);

        //姓名
        tf = transform.Find("Name");
        m_txtName = tf.GetComponent<Text>();

        //段位
        tf = transform.Find("Rank/Icon");
        m_imgGrade = tf.GetComponent<Image>();

        m_tfGradeMax = transform.Find("Rank/Max");
        m_tfGradeNormal = transform.Find("Rank/Normal");

        m_textMaxNo = transform.Find("Rank/Max/No").GetComponent<Text>();

        // The count of five must match both the prefab's star children and the loop in
        // RefreshGrade.
        for (int i = 0; i < 5; i++)
        {
            Transform tfStar = m_tfGradeNormal.Find("Star" + i);
            m_listGradeStar.Add(tfStar);
        }

        //最近动态
        tf = transform.Find("LastDynamic");
        m_txtLastDynamic = tf.GetComponent<Text>();

        //状态
        tf = transform.Find("State");
        m_txtState = tf.GetComponent<Text>();

        //粉丝人数
        tf = transform.Find("FansNumber");
        m_txtFansNumber = tf.GetComponent<Text>();

        //距离
        tf = transform.Find("Distance");
        m_txtDistance = tf.GetComponent<Text>();

        //屏蔽时间
        tf = transform.Find("ShieldTime");
        m_txtShieldTime = tf.GetComponent<Text>();

        m_btnItem = GetComponent<Button>();
        m_btnItem.onClick.AddListener(OnClickItem);
        
        //更多按钮
        m_tfMore = transform.Find("BtnMore");
        // The More button is wired to CancelCare, so pressing it opens the confirmation dialog
        // directly.
        m_tfMore.GetComponent<Button>().onClick.AddListener(CancelCare);
        m_tfMore.gameObject.SetActive(false);

        m_tfBtns = transform.Find("BtnMore/Btns");
        m_tfBtns.gameObject.SetActive(false);

        m_fixPlayerName = transform.Find("BtnMore/Btns/BtnSetName").GetComponent<Button>();
        m_fixPlayerName.onClick.AddListener(() =>
        {
        });

        m_cancelCare = transform.Find("BtnMore/Btns/BtnCancelCare").GetComponent<Button>();
        m_cancelCare.onClick.AddListener(() =>
        {
        });

        //屏蔽按钮
        m_tfRelieve = transform.Find("BtnRelieve");
        m_tfRelieve.GetComponent<Button>().onClick.AddListener(Relieve);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 更多设置按钮.
    /// </summary>
    private void More()
    {
        if (isOpen)
        {
           m_tfBtns.gameObject.SetActive(true);
            isOpen = false;
        }
        else
        {
            m_tfBtns.gameObject.SetActive(false);
            isOpen = true;
        }
       
    }

    /// <summary>
    /// The ID must be stored before SetIcon, which reads it for custom avatars, and SetShowHide
    /// runs after the texts are filled, so hidden fields still hold current data.
    /// </summary>
    public void SetData(RelationInfo ri)
    {
        m_lPlayerID = ri.m_lRoleID;
        m_txtName.text = ri.m_strRelationName;
        SetIcon((Int16)(ri.m_uIconID));
        RefreshGrade(ri);
        RefreshState(ri);
        // Shows m_uConcer before m_uFansNum, so 12 and 30 display as "12 / 30".
        m_txtFansNumber.text = string.Format("{0} / {1}", ri.m_uConcer, ri.m_uFansNum);
        m_txtDistance.text = ri.m_uDistance.ToString();
        m_txtShieldTime.text = ri.m_uShieldTime.ToString();

        SetShowHide();

        SetCareState(ri.m_isBoth);
    }

    /// <summary>
    /// 设置头像.
    /// </summary>
    /// <param name="sID"></param>
    void SetIcon(Int16 sID)
    {
        // Any other ID is looked up in the head icon table, and its sprite name is loaded from the
        // icon bundle.
        if (sID == GameDefine.CustomHeadIcon)
        {
            // Custom avatars load by player ID, not icon ID, so m_lPlayerID must be set before
            // this call, as SetData does. A callback that runs after the item is reused for
            // another player is ignored.
            ulong lPlayerID = m_lPlayerID;
            PhotoLoadMgr.Instance().LoadCustomHead(m_lPlayerID,(string strName,Texture tex) =>
            {
                if (tex == null || lPlayerID != m_lPlayerID)
                {
                    return;
                }
                m_imageHeadIcon.sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            });

        }
        else
        {
            Protoheadicon ph = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((int)sID);
            ResLoadMgr.Instance().LoadRes(ph.sprite, BundleResType.BundleResType_Icon, (BundleRes br) =>
            {
                Texture2D texture = br.m_resObj as Texture2D;
                if (texture == null)
                {
                    return;
                }
                // The sprite covers the whole texture with a centred pivot.
                m_imageHeadIcon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            });
        }
    }

    /// <summary>
    /// 获取状态字符串.
    /// </summary>
    /// <param name="state"></param>
    /// <returns></returns>
    string GetStateString(Byte state)
    {
        // Maps 0 online, 1 in a team, 2 in game and 3 offline, and any other byte falls back to
        // the unknown label.
        switch (state)
        {
            case 0:
                return "在线";
            case 1:
                return "组队中";
            case 2:
                return "游戏中";
            case 3:
                return "离线";
            default:
                return "未知";
        }
    }

    /// <summary>
    /// 刷新状态.
    /// </summary>
    void RefreshState(RelationInfo ri)
    {
        m_txtLastDynamic.text = ri.m_lastDynamic;
        m_txtState.text = GetStateString(ri.m_gameState);
    }

    /// <summary>
    /// 解除按钮
    /// </summary>
    void Relieve()
    {
      
    }

    void RefreshGrade(RelationInfo ri)
    {
        // The grade is cast to Int16 for the table key, and the icon loads asynchronously while
        // the visibility below is set at once.
        Protograde pg = Singleton<ProtoManager>.instance.ProtoGradeTable.get((Int16)(ri.m_uGrade));
        ResLoadMgr.Instance().LoadRes(pg.icon, BundleResType.BundleResType_Icon, (BundleRes br) =>
        {
            Texture2D texture = br.m_resObj as Texture2D;
            if (texture == null)
            {
                return;
            }
            m_imgGrade.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        });

        // At or above the maximum grade, the star count is shown as a number instead of star
        // images.
        if (ri.m_uGrade >= Singleton<ProtoManager>.instance.GetMaxGrade())
        {
            m_tfGradeMax.gameObject.SetActive(true);
            m_tfGradeNormal.gameObject.SetActive(false);
            m_textMaxNo.text = ri.m_uStar.ToString();
        }
        else
        {
            m_tfGradeMax.gameObject.SetActive(false);
            m_tfGradeNormal.gameObject.SetActive(true);
            //星级
            for (int i = 0;i < 5;i++)
            {
                Transform tfStar = m_listGradeStar[i];
                // Lights the first m_uStar stars: with 3, Star0 to Star2 show and Star3 and Star4
                // hide, and any value of 5 or more lights all five.
                tfStar.gameObject.SetActive(i < ri.m_uStar);
            }
        }
        
    }

    void FixSetPlayerName()
    {
        RelationPanel.Instance().OpenPlayerInfo(m_lPlayerID, m_txtName.text);
        m_tfBtns.gameObject.SetActive(false);
    }

    void CancelCare()
    {
        // The callback reads m_lPlayerID when the user confirms, not when the button is pressed,
        // so it acts on whichever player the item shows at that moment.
        SurePanel.Instance().SetInfo(7005, () =>
        {
            ServerMsgMgr.Instance().DelAttentionPlayer(m_lPlayerID);
        });

        // SetInfo runs first so the dialog holds the message and callback before it is shown.
        SurePanel.Instance().SetEnable(true);
    }

    /// <summary>
    /// 设置按钮显示隐藏
    /// </summary>
    void SetShowHide()
    {
        // Only the grade icon is toggled here; the Max and Normal star blocks keep the state
        // RefreshGrade gave them.
        m_curModel = RelationPanel.Instance().m_curModel;
        //更多按钮
        m_tfMore.gameObject.SetActive(m_curModel == 0);
        //状态
        m_txtState.gameObject.SetActive(m_curModel == 0);
        //最近动态
        m_txtLastDynamic.gameObject.SetActive(m_curModel == 0);
        //玩家等级
        m_imgGrade.gameObject.SetActive(m_curModel == 0 || m_curModel == 1);
        //玩家距离
        m_txtDistance.gameObject.SetActive(false);
        //粉丝人数
        m_txtFansNumber.gameObject.SetActive(m_curModel == 1);
        //解除按钮
        m_tfRelieve.gameObject.SetActive(m_curModel == 2);
        //屏蔽时间
        m_txtShieldTime.gameObject.SetActive(m_curModel == 2);
    }

    void SetCareState(UInt16 state)
    {
        // Only 1 shows the mutual mark, and every other value hides it.
        m_mutCareMark.gameObject.SetActive(state == 1);
    }

    void OnClickItem()
    {
        if (m_lPlayerID != 0)
        {
            // The local player's own entry opens the account panel on the person tab instead of
            // sending a view request to the server.
            if (m_lPlayerID == AccountInfoMgr.Instance().PlayerID)
            {
                AccountInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Person);
            }
            else
            {
                ServerMsgMgr.Instance().RequestViewRole(m_lPlayerID);
            }
        }
    }
}
