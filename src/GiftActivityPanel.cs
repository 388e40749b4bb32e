/*
 * Displays a contribution-based gift activity: a seven-step progress slider, a claim button per
 * step with can-claim and claimed markers, the end time, and a preview model rendered by a
 * dedicated camera into a RawImage. Enabling the panel sends a record request to the server, and
 * SetData applies the contribution, then the claimed steps, then the end time, so claimed markers
 * overwrite can-claim ones. Clicking a reached step sends a claim request with that step's index.
 * Start builds the preview by loading skin prefabs asynchronously under a holder beneath the
 * camera.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GiftActivityPanel : UIPanel
{
    /// <summary>
    /// Set in Awake; Instance returns null until a panel has woken, and a later one replaces an
    /// earlier one.
    /// </summary>
    static GiftActivityPanel m_instance;
    static int m_nStepCount = 7;
    static uint m_nMaxContribution = 10000;
    private Transform m_activityEnd;
    private RectTransform m_fillRed;
    private RectTransform m_fillBack;
    private Button[] m_giftBtns = new Button[m_nStepCount];
    private Transform[] m_giftTfHasGet = new Transform[m_nStepCount];
    private Transform[] m_giftCanGet = new Transform[m_nStepCount];
    uint[] m_nStepValue = new uint[m_nStepCount];
    private Text m_textGiftNum;
    private uint m_currentContribution = 0;
    private Slider m_slider;
    private Text m_textEndTime;

    private Camera m_camera;
    private RawImage m_rawImg;
    private RenderTexture m_rt;
    private Protoskin m_data;
    private Transform m_tfCamreChild;

    public static GiftActivityPanel Instance()
    {
        return m_instance;
    }
	// Use this for initialization
	void Awake () 
    {
        m_instance = this;
        // Ascending contribution thresholds for the seven steps; SetContribution relies on this
        // order to find the first unmet step.
        m_nStepValue[0] = 100;
        m_nStepValue[1] = 300;
        m_nStepValue[2] = 500;
        m_nStepValue[3] = 1000;
        m_nStepValue[4] = 2000;
        m_nStepValue[5] = 5000;
        m_nStepValue[6] = 10000;
        Button closeBtn = transform.Find("BackImage/Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(Close);

        for (int i = 0; i < m_nStepCount; ++i )
        {
            m_giftBtns[i] = transform.Find("BackImage/GiftBtns/Btn" + i + "/icon").GetComponent<Button>();
            // Copies the loop index so each button's listener captures its own step number instead
            // of the shared loop variable.
            uint nTemp = (uint)i;
            m_giftBtns[i].onClick.AddListener(() => OnClickGetGift(nTemp));
            m_giftTfHasGet[i] = transform.Find("BackImage/GiftBtns/Btn" + i + "/hasget");
            m_giftTfHasGet[i].gameObject.SetActive(false);
            m_giftCanGet[i] = transform.Find("BackImage/GiftBtns/Btn" + i + "/canget");
            m_giftCanGet[i].gameObject.SetActive(false);
        }
        m_textGiftNum = transform.Find("BackImage/Gifticon/number").GetComponent<Text>();
        m_slider = transform.Find("BackImage/GiftSlider").GetComponent<Slider>();
        m_activityEnd = transform.Find("BackImage/ActivityOver");

        m_fillRed = transform.Find("BackImage/GiftSlider/FillArea/FillRed").GetComponent<RectTransform>();
        m_fillBack = transform.Find("BackImage/GiftSlider/FillArea/FillBack").GetComponent<RectTransform>();
         m_textEndTime = transform.Find("BackImage/endtime").GetComponent<Text>();

         m_camera = transform.FindChild("Camera").GetComponent<Camera>();
         m_rawImg = transform.FindChild("BackImage/HaloImage/MaskImage/RawImage").GetComponent<RawImage>();
	}

    void Start()
    {
        GameDefine.UIScreenReset(transform);

        ShowDynamicHalo();
    }
	// Update is called once per frame
	void Update () 
    {
	}
   

    private void Close()
    {
        SetEnable(false);
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            ServerMsgMgr.Instance().SendGiftActivityRecord();
        }
        else
        {
        }
    }

    public void SetContribution(uint nContribution)
    {
        m_currentContribution = nContribution;
        m_textGiftNum.text = m_currentContribution.ToString();
        int i = 0;
        float f = 0;
        // Stops at the first step whose threshold is not yet met; i ends equal to the step count
        // only when every threshold is reached, which fills the slider completely.
        for (; i <m_nStepCount; ++i)
        {
            if (m_currentContribution< m_nStepValue[i])
            {
                break;
            }
        }
        if (i == m_nStepCount)
        {
            f = 1;
        }
        else
        {
            //计算每块领取贡献值 
            f = (float)i/(float)m_nStepCount;
            uint nCurrentValue = 0;
            uint nPerSlotMaxValue = 0;
            if (i != 0)
            {
               nPerSlotMaxValue = m_nStepValue[i - 1];
                nCurrentValue = m_currentContribution - m_nStepValue[i - 1];
            }
            else
            {
                nCurrentValue = m_currentContribution;
            }
            // Each step owns an equal 1/7 slice; finished steps fill whole slices and the current
            // one fills in proportion to progress between the previous threshold and its own. For
            // 700, i is 3, so 3/7 + (700 - 500) / (1000 - 500) / 7, about 0.486; for 50, 0 + 50 /
            // 100 / 7, about 0.071.
            f += (float)(nCurrentValue) / (float)(m_nStepValue[i] - nPerSlotMaxValue) / m_nStepCount;
        }

        f = Mathf.Clamp01(f);
       
        m_slider.value = f;

        for (int k = 0; k < m_nStepCount; ++k)
        {
            // Marks every step whose threshold is met as claimable, claimed or not; SetHasGet must
            // run afterwards to switch claimed steps to their claimed marker.
            m_giftCanGet[k].gameObject.SetActive(nContribution >= m_nStepValue[k]);
        }
    }
    public void SetHasGet(List<uint> gets)
    {
        for(int i =0;i<gets.Count;++i)
        { 
            uint  nHasGetValue = gets[i];
            // Values are step indices 0 to 6; anything out of range is ignored.
            if (nHasGetValue >= 0 && nHasGetValue < m_nStepCount)
            {
                m_giftCanGet[nHasGetValue].gameObject.SetActive(false);
                m_giftTfHasGet[nHasGetValue].gameObject.SetActive(true);
                // Moves the claimed marker to the end of its sibling list so it draws above the
                // button's other children.
                m_giftTfHasGet[nHasGetValue].SetAsLastSibling();
            }
        }
    }

    public void SetData(uint nContribution,List<uint> hasGet, UInt64 startTime,UInt64 endTime)
    {
        SetContribution(nContribution);
        SetHasGet(hasGet);
        m_textEndTime.text = GameDefine.GetDateTime(endTime);
        // Once server time passes the end timestamp, the slider fill switches to the back image
        // and the activity-over overlay appears; otherwise the red fill is used and the overlay
        // stays hidden.
        if (TimeSynchronization.ServerTimestamp > endTime)
        {
            m_fillRed.gameObject.SetActive(false);
            m_fillBack.gameObject.SetActive(true);
            m_slider.fillRect = m_fillBack;

            m_activityEnd.gameObject.SetActive(true);
        }
        else
        {
            m_fillRed.gameObject.SetActive(true);
            m_fillBack.gameObject.SetActive(false);
            m_slider.fillRect = m_fillRed;

            m_activityEnd.gameObject.SetActive(false);
        }
    }
   
      
    void OnClickGetGift(uint n)
    {
        // A claim request goes out only when the current contribution reaches the clicked step's
        // threshold; n comes from the Awake loop, so it is a valid index.
        if (m_currentContribution < m_nStepValue[n])
        {

        }
        else
        {
            ServerMsgMgr.Instance().SendGiftActivityGet(n);
        }
    }


    private void ShowDynamicHalo()
    {
        m_data = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(1025);
        // 256 by 256 target with a 24-bit depth buffer, used as the camera's output and as the
        // RawImage's texture so the model appears inside the panel.
        m_rt = new RenderTexture(256, 256, 24);
        m_camera.targetTexture = m_rt;
        m_rawImg.texture = m_rt;
        if (m_tfCamreChild != null)
        {
            Destroy(m_tfCamreChild.gameObject);
            m_tfCamreChild = null;
        }
        // Removes the old holder and every other camera child so a new preview does not stack onto
        // an old one.
        ClearChildData();
        // The holder sits at the camera's origin with the baseball projection scale; OnLoad
        // parents every loaded prefab to it.
        GameObject obj   = new GameObject("Ball");
        m_tfCamreChild = obj.transform;
        m_tfCamreChild.SetParent(m_camera.transform);
        m_tfCamreChild.localPosition = Vector3.zero;
        m_tfCamreChild.localScale = GameDefine.SCALE_PROJECTION_BASEBALL;
        m_tfCamreChild.localRotation = Quaternion.identity;
  
        Protoskin protoSkin = null;
        Protoskin protoTrail = null;
        Protoskin protoHalo = null;
        List<int> listSkin = AccountInfoMgr.Instance().GetAllUsedSkins();
        // A skin of type 2 is previewed through the spore path alone, with no base image, halo or
        // trail.
        if (m_data.type == 2)//孢子
        {
            Protoskin pro = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_data.id);
            ResLoadMgr.Instance().LoadRes(pro.prefab,BundleResType.BundleResType_Prefab, OnLoadSpore);
           
        }
        else
        {
            // The previewed skin supplies at most one of halo, trail or base image, according to
            // its own type.
            switch ((eSkinType)m_data.type)
            {
                case eSkinType.eSkinType_Halo:
                    protoHalo = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_data.id);
                    break;
                case eSkinType.eSkinType_Trail:
                    protoTrail = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_data.id);
                    break;
                case eSkinType.eSkinType_BaseImage:
                    protoSkin = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_data.id);
                    break;
                default:
                    break;
            }

            // Without a base image from the previewed skin, the first base-image skin among the
            // player's used skins is taken; ids missing from the table are skipped.
            for (int i = 0; i < listSkin.Count; i++)
            {
                Protoskin proto = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(listSkin[i]);
                if (proto == null)
                {
                    continue;
                }
                eSkinType eType = (eSkinType)proto.type;
                switch (eType)
                {
                    case eSkinType.eSkinType_BaseImage:
                        if(protoSkin==null)
                            protoSkin = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(proto.id);
                        break;
                    default:
                        break;
                }
            }
            if (protoSkin != null)
            {
                ResLoadMgr.Instance().LoadRes(protoSkin.prefab, BundleResType.BundleResType_Prefab, OnLoadSkin);
            }
            else
            {
                // Falls back to the default_01 prefab when neither source gives a base image, so a
                // body model is always requested on this path.
                ResLoadMgr.Instance().LoadRes("default_01", BundleResType.BundleResType_Prefab, OnLoadSkin);
            }
            if (protoHalo != null)
            {
                ResLoadMgr.Instance().LoadRes(protoHalo.prefab, BundleResType.BundleResType_Prefab, OnLoadHalo);
            }
            if (protoTrail != null)
            {
                ResLoadMgr.Instance().LoadRes(protoTrail.prefab, BundleResType.BundleResType_Prefab, OnLoadTrail);
            }
        }
    }
    private void ClearChildData()
    {
        // Counts down from the child count, so index i - 1 addresses each existing child once.
        for (int i = m_camera.transform.childCount; i > 0; --i)
        {
            Destroy(m_camera.transform.GetChild(i - 1).gameObject);
        }
    }
   
    private void OnLoadSpore(BundleRes br)
    {
        OnLoad(br, eSkinType.eSkinType_Spore);
    }
    private void OnLoadSkin(BundleRes br)
    {
        OnLoad(br, eSkinType.eSkinType_BaseImage);
    }
    private void OnLoadHalo(BundleRes br)
    {
        OnLoad(br, eSkinType.eSkinType_Halo);
    }
    private void OnLoadTrail(BundleRes br)
    {
        OnLoad(br, eSkinType.eSkinType_Trail);
    }
    private void OnLoad(BundleRes br, eSkinType eType)
    {
        // A failed or empty load adds nothing to the preview.
        if (br.m_resObj == null)
        {
            return;
        }
        GameObject obj = Instantiate((br.m_resObj as GameObject)) as GameObject;
        // Parented to the holder so it follows the holder's position under the camera.
        obj.transform.SetParent(m_tfCamreChild);
        Vector3 scale = obj.transform.localScale;
        switch (eType)
        {
            case eSkinType.eSkinType_Halo:
                scale = GameDefine.SCALE_PROJECTION_GUAGNGHUAN;
                break;
            case eSkinType.eSkinType_Spore:
                scale = GameDefine.SCALE_PROJECTION_BAOZI;
                break;
            case eSkinType.eSkinType_Trail:
                scale = GameDefine.SCALE_PROJECTION_TUOWEI;
                break;
            case eSkinType.eSkinType_BaseImage:
                // A base image gets one scale when it is the previewed skin itself and another
                // when it came from the player's used skins or the default prefab.
                if (m_data.type == (int)eType)
                {
                    scale = GameDefine.SCALE_PROJECTION_WAIGUAN;
                }
                else
                {
                    scale = GameDefine.SCALE_PROJECTION_WAIGUAN_MODEL;
                }
                break;
            default:
                // Reached only for types without a projection scale; the object then keeps its
                // prefab scale.
                Debugger.LogError("Save error res type when load obj:" + m_data.name + " type is " + m_data.type);
                break;
        }

        obj.transform.localScale = scale;
        obj.transform.localPosition = Vector3.zero;
        GameDefine.SetObjsLayer(obj, GameDefine.OVERSHADOWS);
    }
}
