/*
 * Searches for a player by name and shows the found player's name and head icon, with a follow,
 * unfollow or mutual-follow button chosen by attention state. A search sends the name to the
 * server; SetData then displays the result and stores the player ID used by the follow, unfollow
 * and view requests. Editing the input hides the shown result and buttons as soon as the text
 * changes. Closing resets all controls and deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class RelationFindFriendPanel : UIPanel
{
    public static RelationFindFriendPanel Instance()
    {
        return m_instance;
    }
    void Awake()
    {
        m_instance = this;

        // onEndEdit stores the name, and onValueChanged hides any shown result on every edit.
        m_inputCtrl = transform.Find("BackImage/InputField").GetComponent<InputField>();
        m_inputCtrl.onEndEdit.AddListener(InputPlayerName);
        m_inputCtrl.onValueChanged.AddListener(OnInputChanged);

        m_btnClose = transform.Find("BackImage/BtnClose").GetComponent<Button>();
        m_btnClose.onClick.AddListener(Close);

        m_btnSearch = transform.Find("BackImage/InputField/BtnSearch").GetComponent<Button>();
        m_btnSearch.onClick.AddListener(() => ButtonInputPlayerName());

        m_btnConcern = transform.Find("BackImage/BtnConcern").GetComponent<Button>();
        m_btnConcern.onClick.AddListener(() => Concern());
        // The three state buttons and the icon start hidden until SetData shows a result.
        m_btnConcern.gameObject.SetActive(false);

        m_btnCancleConcern = transform.Find("BackImage/BtnCancleConcern").GetComponent<Button>();
        m_btnCancleConcern.onClick.AddListener(() => CancelConcern());
        m_btnCancleConcern.gameObject.SetActive(false);

        m_btnMutConcern = transform.Find("BackImage/BtnMutConcern").GetComponent<Button>();
        // The mutual-follow button also runs CancelConcern, so pressing it asks to remove the
        // follow.
        m_btnMutConcern.onClick.AddListener(() => CancelConcern());
        m_btnMutConcern.gameObject.SetActive(false);


        Transform trans = transform.Find("BackImage/PlayerIcon");
        m_playerIcon = trans.GetComponent<Image>();
        trans.gameObject.SetActive(false);
        m_btnPlayerIcon = trans.GetComponent<Button>();
        m_btnPlayerIcon.onClick.AddListener(() => GetPlayerInfo());

        m_playerName = transform.Find("BackImage/PlayerName").GetComponent<Text>();

    }

    /// <summary>
    /// Empty input leaves the previous m_inputName in place; the search button overwrites it from
    /// the field in any case.
    /// </summary>
    void InputPlayerName(string name)
    {
        if (name == string.Empty || name == string.Empty)
        {
            return;
        }

        m_inputName = name;
    }

    /// <summary>
    /// Reads the field directly, so a search works even if editing has not ended; empty text sends
    /// no request.
    /// </summary>
    void ButtonInputPlayerName()
    {
        m_inputName = m_inputCtrl.text;
        if (string.IsNullOrEmpty(m_inputName))
        {
            return;
        }
        ServerMsgMgr.Instance().RequestFindAttention(m_inputName);
    }

    void OnInputChanged(string name)
    {
        HideConcerButton();
    }

    /// <summary>
    /// Name, ID and state are applied at once, but the sprite is set later in a load callback. The
    /// icon object is activated before that callback runs.
    /// </summary>
    public void SetData(ulong playerID, string playerName, ushort iconID, short result, ushort state)
    {
        m_resultState = result;
        m_playerID = playerID;
        m_strPlayerName = playerName;
        m_playerName.text = m_strPlayerName;
        m_attentionState = state;

        // The custom-head marker loads a picture by player ID; any other ID looks up a sprite name
        // in the head icon table and loads it as an icon bundle resource.
        if (iconID == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(m_playerID, (string strName, Texture tex) =>
            {
                    if (tex != null)
                    {
                        m_playerIcon.sprite = UnityEngine.Sprite.Create((Texture2D)tex,new Rect(0,0,tex.width,tex.height),new Vector2(0.5f,0.5f));
                    }
                }
                );
        }
        else
        {
            Protoheadicon protoHeadIcon = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get(iconID);
            ResLoadMgr.Instance().LoadRes(protoHeadIcon.sprite,
                                          BundleResType.BundleResType_Icon,
                 (BundleRes br) =>
                 {
                    Texture2D tex = br.m_resObj as Texture2D;
                    // If the loaded object is not a Texture2D, the previous sprite stays.
                    if (tex == null)
                    {
                        return;
                    }

                    m_playerIcon.sprite = UnityEngine.Sprite.Create(tex ,
                                                                    new Rect(0, 0, tex.width, tex.height),
                                                                    new Vector2(0.5f, 0.5f));
                 });
        }

        m_playerIcon.gameObject.SetActive(true);

        SetCareState(state);
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            transform.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Blocks following oneself by comparing the input text with the own name (notice 10010). The
    /// buttons switch to state 1 right after the request is sent, without waiting for a reply.
    /// </summary>
    void Concern()
    {
        if (m_inputCtrl.text == AccountInfoMgr.Instance().Name)
        {
            NoticeMgr.Instance().Notice(10010);
            return;
        }
        ServerMsgMgr.Instance().AttentionPlayer(m_playerID);
        SetCareState(1);
    }

    void CancelConcern()
    {
        if (m_inputCtrl.text == AccountInfoMgr.Instance().Name)
        {
            NoticeMgr.Instance().Notice(10010);
            return;
        }
        // The removal runs only after the 7005 dialog is confirmed; the buttons then switch to
        // state 0.
        SurePanel.Instance().SetInfo(7005, () => { ServerMsgMgr.Instance().DelAttentionPlayer(m_playerID);
                                                   SetCareState(0); });
        SurePanel.Instance().SetEnable(true);
    }

    void Init()
    {
        m_playerIcon.gameObject.SetActive(false);
        m_inputCtrl.text = string.Empty;
        m_playerName.text = string.Empty;
        m_btnConcern.gameObject.SetActive(false);
        m_btnCancleConcern.gameObject.SetActive(false);
        m_btnMutConcern.gameObject.SetActive(false);
    }

    void GetPlayerInfo()
    {
        // An ID of 0 means no player has been found yet, so no request is sent.
        if (m_playerID == 0)
            return;
        ServerMsgMgr.Instance().RequestViewRole(m_playerID);
    }

    void Close()
    {
        Init();
        transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// State 0 or 531 shows follow, 1 shows unfollow and 2 shows mutual; any other state hides all
    /// three.
    /// </summary>
    void SetCareState(ushort state)
    {
        m_btnConcern.gameObject.SetActive((state == 0) || (state == 531));
        m_btnCancleConcern.gameObject.SetActive(state == 1);
        m_btnMutConcern.gameObject.SetActive(state == 2);
    }

    /// <summary>
    /// 隐藏玩家信息和关注按钮
    /// </summary>
    void HideConcerButton()
    {
        m_playerIcon.gameObject.SetActive(false);
        m_playerName.text = string.Empty;
        m_btnConcern.gameObject.SetActive(false);
        m_btnCancleConcern.gameObject.SetActive(false);
        m_btnMutConcern.gameObject.SetActive(false);
    }

    InputField m_inputCtrl;
    Button m_btnClose;
    Button m_btnSearch;
    Button m_btnConcern;
    Button m_btnCancleConcern;
    Button m_btnMutConcern;
    Image m_playerIcon;
    Button m_btnPlayerIcon;
    Text m_playerName;

    string m_inputName;

    static RelationFindFriendPanel m_instance;

    ulong m_playerID;
    string m_strPlayerName;

    short m_resultState;
    ushort m_attentionState;

    List<RelationInfo> m_reInfos;
}
