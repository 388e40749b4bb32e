/*
 * Shows the profile of the player held in RankPersonInfoMgr (its PlayerID and m_attr) and offers
 * follow, unfollow and join-room actions for that player. Awake caches the child widgets by path
 * and wires their listeners. SetEnable(true) shows the panel and calls Refresh, which copies the
 * manager's data into the widgets. SetCareState picks which of the three follow buttons is
 * visible. The join button runs FollowJoinRoom, which either reuses a live connection or opens
 * one; both paths end in OnConnect, which asks to follow into the player's room or reconnects to
 * the account's own room.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class RankPersonPanel : MonoBehaviour
{
    private static RankPersonPanel m_instance;

    private Text m_textAccount;
    private Image m_imgHeadFrame;
    private Image m_imgHeadIcon;
    private Transform m_tfVipFlag;
    private Text m_textName;
    private Transform m_tfSex0;
    private Transform m_tfSex1;
    private Text m_textAge;
    private Text m_textArea;
    private Button m_btnSet;
    private InputField m_inputfSigture;

    //关注
    Button m_btnCare;
    Button m_btnCancelCare;
    Button m_btnMutCare;
    ulong resultState;
    /// <summary>
    /// Exactly one button shows for 0, 531, 1 or 2, and any other value hides all three; the raw
    /// value is also kept in resultState.
    /// </summary>
    public void SetCareState(UInt16 state)
    {
        resultState = state;
        m_btnCare.gameObject.SetActive(state == 0 || state == 531);
        m_btnCancelCare.gameObject.SetActive(state == 1);
        m_btnMutCare.gameObject.SetActive(state == 2);
    }
    // 粉丝
    private Text m_textAttention;
    private Text m_textFans;

    private Transform m_tfFollowJoinRoom;
    private int m_nCurSelect;
    private Button m_btnFollowJoinRoom;

    public static RankPersonPanel Instance()
    {
        return m_instance;
    }

    // Use this for initialization
    void Awake()
    {
        m_instance = this;

        // Each path must exist under this transform, or Find returns null and the chained
        // GetComponent throws, which stops the rest of Awake.
        m_textAccount = transform.Find("AccountID").GetComponent<Text>();
        m_imgHeadFrame = transform.Find("HeadContainer/Frame").GetComponent<Image>();
        m_imgHeadIcon = transform.Find("HeadContainer/Frame/Icon").GetComponent<Image>();
        m_tfVipFlag = transform.Find("FlagVip");
        m_textName = transform.Find("Name").GetComponent<Text>();
        m_tfSex0 = transform.Find("FlagSex0");
        m_tfSex1 = transform.Find("FlagSex1");
        m_textAttention = transform.Find("AttentionText").GetComponent<Text>();
        m_textFans = transform.Find("FansText").GetComponent<Text>();
        m_textAge = transform.Find("Age").GetComponent<Text>();
        m_textArea = transform.Find("Area").GetComponent<Text>();
        m_inputfSigture = transform.Find("Sigture").GetComponent<InputField>();
        m_inputfSigture.onEndEdit.AddListener(OnEditEnd);
        // The signature is display-only here, so the empty OnEditEnd handler never has an edit to
        // react to.
        m_inputfSigture.interactable = false;
        //---关注----
        m_btnCare = transform.Find("ButtonCare").GetComponent<Button>();
        m_btnCare.onClick.AddListener(OnCare);
        // All follow buttons start hidden until SetCareState chooses one.
        m_btnCare.gameObject.SetActive(false);
        m_btnCancelCare = transform.Find("ButtonCancelCare").GetComponent<Button>();
        m_btnCancelCare.onClick.AddListener(OnCancelCare);
        m_btnCancelCare.gameObject.SetActive(false);
        m_btnMutCare = transform.Find("ButtonMutCare").GetComponent<Button>();
        // The mutual-follow button also goes through OnCancelCare, so pressing it asks to confirm
        // an unfollow.
        m_btnMutCare.onClick.AddListener(()=> OnCancelCare());
        m_btnMutCare.gameObject.SetActive(false);
        //------------
        //金币房加入该玩家的房间
        m_tfFollowJoinRoom = transform.Find("BtnFollow");
        m_btnFollowJoinRoom = m_tfFollowJoinRoom.GetComponent<Button>();
        m_btnFollowJoinRoom.onClick.AddListener(FollowJoinRoom);
    }

    void OnEditEnd(string strEdit)
    {

    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
        if (bEnable)
            Refresh();
    }

    private void SetIcon(short sID)
    {
        // Custom heads are fetched by player ID; other IDs are looked up in the head-icon table
        // and loaded from an icon bundle. Both loads report back through a callback, and a null
        // texture leaves the previous sprite in place.
        if (sID == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(RankPersonInfoMgr.Instance().PlayerID, (strName, tex) => 
            {
                if (tex == null)
                    return;

                // The sprite spans the whole texture with its pivot at the center; for a 128x128
                // texture the rect is (0, 0, 128, 128).
                m_imgHeadIcon.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            });
        }
        else
        {
            Protoheadicon info = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get(sID);
            ResLoadMgr.Instance().LoadRes(info.sprite, BundleResType.BundleResType_Icon, (BundleRes br) =>
            {
                Texture2D tex = br.m_resObj as Texture2D;
                if (tex == null)
                    return;

                m_imgHeadIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            });
        }
    }

    public void Refresh()
    {
        // A PlayerID of 0 skips the update, so the widgets keep whatever they showed before.
        if (RankPersonInfoMgr.Instance().PlayerID == 0)
            return;

        ATTR attr = RankPersonInfoMgr.Instance().m_attr;
        m_textAccount.text = RankPersonInfoMgr.Instance().PlayerID.ToString();
        m_textAttention.text = attr.nAttention.ToString();
        m_textFans.text = attr.nFans.ToString();

        SetIcon(attr.sIconID);

        m_tfVipFlag.gameObject.SetActive(attr.bVIP);

        m_textName.text = attr.strName;
        // Only sSex 0 shows FlagSex0; every other value, not just 1, shows FlagSex1.
        if (attr.sSex == 0)
        {
            m_tfSex0.gameObject.SetActive(true);
            m_tfSex1.gameObject.SetActive(false);
        }
        else
        {
            m_tfSex0.gameObject.SetActive(false);
            m_tfSex1.gameObject.SetActive(true);
        }

        m_textAge.text = attr.sAge.ToString();
        m_textArea.text = attr.strArea;

        // An empty signature is replaced with fixed placeholder text so the field is not left
        // blank.
        if (attr.strSignature != string.Empty && attr.strSignature != string.Empty)
        {
            m_inputfSigture.text = attr.strSignature;
        }
        else
        {
            m_inputfSigture.text = "这家伙很懒，什么都没有留下！！！";
        }

        // The join button is hidden when the shown player is the local account.
        m_tfFollowJoinRoom.gameObject.SetActive(RankPersonInfoMgr.Instance().PlayerID != AccountInfoMgr.Instance().PlayerID);
    }

    void OnCare()
    {
        // Only sends the request; the buttons change only when SetCareState is called with a new
        // state.
        ServerMsgMgr.Instance().AttentionPlayer(RankPersonInfoMgr.Instance().PlayerID);

    }
    void OnCancelCare()
    {
        // The removal request is sent only from the confirmation callback, so closing the dialog
        // without confirming keeps the follow.
        SurePanel.Instance().SetInfo(7005, () =>
           {
               ServerMsgMgr.Instance().DelAttentionPlayer(RankPersonInfoMgr.Instance().PlayerID);
           });
        SurePanel.Instance().SetEnable(true);
    }

    void OnConnect(bool bConnect)
    {
        // Failure returns before the interactable line; only the already-connected branch of
        // FollowJoinRoom disables the button, so this path has nothing to restore.
        if (!bConnect)
        {
            GameLoadingPanel.Instance().SetEnable(false);
            NoticeMgr.Instance().Notice(5008);
            return;
        }
        // With no stored room key the shown player's room is requested; with one, the game state
        // switches first and a room reconnect is asked for instead of following.
        if (AccountInfoMgr.Instance().JoinRoomKey == string.Empty)
        {
            ServerMsgMgr.Instance().FollowJoinRoom(RankPersonInfoMgr.Instance().PlayerID);
        }
        else
        {
            GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Game);
            // 请求重连    
            ServerMsgMgr.Instance().ReconnectRoom(true);
        }
        // Re-enables the button that the connected branch of FollowJoinRoom disabled.
        m_btnFollowJoinRoom.interactable = true;
    }

    private void FollowJoinRoom()
    {
        // While connected no new connection is opened, and OnConnect(true) runs at once.
        // The button is disabled first to block repeat clicks.
        if (NetManager.Instance().OnLineState == NetManager.eLineState.eLineState_Connected)
        {
            m_btnFollowJoinRoom.interactable = false;
            OnConnect(true);
            return;
        }

        // Otherwise the server entry at index m_nCurSelect is connected to, and ConnectServer
        // reports the result to OnConnect.
        msg_class.server svr = ServerMsgMgr.Instance().ServerList[m_nCurSelect];
        ServerMsgMgr.Instance().ConnectServer(svr.serverip, svr.port, OnConnect);
    }

}
