/*
 * Announces a chest the player has just gained. When tapped, it flies an effect chosen by the
 * chest type from the main panel to its chest button and moves the settlement procedure on.
 * NoticeBox stores the box ID and type, loads the icon, shows the panel and plays an effect on its
 * frame. OnPointerClick hides the panel, runs DoUIEffect with the stored type and then calls
 * GoNext.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BoxNoticePanel : MonoBehaviour, IPointerClickHandler
{
    private static BoxNoticePanel m_instance;

    private Transform m_tfParent;
    private Image m_imgBoxIcon;
    private int m_nShowType;
    private uint m_uID;
    /// <summary>
    /// Move-effect IDs indexed by box type minus one, so only types 1 to 3 have an effect.
    /// </summary>
    private int[] m_arryEffectID = new int[] { 3012, 3013, 3014 };

    public static BoxNoticePanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        m_tfParent = transform.Find("Frame");

        m_imgBoxIcon = transform.Find("Frame/BoxIcon").GetComponent<Image>();
    }

    /// <summary>
    /// Any click anywhere on the panel closes it. GoNext runs even when DoUIEffect logged an
    /// out-of-range type and played nothing.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        SetEnable(false);

        DoUIEffect();

        //进行下一步流程
        ProceduresSettlementMgr.Instance().GoNext();
    }

    public void NoticeBox(uint uID)
    {
        // While the game state is eGameState_Game no notice is shown; the settlement data is
        // cleared instead and the panel is left as it is.
        if (GameStateMgr.Instance().CurrentGameState == eGameState.eGameState_Game)
        {
            ProceduresSettlementMgr.Instance().ClearData();
            return;
        }

        m_uID = uID;
        Protobox data = Singleton<ProtoManager>.instance.ProtoBoxMgr.get((int)uID);

        if (null != data)
        {
            Protoboxrule dataRule = Singleton<ProtoManager>.instance.ProtoBoxRuleTable.get((int)data.type);
            m_nShowType = data.type;
            ResLoadMgr.Instance().LoadRes(dataRule.icon, BundleResType.BundleResType_Icon,
                (br) =>
                {
                    Texture2D tex = br.m_resObj as Texture2D;
                    if (tex == null)
                    {
                        return;
                    }
                    m_imgBoxIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                });
        }
        else
        {
            // A box missing from the table shows nothing, and the settlement moves on.
            ProceduresSettlementMgr.Instance().GoNext();
            return;
        }

        SetEnable(true);

        //开始播放特效
        UIEffectMgr.Instance().AddEffect(3006, m_tfParent, Vector3.one, Vector3.zero, null);
    }

    private void DoUIEffect()
    {
        Transform tfTopUI = MainPanel.Instance().transform;
        Transform tfButtonTarget = tfTopUI.Find("ButtonChest");
        // For example type 2 gives index 1 and effect 3013; type 0 or 4 falls outside the array,
        // logs the box ID and plays no effect.
        int nArryIndex = m_nShowType - 1;
        if (nArryIndex >= m_arryEffectID.Length || nArryIndex < 0)
        {
            Debug.LogError("Get error box id when show get box effect with id is " + m_uID);
            return;
        }
        // The effect is parented to the main panel and sent toward its ButtonChest child.
        UIEffectMgr.Instance().MoveEffect(m_arryEffectID[nArryIndex], tfTopUI, Vector3.zero, Vector3.one, null, tfButtonTarget);
    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
    }
}
