/*
 * One row of a ranked result list. SetData fills the row's child texts from a result message and
 * marks the local player's row. It loads the head icon either as the player's custom photo or from
 * the icon table through the bundle loader, and shows the "taopaoF" flag when selfout is 1.
 * Clicking the row opens the player's own account page, or requests a role view for another
 * player, using the id stored by SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using msg_class;

public class PlayerInfo : MonoBehaviour {
    /// <summary>
    /// Id of the player shown in this row. While it is 0 the click handler does nothing.
    /// </summary>
    private ulong m_playreID = 0;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetData(msg_class.result data)
    {
        RefreshOneRankData(this.transform, data);
    }

    private void RefreshOneRankData(Transform tfPlayer, msg_class.result data)
    {
        if (tfPlayer == null)
            return;

        // Stored before the widgets are filled, so OnClickItem knows which player this row shows.
        m_playreID = data.playerid;

        Button PlayerBtn = this.transform.GetComponent<Button>();
        PlayerBtn.onClick.AddListener(OnClickItem);

        Text RankNum = tfPlayer.FindChild("RankNum").GetComponent<Text>();
        RankNum.text = data.rank.ToString();

        Text Name = tfPlayer.FindChild("Name").GetComponent<Text>();
        Name.text = FactionMgr.GetFactionString(data.factionid, data.gamename);

        Text ID = tfPlayer.FindChild("ID").GetComponent<Text>();
        ID.text = data.rolename;

        Text Weight = tfPlayer.FindChild("Weight").GetComponent<Text>();
        Weight.text = data.weight.ToString();

        Text EatNum = tfPlayer.FindChild("EatNum").GetComponent<Text>();
        EatNum.text = data.eatnum.ToString();

        Text EatPlayer = tfPlayer.FindChild("EatPlayer").GetComponent<Text>();
        EatPlayer.text = data.eatplaynum.ToString();

        Text Gold = tfPlayer.FindChild("Gold").GetComponent<Text>();
        Gold.text = data.reward.ToString();

        // 标记自己
        Transform tfSign = tfPlayer.FindChild("Image");
        // Highlights the row only when it belongs to the logged-in player.
        if (data.playerid == AccountInfoMgr.Instance().PlayerID)
        {
            tfSign.gameObject.SetActive(true);
        }
        else
        {
            tfSign.gameObject.SetActive(false);
        }

        Image m_imgHeadIcon = tfPlayer.FindChild("Icon").GetComponent<Image>();

        // Custom photos load by player id. Other icons are looked up in the head-icon table by the
        // icon number and loaded by sprite name from the icon bundle.
        if (data.icon == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(data.playerid, delegate(string strName, Texture tex) {
                if (tex == null)
                    return;
                // Builds a sprite covering the whole texture with a centred pivot. A null texture
                // leaves the previous sprite in place.
                m_imgHeadIcon.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            });
        }
        else
        {
            var icon = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((int)data.icon);

            ResLoadMgr.Instance().LoadRes(icon.sprite, BundleResType.BundleResType_Icon, delegate(BundleRes br) {
                var tex = br.m_resObj as Texture2D;
                if (tex == null)
                    return;
                m_imgHeadIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            });
        }

        Transform mannerFlag = tfPlayer.Find("taopaoF");
        mannerFlag.gameObject.SetActive(data.selfout == 1);
    }

    /// <summary>
    /// Clicking your own row opens the personal tab of the account panel instead of sending a view
    /// request for yourself.
    /// </summary>
    private void OnClickItem()
    {
        if (m_playreID != 0)
        {
            if (m_playreID == AccountInfoMgr.Instance().PlayerID)
            {
                AccountInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Person);
            }
            else
            {
                ServerMsgMgr.Instance().RequestViewRole(m_playreID);
            }
        }
    }
}
