/*
 * Offers a reconnect prompt using the server address and room type stored by SetRelinkData. The
 * reconnect button restores the room type, reuses a live connection or opens a new one, and hides
 * the panel. OnConnected then switches to the game state and asks the server to reconnect the room
 * while GameStateMgr.NeedReLink is set. The close button gives up instead: it clears that flag,
 * disconnects the room, hides the loading panels and shows the hall.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReLinkPanel : UIPanel
{
    private static ReLinkPanel m_instance;

    //先使用原来的ip和port去连接
    string m_strIP;
    uint m_uPort;
    byte m_bRoomType;

    public static ReLinkPanel Instance()
    {
        return m_instance;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnConnected(bool bOK)
    {
        // On failure the state changes to game only if it is not already game; otherwise the hall
        // is shown.
        if (!bOK)
        {
            NoticeMgr.Instance().Notice("创建连接失败");
            if(GameStateMgr.Instance().CurrentGameState != eGameState.eGameState_Game)
            {
                GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Game);
            }
            else
            {
                HallPanel.Instance().SetEnable(true);
            }
            return;
        }

        if (GameStateMgr.NeedReLink)
        {
            GameStateMgr.Instance().ChangeGameState(eGameState.eGameState_Game);
            // Clearing the flag after the switch keeps a later successful connect from requesting
            // another room reconnect.
            GameStateMgr.NeedReLink = false;

            // 请求重连    
            ServerMsgMgr.Instance().ReconnectRoom(true);
        }
    }

    void Awake()
    {
        m_instance = this;
        //重连按钮
        Button btn = transform.FindChild("Button").GetComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            AccountInfoMgr.Instance().RoomType = m_bRoomType;

            // While connected no new connection is made, and OnConnected(true) runs
            // directly.
            if (NetManager.Instance().OnLineState == NetManager.eLineState.eLineState_Connected)
            {
                OnConnected(true);
            }
            else
            {
                 // The port is cast to int; any port up to 65535 keeps its value.
                 ServerMsgMgr.Instance().ConnectServer(m_strIP, (int)m_uPort, OnConnected);
            }
            // The panel hides in both branches; in the connected branch OnConnected has already
            // run by this point.
            SetEnable(false);
        });

        //关闭按钮
        Button btnClose = transform.FindChild("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            GameStateMgr.NeedReLink = false;
            ServerMsgMgr.Instance().DisConnectRoom();
            SetEnable(false);
            LoadingPanel.Instance().SetEnable(false);
            HallPanel.Instance().SetEnable(true);
            GameLoadingPanel.Instance().SetEnable(false);
            
        });
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
    }

    /// <summary>
    /// Must be called before the reconnect button is used, or the connect gets a null address and
    /// port 0.
    /// </summary>
    public void SetRelinkData(string ip, uint uPort, byte roomType)
    {
        m_strIP = ip;
        m_uPort = uPort;
        m_bRoomType = roomType;
    }
}
