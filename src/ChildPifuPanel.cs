/*
 * Previews one skin record on a ball that a child camera renders into a RenderTexture shown by a
 * RawImage, and picks which action layout to show for that skin. SetData stores the record and
 * calls RefreshData. RefreshData rebuilds the ball under the camera, queues asynchronous prefab
 * loads whose callbacks all end in OnLoad, then chooses the out-of-print, owned, evolution,
 * synthesis or purchase layout. The buttons send buy, equip, unequip, evolution and synthesis
 * requests through ServerMsgMgr. Results come back through AccountInfoMgr's add-skin event, which
 * SetEnable subscribes while the panel is shown and unsubscribes on hide. m_bIsBusy blocks every
 * action while the upgrade effect plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//皮肤详细信息面板
public class ChildPifuPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance() returns null until this panel's GameObject has awoken; if
    /// several panels awake, the last one is kept.
    /// </summary>
    private static ChildPifuPanel m_instance = null;

    private Camera m_camera;
    private RawImage m_rawImg;
    private RenderTexture m_rt;
    /// <summary>
    /// Root "Ball" object that holds the loaded prefabs; RefreshData destroys and recreates it, and
    /// a load that finishes after that is dropped, so OnLoad parents only the current skin's parts.
    /// </summary>
    private Transform m_tfCamreChild;

    private Text m_textName;
    private Text m_textLevel;

    private Transform m_tfTypeNotBuy;
    private Transform m_tfTypeBuy;
    private Transform m_tfTypeEvolution;
    private Transform m_tfOutPrint;

    private Text m_textOutDescribe;

    private Image m_imgEvolutionNeed;

    //如果不是进化皮肤才有的按钮
    private Button m_btnBuy;
    private Text m_textPrice;
    private Transform m_tfMoney1;
    private Transform m_tfMoney2;
    private Transform m_tfMoney3;

    //如果是进化皮肤才有的按钮
    private Button m_btnSyn;
    private Button m_btnUp;

    //如果是绝版皮肤才有的按钮
    private Button m_btnUnuseEvo;
    private Button m_btnUseEvo;

    //如果是非绝版皮肤才有的按钮
    private Button m_btnUseBuy;
    private Button m_btnUnuseBuy;

    private Button m_btnYanJing;

    private Text m_textProgress;
    private Image m_imgProgressFilled;

    /// <summary>
    /// True only while the upgrade effect started in OnAddPifu is playing; every action handler
    /// returns early while it is set, and SetEnable always clears it.
    /// </summary>
    private bool m_bIsBusy = false;

    /// <summary>
    /// The skin being shown; SetData replaces it, and so does OnAddPifu when the next skin of an
    /// evolution chain is granted.
    /// </summary>
    private Protoskin m_data = new Protoskin();

    public static ChildPifuPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        m_camera = transform.FindChild("Camera").GetComponent<Camera>();
        m_rawImg = transform.FindChild("RawImagebg/Image/RawImage").GetComponent<RawImage>();
        // Tapping the preview opens ImageShowPanel with the levels of this skin's evolution
        // record, the same as the yanjing button below; skins with no evolution record do nothing.
        Button btn = transform.FindChild("RawImagebg/Image").GetComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            Protoevolution ev = EvolutionMgr.Instance().GetEvolutionInfo(m_data.id);
            if (ev == null)
            {
                return;
            }
            ImageShowPanel.Instance().SetEnable(true);
            ImageShowPanel.Instance().SetImageShow(ev.levels);
        });

        // The camera draws into this 256x256 texture with a 24-bit depth buffer and the RawImage
        // displays it, so the ball appears inside the UI and not directly on screen.
        m_rt = new RenderTexture(256, 256, 24);
        m_camera.targetTexture = m_rt;
        m_rawImg.texture = m_rt;

        Button btnClose = transform.FindChild("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
        });
        m_textName = transform.FindChild("Name").GetComponent<Text>();

        // Each container is wired only if found, but the Refresh methods toggle all four
        // containers and their buttons, so they rely on every lookup here succeeding.
        m_tfTypeNotBuy = transform.FindChild("TypeNotBuyContainer");
        if (m_tfTypeNotBuy != null)
        {
            m_btnBuy = m_tfTypeNotBuy.Find("Buy").GetComponent<Button>();
            m_btnBuy.onClick.AddListener(OnBuy);
            m_textPrice = m_btnBuy.transform.Find("Price").GetComponent<Text>();
            m_tfMoney1 = m_btnBuy.transform.Find("Image1");
            m_tfMoney2 = m_btnBuy.transform.Find("Image2");
            m_tfMoney3 = m_btnBuy.transform.Find("Image3");
        }

        m_tfTypeBuy = transform.FindChild("TypeBuyContainer");
        if (m_tfTypeBuy != null)
        {
            // The Use and UnUse buttons in both the owned and evolution containers share the same
            // handlers, which choose the skin id themselves.
            m_btnUseBuy = m_tfTypeBuy.FindChild("ButtonUse").GetComponent<Button>();
            m_btnUseBuy.onClick.AddListener(OnUse);
            m_btnUnuseBuy = m_tfTypeBuy.FindChild("ButtonUnUse").GetComponent<Button>();
            m_btnUnuseBuy.onClick.AddListener(UnUse);
        }
        m_tfOutPrint = transform.Find("TypeOutPrintContainer");
        if (m_tfOutPrint != null)
        {
            m_textOutDescribe = m_tfOutPrint.Find("Text").GetComponent<Text>();
        }

        // Find matches names exactly, so the child must carry the trailing space that appears in
        // this path.
        m_tfTypeEvolution = transform.FindChild("TypeEvolutionContainer ");
        if (m_tfTypeEvolution != null)
        {
            m_btnUseEvo = m_tfTypeEvolution.FindChild("ButtonUse").GetComponent<Button>();
            m_btnUseEvo.onClick.AddListener(OnUse);
            m_btnUnuseEvo = m_tfTypeEvolution.FindChild("ButtonUnUse").GetComponent<Button>();
            m_btnUnuseEvo.onClick.AddListener(UnUse);
            m_btnUp = m_tfTypeEvolution.FindChild("ButtonUP").GetComponent<Button>();
            m_btnUp.onClick.AddListener(EvolutionSkin);
            m_btnSyn = m_tfTypeEvolution.FindChild("ButtonSynthesis").GetComponent<Button>();
            m_btnSyn.onClick.AddListener(SynthesisSkin);
            m_imgProgressFilled = m_tfTypeEvolution.FindChild("Progress/Filled").GetComponent<Image>();
            m_textProgress = m_tfTypeEvolution.FindChild("Progress/Text").GetComponent<Text>();
            m_imgEvolutionNeed = m_tfTypeEvolution.FindChild("ItemIcon").GetComponent<Image>();
            m_btnYanJing = m_tfTypeEvolution.FindChild("yanjing").GetComponent<Button>();
            m_btnYanJing.onClick.AddListener(() =>
            {
                Protoevolution ev = EvolutionMgr.Instance().GetEvolutionInfo(m_data.id);
                if (ev == null)
                {
                    return;
                }
                ImageShowPanel.Instance().SetEnable(true);
                ImageShowPanel.Instance().SetImageShow(ev.levels);
            });
        }
    }

    void Start()
    {
        GameDefine.UIScreenReset(transform);
    }

    void OnDestroy()
    {
        if (m_rt != null)
        {
            m_rt.Release();
            Destroy(m_rt);
            m_rt = null;
        }
    }

    void OnBuy()
    {
        if (m_bIsBusy)
        {
            return;
        }
        // Price starts as the list price; a valid mall discount replaces it with the sale
        // product's money. For example, list price 500 with discount money 300 checks the wallet
        // against 300. bDiscount routes the confirmed purchase through the mall and not through
        // the direct skin request.
        bool bDiscount = false;
        int price = m_data.price;
        int nMallID = MallMgr.Instance().GetMallIDWithItemID(m_data.id);//商城表ID
        if (MallMgr.Instance().IsDiscountValued(nMallID))
        {
            bDiscount = true;
            SaleProduct product = MallMgr.Instance().GetSaleProduct(nMallID);
            price = product.money;
        }
        // Time-limited skins can be bought only while their mall entry's limit is valid, otherwise
        // notice 7006 is shown. A valid limited skin also takes the mall path even without a
        // discount.
        if (m_data.limitsale != 0)
        {
            if (!MallMgr.Instance().IsTimeLimitAndValued(nMallID))
            {
                NoticeMgr.Instance().Notice(7006);
                return;
            }
            bDiscount = true;
        }
        //检测货币是否足够
        if (m_data.moneytype == 1)
        {
            // moneytype chooses the balance to compare: 1 checks Money, 2 Gold, 3 Token, each with
            // its own notice. Any other moneytype passes without a balance check.
            if (AccountInfoMgr.Instance().Money < price)
            {
                NoticeMgr.Instance().Notice(103);
                return;
            }
        }
        else if (m_data.moneytype == 2)
        {
            if (AccountInfoMgr.Instance().Gold < price)
            {
                NoticeMgr.Instance().Notice(102);
                return;
            }
        }
        else if (m_data.moneytype == 3)
        {
            if (AccountInfoMgr.Instance().Token < price)
            {
                NoticeMgr.Instance().Notice(104);
                return;
            }
        }
        // Nothing is sent until the player confirms in SurePanel. The callback captured bDiscount
        // and nMallID here, but it reads m_data when it runs, so it uses whichever skin is shown
        // at confirm time.
        SurePanel.Instance().SetInfo(7002, () =>
        {
            if (bDiscount)
            {
                ServerMsgMgr.Instance().BuyMallSkin(nMallID);
            }
            else
            {
                if (m_data.moneytype == 2)
                {
                    // On the direct path, moneytype 2 also reports the purchase to ThirdInterFace
                    // before the buy request is sent.
                    ThirdInterFace.Instance().PurChase(m_data.id.ToString(), m_data.type.ToString(), "1", m_data.moneytype.ToString(), "钻石");
                }
                ServerMsgMgr.Instance().RequestBuySkin(m_data.id);
            }
        });
        SurePanel.Instance().SetEnable(true);
    }

    void OnUse()
    {
        if (m_bIsBusy)
        {
            return;
        }
        // Equips the shown skin if it is owned, otherwise its time_skinid variant. For example, id
        // 12 not owned with time_skinid 112 owned sends RequestUseSkin(112, true). If neither is
        // owned, notice 4001 is shown. The panel then closes, which also unsubscribes from the
        // add-skin event.
        int nID = m_data.id;
        if (!AccountInfoMgr.Instance().IsHasSkin(m_data.id))
        {
            nID = m_data.time_skinid;
            if (!AccountInfoMgr.Instance().IsHasSkin(nID))
            {
                NoticeMgr.Instance().Notice(4001);
                return;
            }
        }
        ServerMsgMgr.Instance().RequestUseSkin(nID, true);
        SetEnable(false);
    }

    void UnUse()
    {
        if (m_bIsBusy)
        {
            return;
        }
        int nID = m_data.id;
        if (!AccountInfoMgr.Instance().IsHasSkin(m_data.id))
        {
            nID = m_data.time_skinid;
            if (!AccountInfoMgr.Instance().IsHasSkin(nID))
            {
                NoticeMgr.Instance().Notice(4001);
                return;
            }
        }
        // Same id choice as OnUse but sends false to unequip; the panel closes at once, so it is
        // not redrawn to show the changed state.
        ServerMsgMgr.Instance().RequestUseSkin(nID, false);
        SetEnable(false);
    }

    void EvolutionSkin()
    {
        if (m_bIsBusy)
        {
            return;
        }
        // RefreshEvolution shows tid -1 as MAX, and any negative tid stops here with notice 7001
        // and no request. Skins without an evolution record send nothing.
        Protoevolution evo = EvolutionMgr.Instance().GetEvolutionInfo(m_data.id);
        if (evo != null)
        {
            if (evo.tid < 0)
            {
                NoticeMgr.Instance().Notice(7001);
                return;
            }
            ServerMsgMgr.Instance().Evolution(m_data.id);
        }
    }

    void SynthesisSkin()
    {
        if (m_bIsBusy)
        {
            return;
        }
        // Sent with no local material check; the granted skin arrives later through OnAddPifu.
        ServerMsgMgr.Instance().Synthesis(m_data.id);
    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
        // Showing or hiding always clears the busy flag. The add-skin handler is attached only
        // while visible, so a hidden panel is not rebuilt by grants.
        m_bIsBusy = false;
        if (bEnable)
        {
            AccountInfoMgr.Instance().m_eventAddSkin += OnAddPifu;
        }
        else
        {
            AccountInfoMgr.Instance().m_eventAddSkin -= OnAddPifu;
        }
    }

    //添加皮肤的消息回掉
    void OnAddPifu(ushort uID)
    {
        if (m_data == null)
        {
            return;
        }
        // For skins with an evolution record, effect 3011 plays first and actions stay blocked
        // until its callback. Then a grant of the same id redraws the panel. A grant of the
        // chain's next id (GetNextID) swaps m_data to that skin's record, so the panel follows the
        // upgrade.
        if (EvolutionMgr.Instance().Has(m_data.id))
        {
            m_bIsBusy = true;
            UIEffectMgr.Instance().AddEffect(3011, this.transform, Vector3.one, Vector3.zero, delegate()
            {
                m_bIsBusy = false;
                if (m_data.id == uID)
                {
                    RefreshData();
                }
                if (EvolutionMgr.Instance().GetNextID(m_data.id) == uID)
                {
                    Protoskin proto = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get((short)uID);
                    m_data = proto;
                    RefreshData();
                }
            });
        }
        else if (m_data.id == uID)
        {
            // For other skins only a grant of the shown id matters: notice 4002 is shown unless
            // the skin has a synthesis record, and the panel then redraws.
            if (!SynthesisMgr.Instance().Has(uID))
            {
                NoticeMgr.Instance().Notice(4002);
            }
            RefreshData();
        }
    }

    void ClearChildData()
    {
        // Removes everything under the camera. Unity's Destroy takes effect at the end of the
        // frame, so childCount is read once and each index is visited exactly once, from last to
        // first.
        for (int i = m_camera.transform.childCount; i > 0; --i)
        {
            Destroy(m_camera.transform.GetChild(i - 1).gameObject);
        }
    }

    public void SetData(Protoskin ptData)
    {
        // Does not change visibility; that is left to SetEnable.
        m_data = ptData;
        RefreshData();
    }

    void RefreshData()
    {
        // The old Ball root is destroyed and every other camera child is cleared, so only the new
        // root remains once the frame ends.
        if (m_tfCamreChild != null)
        {
            Destroy(m_tfCamreChild.gameObject);
            m_tfCamreChild = null;
        }
        ClearChildData();//清除上一个数据

        //设定角色(预设)位置、缩放大小、旋转角度
        GameObject go = new GameObject("Ball");
        m_tfCamreChild = go.transform;
        m_tfCamreChild.SetParent(m_camera.transform);
        m_tfCamreChild.localPosition = Vector3.zero;
        m_tfCamreChild.localScale = GameDefine.SCALE_PROJECTION_BASEBALL;
        m_tfCamreChild.localRotation = Quaternion.identity;
        Transform tfRoot = m_tfCamreChild;
        Protoskin proto;
        int nID;
        // Equipped skins are used only to find a base image to put under a previewed halo or
        // trail.
        List<int> lstAttachID = AccountInfoMgr.Instance().GetAllUsedSkins();
        Protoskin ptBase = null;
        Protoskin ptHalo = null;
        Protoskin ptTrail = null;
        // A spore skin is shown alone from its own prefab. The other types build a ball from a
        // base image plus the previewed halo or trail.
        if(m_data.type == (int)eSkinType.eSkinType_Spore)
        {
            Protoskin ptSpore = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_data.id);
            ResLoadMgr.Instance().LoadRes(ptSpore.prefab, BundleResType.BundleResType_Prefab, (BundleRes br) => { if (tfRoot == m_tfCamreChild) OnLoadSpore(br); });
        }
        else
        {
            // The previewed skin fills its own slot first. For example, previewing a halo leaves
            // ptBase null, so the loop below puts the player's equipped base image under it.
            switch ((eSkinType)m_data.type)
            {
                case eSkinType.eSkinType_Halo:
                    ptHalo = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_data.id);
                    break;
                case eSkinType.eSkinType_Trail:
                    ptTrail = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_data.id);
                    break;
                case eSkinType.eSkinType_BaseImage:
                    ptBase = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_data.id);
                    break;
            }
            for (int i = 0; i < lstAttachID.Count; ++i)
            {
                nID = lstAttachID[i];
                proto = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(nID);
                if (proto == null)
                {
                    continue;
                }
                eSkinType eType = (eSkinType)proto.type;
                switch (eType)
                {
                    case eSkinType.eSkinType_BaseImage:
                        // Takes only the first equipped base image, and never overrides a base
                        // image that is itself being previewed.
                        if (ptBase == null)
                        {
                            ptBase = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(proto.id);
                        }
                        break;
                }
            }
            if (ptBase != null)
            {
                ResLoadMgr.Instance().LoadRes(ptBase.prefab, BundleResType.BundleResType_Prefab, (BundleRes br) => { if (tfRoot == m_tfCamreChild) OnLoadSkin(br); });
            }
            else
            {
                // When no base image is previewed or equipped, the prefab named "default_01" is
                // loaded in its place.
                ResLoadMgr.Instance().LoadRes("default_01", BundleResType.BundleResType_Prefab, (BundleRes br) => { if (tfRoot == m_tfCamreChild) OnLoadSkin(br); });
            }
            if (ptHalo != null)
            {
                ResLoadMgr.Instance().LoadRes(ptHalo.prefab, BundleResType.BundleResType_Prefab, (BundleRes br) => { if (tfRoot == m_tfCamreChild) OnLoadHalo(br); });
            }
            if (ptTrail != null)
            {
                ResLoadMgr.Instance().LoadRes(ptTrail.prefab, BundleResType.BundleResType_Prefab, (BundleRes br) => { if (tfRoot == m_tfCamreChild) OnLoadTrail(br); });
            }
        }
        // Owned skins with an evolution record get the evolution layout, and other owned skins get
        // the use layout. Unowned skins with a synthesis record get the synthesis layout. Unowned
        // mall items marked out of print show their description, and the rest get the purchase
        // layout.
        m_textName.text = m_data.name;
        if (AccountInfoMgr.Instance().IsHasSkin(m_data.id))
        {
            if (EvolutionMgr.Instance().Has(m_data.id))
            {
                RefreshEvolution();
            }
            else
            {
                RefreshBuy();
            }
        }
        else
        {
            if (SynthesisMgr.Instance().Has(m_data.id))
            {
                RefreshSynthesis();
            }
            else
            {
                int nMallID = MallMgr.Instance().GetMallIDWithItemID(m_data.id);
                if (MallMgr.Instance().IsOutPrint(nMallID))
                {
                    RefreshOutPrint();
                }
                else
                {
                    RefreshWillBuy();
                }
            }
            
        }
    }

    void RefreshOutPrint()
    {
        // Each layout method turns exactly one container on and the others off; the purchase
        // layout can also turn the owned container back on.
        m_tfOutPrint.gameObject.SetActive(true);
        m_tfTypeBuy.gameObject.SetActive(false);
        m_tfTypeEvolution.gameObject.SetActive(false);
        m_tfTypeNotBuy.gameObject.SetActive(false);
        m_textOutDescribe.text = m_data.describe;
    }

    void RefreshEvolution()
    {
        m_tfOutPrint.gameObject.SetActive(false);
        m_tfTypeBuy.gameObject.SetActive(false);
        m_tfTypeEvolution.gameObject.SetActive(true);
        m_tfTypeNotBuy.gameObject.SetActive(false);
        m_btnSyn.gameObject.SetActive(false);
        m_btnUp.gameObject.SetActive(true);
        // Exactly one of Use and UnUse is shown, depending on whether this skin is currently
        // equipped.
        if (AccountInfoMgr.Instance().IsUsedSkin(m_data.id))
        {
            m_btnUnuseEvo.gameObject.SetActive(true);
            m_btnUseEvo.gameObject.SetActive(false);
        }
        else
        {
            m_btnUnuseEvo.gameObject.SetActive(false);
            m_btnUseEvo.gameObject.SetActive(true);
        }
        Protoevolution evoData = EvolutionMgr.Instance().GetEvolutionInfo(m_data.id);
        int nMaxCount = 0;
        int nCurCount = 0;
        if (evoData != null)
        {
            // Progress sums needed and held counts over all materials, with needsnum indexed
            // alongside needsid. For example, needing 10 of A and 5 of B while holding 4 and 5
            // shows "9/15" and a 0.6 bar. Held counts are not capped per material, so holding 20
            // of A and 0 of B shows "20/15".
            for (int i = 0; i < evoData.needsid.Count; ++i)
            {
                nMaxCount += evoData.needsnum[i];
                nCurCount += ItemsMgr.Instance().GetItemCount(evoData.needsid[i]);
            }

            m_textProgress.text = string.Format("{0:d}/{1:d}", nCurCount, nMaxCount);
            // A zero total leaves the bar empty instead of dividing by zero.
            if (nMaxCount != 0)
            {
                m_imgProgressFilled.fillAmount = (float)nCurCount / (float)nMaxCount;
            }
            else
            {
                m_imgProgressFilled.fillAmount = 0;
            }
            // tid -1 overrides the count with "MAX" and a full bar.
            if (evoData.tid == -1)
            {
                m_textProgress.text = "MAX";
                m_imgProgressFilled.fillAmount = 1;
            }
            // The icon shows only the first material, so needsid must have at least one entry. It
            // loads asynchronously, and the callback builds a sprite over the whole texture with a
            // centred pivot.
            Protoitem itemInfo = ItemsMgr.Instance().GetItemData(evoData.needsid[0]);
            if (itemInfo != null)
            {
                ResLoadMgr.Instance().LoadRes(itemInfo.icon, BundleResType.BundleResType_Icon,
                    (BundleRes br) =>
                    {
                        Texture2D sprite = br.m_resObj as Texture2D;
                        if (sprite == null)
                        {
                            return;
                        }
                        m_imgEvolutionNeed.sprite = Sprite.Create(sprite, new Rect(0.0f, 0.0f, (float)sprite.width, (float)sprite.height), new Vector2(0.5f, 0.5f));
                    }
                    );
            }
        }

    }

    void RefreshSynthesis() //非绝版皮肤,并且属于可以进化的皮肤
    {
        m_tfOutPrint.gameObject.SetActive(false);
        m_tfTypeBuy.gameObject.SetActive(false);
        m_tfTypeEvolution.gameObject.SetActive(true);
        m_tfTypeNotBuy.gameObject.SetActive(false);
        // RefreshData reaches this only for unowned skins, so IsHasSkin is false here: the
        // synthesis button shows and Use and Up stay hidden.
        m_btnUnuseEvo.gameObject.SetActive(false);
        m_btnUseEvo.gameObject.SetActive(AccountInfoMgr.Instance().IsHasSkin(m_data.id));
        m_btnSyn.gameObject.SetActive(!AccountInfoMgr.Instance().IsHasSkin(m_data.id));
        m_btnUp.gameObject.SetActive(AccountInfoMgr.Instance().IsHasSkin(m_data.id));
        // Uses the same material sum and first-material icon as RefreshEvolution, but from the
        // synthesis record, which must exist because it is read directly; there is no MAX case.
        Protosynthesis evoData = SynthesisMgr.Instance().GetSynthesisInfo(m_data.id);
        int nMaxCount = 0;
        int nCurCount = 0;
        if (m_data != null)
        {
            for (int i = 0; i < evoData.needsid.Count; ++i)
            {
                nMaxCount += evoData.needsnum[i];
                nCurCount += ItemsMgr.Instance().GetItemCount(evoData.needsid[i]);
            }
            Protoitem itemInfo = ItemsMgr.Instance().GetItemData(evoData.needsid[0]);
            if (itemInfo != null)
            {
                ResLoadMgr.Instance().LoadRes(itemInfo.icon, BundleResType.BundleResType_Icon,
                    (BundleRes br) =>
                    {
                        Texture2D sprite = br.m_resObj as Texture2D;
                        if (sprite == null)
                        {
                            return;
                        }
                        m_imgEvolutionNeed.sprite = Sprite.Create(sprite, new Rect(0.0f, 0.0f, (float)sprite.width, (float)sprite.height), new Vector2(0.5f, 0.5f));
                    }
                    );
            }
        }

        m_textProgress.text = string.Format("{0:d}/{1:d}", nCurCount, nMaxCount);
        if (nMaxCount != 0)
        {
            m_imgProgressFilled.fillAmount = (float)nCurCount / (float)nMaxCount;
        }
        else
        {
            m_imgProgressFilled.fillAmount = 0;
        }
    }

    void RefreshWillBuy()
    {
        m_tfOutPrint.gameObject.SetActive(false);
        m_tfTypeBuy.gameObject.SetActive(false);
        m_tfTypeEvolution.gameObject.SetActive(false);
        m_tfTypeNotBuy.gameObject.SetActive(true);
        if (!AccountInfoMgr.Instance().IsHasSkin(m_data.id))
        {
            // The displayed price follows OnBuy's discount rule, so the button shows the amount
            // the wallet is checked against. The time-limit rule does not change the text.
            int price = m_data.price;
            int nMallID = MallMgr.Instance().GetMallIDWithItemID(m_data.id);//商城表ID
            if (MallMgr.Instance().IsDiscountValued(nMallID))
            {
                SaleProduct product = MallMgr.Instance().GetSaleProduct(nMallID);
                price = product.money;
            }
            m_textPrice.text = price.ToString();
        }
        // All three currency icons are hidden first, then the one matching moneytype 1, 2 or 3 is
        // shown; other values show none.
        m_tfMoney1.gameObject.SetActive(false);
        m_tfMoney2.gameObject.SetActive(false);
        m_tfMoney3.gameObject.SetActive(false);
        switch (m_data.moneytype)
        {
            case 1:
                {
                    m_tfMoney1.gameObject.SetActive(true);
                }
                break;
            case 2:
                {
                    m_tfMoney2.gameObject.SetActive(true);
                }
                break;
            case 3:
                {
                    m_tfMoney3.gameObject.SetActive(true);
                }
                break;
        }
        //WillBuy状态下,还会显示皮肤对应的内丹的按钮
        int nSkinID = m_data.time_skinid;
        // If the player owns the time_skinid variant, the owned container is shown too, with Use
        // or UnUse for that variant. OnUse and UnUse pick the same variant when the shown id is
        // not owned.
        if (AccountInfoMgr.Instance().IsHasSkin(nSkinID))
        {
            m_tfTypeBuy.gameObject.SetActive(true);
            if (AccountInfoMgr.Instance().IsUsedSkin(nSkinID))
            {
                m_btnUseBuy.gameObject.SetActive(false);
                m_btnUnuseBuy.gameObject.SetActive(true);
            }
            else
            {
                m_btnUseBuy.gameObject.SetActive(true);
                m_btnUnuseBuy.gameObject.SetActive(false);
            }
        }

    }

    void RefreshBuy()
    {
        m_tfOutPrint.gameObject.SetActive(false);
        m_tfTypeBuy.gameObject.SetActive(true);
        m_tfTypeEvolution.gameObject.SetActive(false);
        m_tfTypeNotBuy.gameObject.SetActive(false);
        // RefreshData calls this only for owned skins, so the branch that hides both buttons is
        // not reached from there.
        if (AccountInfoMgr.Instance().IsHasSkin(m_data.id))
        {
            if (AccountInfoMgr.Instance().IsUsedSkin(m_data.id))
            {
                m_btnUseBuy.gameObject.SetActive(false);
                m_btnUnuseBuy.gameObject.SetActive(true);
            }
            else
            {
                m_btnUseBuy.gameObject.SetActive(true);
                m_btnUnuseBuy.gameObject.SetActive(false);
            }
        }
        else
        {
            m_btnUseBuy.gameObject.SetActive(false);
            m_btnUnuseBuy.gameObject.SetActive(false);
        }
    }

    //加载宝子
    void OnLoadSpore(BundleRes br)
    {
        // The four loaders differ only in the slot they pass on, which chooses the scale in
        // OnLoad.
        OnLoad(br, eSkinType.eSkinType_Spore);
    }

    //加载皮肤
    void OnLoadSkin(BundleRes br)
    {
        OnLoad(br, eSkinType.eSkinType_BaseImage);
    }

    //加载光环
    void OnLoadHalo(BundleRes br)
    {
        OnLoad(br, eSkinType.eSkinType_Halo);
    }

    //加载拖尾
    void OnLoadTrail(BundleRes br)
    {
        OnLoad(br, eSkinType.eSkinType_Trail);
    }

    //加载完成
    void OnLoad(BundleRes br, eSkinType eType)
    {
        // A failed load leaves its slot empty and the rest of the ball unchanged.
        if(br.m_resObj == null)
        {
            return;
        }
        // Load callbacks can arrive in any order. Each instance is attached to the current Ball
        // root; SetData drops the callbacks of an earlier root.
        GameObject goInst = Instantiate(br.m_resObj as GameObject);
        goInst.transform.SetParent(m_tfCamreChild);
        Vector3 vecScale = goInst.transform.localScale;
        switch(eType)
        {
            case eSkinType.eSkinType_Halo:
                vecScale = GameDefine.SCALE_PROJECTION_GUAGNGHUAN;
                break;
            case eSkinType.eSkinType_Spore:
                vecScale = GameDefine.SCALE_PROJECTION_BAOZI;
                break;
            case eSkinType.eSkinType_Trail:
                vecScale = GameDefine.SCALE_PROJECTION_TUOWEI;
                break;
            case eSkinType.eSkinType_BaseImage:
                // The base image uses the WAIGUAN scale when it is the previewed skin. It uses the
                // MODEL scale when it is the equipped base under a previewed halo or trail.
                if (m_data.type == (int)eType)
                {
                    vecScale = GameDefine.SCALE_PROJECTION_WAIGUAN;
                }
                else
                {
                    vecScale = GameDefine.SCALE_PROJECTION_WAIGUAN_MODEL;
                }
                break;
            default:
                Debugger.LogError("Save error res type when load obj:" + m_data.name + " type is " + m_data.type.ToString());
                break;
        }
        // Every known slot replaces the prefab's own scale. Only the default branch, which logs
        // the type, keeps the prefab's scale.
        goInst.transform.localScale = vecScale;
        goInst.transform.localPosition = Vector3.zero;
        GameDefine.SetObjsLayer(goInst, GameDefine.OVERSHADOWS);
    }
}
