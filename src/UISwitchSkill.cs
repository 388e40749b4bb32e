/*
 * Drives a pair of Open and Close buttons that turn the main room player's vestment skill on or
 * off, with a shared two-second cooldown shown by a fill image. Either button starts the cooldown
 * and then calls the player. Update drains the fill from m_fSkillLastTime using real time, so game
 * time scaling does not stretch it, and EndCD restores the buttons. Which button is visible comes
 * from the player's SwhitchSkillOpen flag, which CheckOpenClose reads when the object is enabled,
 * not from the clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISwitchSkill : MonoBehaviour
{
    const float fCD = 2.0f;
    Image m_imgIconOpen;
    Image m_imgIconClose;
    Protoskill m_data = new Protoskill();
    float m_fSkillLastTime;

    Button m_btnOpen;
    Button m_btnClose;
    Image m_imgCD;
    bool m_bCD;

    void Awake()
    {
        m_fSkillLastTime = Time.realtimeSinceStartup;

        // Expects children named CD, Open and Close. The Close button starts hidden.
        m_imgCD = transform.Find("CD").GetComponent<Image>();

        Transform trOpen = transform.Find("Open");
        m_btnOpen = trOpen.GetComponent<Button>();
        m_imgIconOpen = trOpen.GetComponent<Image>();
        m_btnOpen.onClick.AddListener(OpenSkill);

        Transform trClose = transform.Find("Close");
        m_btnClose = trClose.GetComponent<Button>();
        m_imgIconClose = trClose.GetComponent<Image>();
        m_btnClose.onClick.AddListener(CloseSkill);
        trClose.gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        if (!m_bCD)
        {
            return;
        }

        // The fill runs from 1 down to 0: 0.5 s after StartCD it is 1 - 0.5/2 = 0.75, and once
        // more than 2 s have passed the cooldown ends.
        float fCDTime = Time.realtimeSinceStartup - m_fSkillLastTime;
        if (fCDTime > fCD)
        {
            m_imgCD.fillAmount = 1.0f;
            EndCD();
        }
        else
        {
            m_imgCD.fillAmount = 1.0f - Mathf.Clamp01(fCDTime / fCD);
        }
	}

    public void ResetCD()
    {
        EndCD();
    }

    public void SetSkillData(Protoskill data)
    {
        // Copies field by field into this component's own instance, so later changes to the
        // caller's object do not alter it.
        m_data.id = data.id;
        m_data.icon = data.icon;
        m_data.icon_back = data.icon_back;
        m_data.info = data.info;
        m_data.name = data.name;
        m_data.cd = data.cd;
        m_data.targettpe = data.targettpe;
        m_data.targetvalue = data.targetvalue;

        // Icons load asynchronously. A result that is not a Texture2D leaves the current sprite
        // unchanged; a loaded texture becomes a full-size sprite with a centered pivot.
        ResLoadMgr.Instance().LoadRes(m_data.icon, BundleResType.BundleResType_Icon, (br) => {

            Texture2D prefab = br.m_resObj as Texture2D;
            if (prefab == null)
            {
                return;
            }

            m_imgIconOpen.sprite = Sprite.Create(prefab, new Rect(0f, 0f, prefab.width, prefab.height), new Vector2(0.5f, 0.5f));
        });

        ResLoadMgr.Instance().LoadRes(m_data.icon_back, BundleResType.BundleResType_Icon, (br) =>
        {
            Texture2D prefab = br.m_resObj as Texture2D;
            if (prefab == null)
            {
                return;
            }

            m_imgIconClose.sprite = Sprite.Create(prefab, new Rect(0f, 0f, prefab.width, prefab.height), new Vector2(0.5f, 0.5f));
        });
    }

    void CheckCD()
    {
        // Needed on re-enable because Update does not run while the object is inactive. The
        // elapsed time is measured in real time, so the next Update catches up.
        m_imgCD.gameObject.SetActive(m_bCD);
    }

    void StartCD()
    {
        m_bCD = true;
        m_fSkillLastTime = Time.realtimeSinceStartup;
        m_imgCD.gameObject.SetActive(true);
        this.m_btnClose.interactable = false;
        this.m_btnOpen.interactable = false;
    }

    void EndCD()
    {
        m_bCD = false;
        this.m_btnClose.interactable = true;
        this.m_btnOpen.interactable = true;
        m_imgCD.fillAmount = 1.0f;
        m_imgCD.gameObject.SetActive(false);
    }

    void OpenSkill()
    {
        if (m_bCD)
        {
            return;
        }
        // The cooldown starts before the player call, so a second click during it is ignored even
        // when no player exists.
        StartCD();

        MainRoomPlayer player = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (player != null)
        {
            player.UseVestmentSkill();
        }
    }

    void CloseSkill()
    {
        if (m_bCD)
        {
            return;
        }
        StartCD();

        MainRoomPlayer player = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (player != null)
        {
            player.CloseVestmentSkill();
        }
    }

    public void CheckOpenClose()
    {
        MainRoomPlayer player = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (player != null)
        {
            m_btnOpen.gameObject.SetActive(player.SwhitchSkillOpen);
            m_btnClose.gameObject.SetActive(!player.SwhitchSkillOpen);
        }
    }

    public void SetEnable(bool bEnable)
    {
        this.gameObject.SetActive(bEnable);
    }

    /// <summary>
    /// Refreshes the visible button and the cooldown image, since the player's flag or the cooldown
    /// may have changed while the object was inactive.
    /// </summary>
    void OnEnable()
    {
        CheckOpenClose();
        CheckCD();
    }
}
