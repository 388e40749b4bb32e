/*
 * Fills one hall-of-fame entry with a player's head icon, name, year-and-week label and charm
 * value. It remembers the player id so that clicking the head icon asks the server to show that
 * player's role. The head image arrives asynchronously, either as a custom photo from PhotoLoadMgr
 * or as a table-defined icon loaded from the icon bundle.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharmHallOfFameNode : MonoBehaviour
{
    private Image m_imagHeadIcon;
    private Text m_textName;
    private Text m_textTime;
    private Text m_charmValue;
    private ulong m_uPlayerID;

    private void Awake()
    {
        m_imagHeadIcon = transform.Find("HeadIcon").GetComponent<Image>();
        m_textName = transform.Find("Name").GetComponent<Text>();
        m_textTime = transform.Find("Time").GetComponent<Text>();
        m_charmValue = transform.Find("CharmValue").GetComponent<Text>();
        var btn = transform.Find("HeadIcon").GetComponent<Button>();
        // The listener is registered once here, so every later SetNodeData only changes the id it
        // sends.
        btn.onClick.AddListener(OnClickHeadIcon);
    }

    public void SetNodeData(GiftRankingDataMgr.CharmHallOfFameSingleData data)
    {
        // Custom heads are fetched by player id. Other head ids are resolved through the head-icon
        // table to a sprite name, and an unknown id leaves the current image untouched.
        if (data.m_nHeadIcon == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(data.m_lPlayerID,
                (strName, tex) =>
                {
                    if (tex == null)
                    {
                        return;
                    }
                    // Builds a sprite covering the whole texture with a centred pivot. A null
                    // texture leaves the previous sprite in place.
                    m_imagHeadIcon.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                });
        }
        else
        {
            Protoheadicon protoheadicon = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get(data.m_nHeadIcon);
            if (protoheadicon != null)
            {
                ResLoadMgr.Instance().LoadRes(protoheadicon.sprite, BundleResType.BundleResType_Icon, LoadHeadIcon);
            }
        }

        m_textName.text = data.m_strName;
        // Builds the label as the year, then the week number, each followed by its Chinese unit
        // character.
        m_textTime.text = data.m_nYear.ToString() + "年" + " 第" + data.m_nWeek.ToString() + "周";
        m_charmValue.text = data.m_nCharmValue.ToString();
        // Read by OnClickHeadIcon, so a click always targets the entry most recently set.
        m_uPlayerID = data.m_lPlayerID;
    }

    private void LoadHeadIcon(BundleRes br)
    {
        Texture2D texture2D = br.m_resObj as Texture2D;
        if (texture2D == null)
        {
            return;
        }
        m_imagHeadIcon.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
    }

    private void OnClickHeadIcon()
    {
        ServerMsgMgr.Instance().RequestViewRole(m_uPlayerID);
    }
}
