/*
 * Fills one row of a match-record list from a LogResult and places it at its index. Clicking an
 * ordinary row closes the account, log and rank panels and requests that player's role view. A row
 * marked as the next request instead asks AllLogResultPanel to show the data of its game id.
 */
using UnityEngine;
using UnityEngine.UI;
public class LogContainer : MonoBehaviour
{
    //这一行所有的按钮
    private Button m_btnSelf;

    //当为true时 表示这是下一次请求的时间轴类型
    private bool m_bNextRequest;

    private LogResult m_data = new LogResult();

    void Awake()
    {
        m_btnSelf = gameObject.GetComponent<Button>();
        m_btnSelf.onClick.AddListener(OnClick);
    }

    public void SetData(LogResult data, int nIndex, bool bNext)
    {
        m_data = data;
        m_bNextRequest = bNext;
        RefreshOneRankData(transform, data);
        
        // Rows are placed 160 units apart going down: row 0 sits at y=0 and row 3 at y=-480.
        transform.localPosition = new Vector3(0, -160 * nIndex, 0);
    }

    void RefreshOneRankData(Transform tfPlayer, LogResult data)
    {
        //排名
        Text txtRank = tfPlayer.FindChild("RankNum").GetComponent<Text>();
        txtRank.text = data.uRank.ToString();
        //名称
        Text txtName = tfPlayer.FindChild("Name").GetComponent<Text>();
        txtName.text = data.strName;
        //头像
        Image icon = tfPlayer.Find("Icon").GetComponent<Image>();
        // A custom head is loaded per player through PhotoLoadMgr; any other icon id is looked up
        // in the head-icon table. Both loads finish in callbacks, and the sprite is replaced only
        // when a texture arrives.
        if (data.uIcon == GameDefine.CustomHeadIcon)
        {
            //更换自定义头像
            PhotoLoadMgr.Instance().LoadCustomHead(data.uPlayerID, (string strName, Texture tex) =>
            {
                if (tex != null)
                {
                    icon.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            });
        }
        else
        {
            Protoheadicon pic = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((int)data.uIcon);
            // Icon ids missing from the table leave the current sprite unchanged.
            if (pic != null)
            {
                ResLoadMgr.Instance().LoadRes(pic.sprite, BundleResType.BundleResType_Icon, (BundleRes br) =>
                {
                    Texture2D tex = br.m_resObj as Texture2D;
                    if (tex == null)
                        return;
                    icon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                });
            }
        }
        //账号
        Text txtAccount = tfPlayer.FindChild("ID").GetComponent<Text>();
        txtAccount.text = data.strAccount;
        //重量
        Text txtWeight = tfPlayer.FindChild("Weight").GetComponent<Text>();
        txtWeight.text = data.uWeight.ToString();
        //服务器
        Text txtArea = tfPlayer.FindChild("Area").GetComponent<Text>();
        txtArea.text = data.strArea;
        //奖池
        Text txtGold = tfPlayer.FindChild("Gold").GetComponent<Text>();
        txtGold.text = data.uMoney.ToString();
        //模式
        Text txtMode = tfPlayer.FindChild("Mode").GetComponent<Text>();
        // A type of 1 shows as personal, and every other value shows as team.
        txtMode.text = data.uType == 1 ? "个人" : "团队";
        //收录
        Text txtEatNum = tfPlayer.FindChild("EatNum").GetComponent<Text>();
        txtEatNum.text = data.uEat.ToString();
        //玩家数
        Text txtPlayerNum = tfPlayer.FindChild("EatPlayer").GetComponent<Text>();
        txtPlayerNum.text = data.uEatPlayer.ToString();
    }

    void OnClick()
    {
        //不是请求下一次时光轴的
        if (!m_bNextRequest)
        {
            AccountInfoPanel.Instance().SetEnable(false, PageTab.PageTab_Old);
            AllLogResultPanel.Instance().SetEnable(false);
            RankPersonPanel.Instance().SetEnable(false);
            ServerMsgMgr.Instance().RequestViewRole(m_data.uPlayerID);
        }
        else//是下一次的请求
        {
            // Game data is shown only when the record carries a non-empty game id.
            if (m_data.strGameID != string.Empty && m_data.strGameID != string.Empty)
                AllLogResultPanel.Instance().ShowGameData(m_data.strGameID);
        }
    }
}
