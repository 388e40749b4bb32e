/*
 * One row of a ranking list. Awake finds the row's texts, head icon, grade block and five star
 * markers. RefreshData first hides the grade block and both number texts and fills the rank, name
 * and head icon. It then uses the type code to cast the data to RankGrade or RankEat and show that
 * part; type 3 and other types show only the common fields. Icons load asynchronously and are set
 * in callbacks. Clicking the row opens the account panel if the row is the current player;
 * otherwise it asks the server for that role.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//排名条目
public class RankItem : MonoBehaviour
{




    Text m_textRank;
    Text m_textName;
    Image m_imgHeadIcon;

    Text m_textAdd;
    Text m_textTotal;

    Transform m_tfGrade;
    Image m_imgGradeIcon;

    Transform m_tfGradeMax;
    Transform m_tfGradeNormal;
    Text m_textMaxNo;
   

    /// <summary>
    /// Both this and m_uPlayerID hold data.uRoleID; this one goes to the custom head loader, the
    /// other to the click handler.
    /// </summary>
    ulong m_playerID = 0;

    Button m_btn;

    ulong m_uPlayerID;

    /// <summary>
    /// Star0..Star4 in order; RefreshGrade indexes exactly five.
    /// </summary>
    List<Transform> m_listGradeStar = new List<Transform>();


    public RankItem()
    {
    }
    private void Awake()
    {
        m_textRank = transform.Find("Rank").GetComponent<Text>();
        m_textName = transform.Find("Name").GetComponent<Text>();
        m_imgHeadIcon = transform.Find("Icon").GetComponent<Image>();
        m_textAdd = transform.Find("AddNo").GetComponent<Text>();
        m_textTotal = transform.Find("TotalNo").GetComponent<Text>();

        m_tfGrade = transform.Find("Grade");
        m_imgGradeIcon = m_tfGrade.Find("Icon").GetComponent<Image>();
        m_tfGradeMax = m_tfGrade.Find("Max");
        m_tfGradeNormal = m_tfGrade.Find("Normal");

        m_btn = transform.GetComponent<Button>();
        m_btn.onClick.AddListener(OnClickItem);
        
        m_textMaxNo = m_tfGradeMax.Find("No").GetComponent<Text>();
        for( int i=0;i<5;++i)
        {
            Transform t = m_tfGradeNormal.Find("Star" + i);
            m_listGradeStar.Add(t);
        }

    }
    void RefreshCommon(RankDataBase data)
    {
        m_textRank.text = data.uRankNo.ToString();
        m_textName.text = data.strName;
        m_playerID = data.uRoleID;

        // A custom head is loaded per player by ID; any other ID looks up its sprite name in the
        // head icon table.
        if (data.uIconID == GameDefine.CustomHeadIcon)
        {
            PhotoLoadMgr.Instance().LoadCustomHead(m_playerID, (string strName,Texture tex) =>
                {
                    if (tex != null)
                    {
                        // The sprite covers the whole texture with a centred pivot.
                        m_imgHeadIcon.sprite = Sprite.Create(tex as Texture2D, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    }
                });
        }
        else
        {
            //设置头像

            //头像
            Protoheadicon protoIcon = Singleton<ProtoManager>.instance.ProtoHeadIconTable.get((int)data.uIconID);
            ResLoadMgr.Instance().LoadRes(protoIcon.sprite, BundleResType.BundleResType_Icon, (BundleRes br) =>
            {
                Texture2D text = br.m_resObj as Texture2D;
                if (text == null)
                    return;
                m_imgHeadIcon.sprite = Sprite.Create(text, new Rect(0, 0, text.width, text.height), new Vector2(0.5f, 0.5f));
            });
        }

    }
    void RefreshGrade(RankGrade data)
    {

        // 设置等级
        Protograde protoGrade = Singleton<ProtoManager>.instance.ProtoGradeTable.get((short)(data.uGrade));
        ResLoadMgr.Instance().LoadRes(protoGrade.icon, BundleResType.BundleResType_Icon, (BundleRes br) =>
        {
            Texture2D text = br.m_resObj as Texture2D;
            if (text == null)
                return;
            m_imgGradeIcon.sprite = Sprite.Create(text, new Rect(0, 0, text.width, text.height), new Vector2(0.5f, 0.5f));
        });
        // At or above the top grade, the star count is shown as a number; below it, the count
        // lights stars.
        if (data.uGrade >= Singleton<ProtoManager>.instance.GetMaxGrade())//最高级
        {
            m_tfGradeMax.gameObject.SetActive(true);
            m_tfGradeNormal.gameObject.SetActive(false);

            m_textMaxNo.text = data.uStar.ToString();
        }
        else
        {
            m_tfGradeMax.gameObject.SetActive(false);
            m_tfGradeNormal.gameObject.SetActive(true);

            // e.g. uStar 3 turns on Star0..Star2 and turns off Star3 and Star4; any count above 5
            // lights all five.
            for (int i = 0; i < 5; ++i)
            {
                m_listGradeStar[i].gameObject.SetActive(i < data.uStar);
            }

        }
    }
    void RefreshEat(RankEat data,ushort uChild)
    {
        // Children 1 and 2 show the added number and child 3 shows the total; any other child
        // keeps the total that RefreshData turned on.
        if (uChild == 1)
        {
            m_textAdd.gameObject.SetActive(true);
            m_textTotal.gameObject.SetActive(false);
        }
        else if (uChild == 2)
        {
            m_textAdd.gameObject.SetActive(true);
            m_textTotal.gameObject.SetActive(false);
        }
        else if (uChild == 3)
        {
            m_textAdd.gameObject.SetActive(false);
            m_textTotal.gameObject.SetActive(true);
        }
        // Both texts are filled every time, whichever one is visible.
        m_textAdd.text = data.uAddnum.ToString();
        m_textTotal.text = data.uTotalnum.ToString();

    }
    public void RefreshData(RankDataBase data,ushort uType,ushort uChild )
    {
        m_uPlayerID = data.uRoleID;

        // Resetting first means a reused row loses the parts of its previous type.
        m_tfGrade.gameObject.SetActive(false);
        m_textAdd.gameObject.SetActive(false);
        m_textTotal.gameObject.SetActive(false);

        RefreshCommon(data);

     switch(uType)
        {
            case 1://等级
                m_tfGrade.gameObject.SetActive(true);
                // The cast throws if uType does not match the object's real type.
                RefreshGrade((RankGrade)data);
                break;
            case 2://爱吃的人
                // Total is shown by default; RefreshEat may swap it for the added number.
                m_textTotal.gameObject.SetActive(true);
                RefreshEat((RankEat)data,uChild);
                break;
            case 3:
                break;
            default:
                break;
        }

    }
    void OnClickItem()
    {
        // Zero means no role has been set, so the click does nothing.
        if (m_uPlayerID != 0)
        {

            if (m_uPlayerID == AccountInfoMgr.Instance().PlayerID)
            {
                AccountInfoPanel.Instance().SetEnable(true, PageTab.PageTab_Person);
            }
            else
            {
                ServerMsgMgr.Instance().RequestViewRole(m_uPlayerID);
            }

        }
    }
}
