/*
 * A skill button with a cooldown overlay. SetSkillData copies a skill entry and loads its icon. A
 * click asks the main room player to use its skill and starts the cooldown. Update then drains the
 * CD fill from 1 to 0 over cd milliseconds and re-enables the button, and ResetCD ends the
 * cooldown at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkill : MonoBehaviour
{
    Button m_btn = null;
    Image m_imgIcon = null;
    Image m_imgCD = null;
    float m_fCDTime = 0f;
    bool m_bCD = false;
    Protoskill m_data = new Protoskill();
    
    void Start()
    {
    }

    void Update()
    {
        if (m_bCD == false)
        {
            return;
        }
        // Elapsed time is kept in milliseconds because it is compared with m_data.cd.
        m_fCDTime += Time.deltaTime * 1000f;
        // Example: with cd 2000, after 500 ms the fill is 0.75. Once elapsed time passes 2000 the
        // value goes negative and the cooldown ends.
        var fCD = ((m_data.cd - m_fCDTime) / m_data.cd);
        if (fCD < 0)
        {
            fCD = 0;
            m_bCD = false;
            m_btn.interactable = true;
            m_fCDTime = 0f;
        }
        m_imgCD.fillAmount = fCD;
    }

    void Awake()
    {
        m_btn = transform.GetComponent<Button>();
        m_imgIcon = transform.GetComponent<Image>();
        m_imgCD = transform.Find("CD").GetComponent<Image>();
        m_imgCD.fillAmount = 0f;

        m_btn.onClick.AddListener(UseSkill);
    }

    public void SetSkillData(Protoskill data)
    {
        // The fields are copied into this button's own instance, so later changes to the passed
        // object do not affect it.
        m_data.id = data.id;
        m_data.icon = data.icon;
        m_data.info = data.info;
        m_data.name = data.name;
        m_data.cd = data.cd;
        m_data.targettpe = data.targettpe;
        m_data.targetvalue = data.targetvalue;
        ResLoadMgr.Instance().LoadRes(m_data.icon, BundleResType.BundleResType_Icon, delegate(BundleRes br)
        {
            Texture2D tex = br.m_resObj as Texture2D;
            if (tex == null)
            {
                return;
            }
            m_imgIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        });
    }

    void UseSkill()
    {
        MainRoomPlayer mainRole = RoomPlayerMgr.Instance().GetMainRoomPlayer();
        if (mainRole != null)
        {
            mainRole.UseVestmentSkill();
            m_btn.interactable = false;
            // The cooldown starts only when a main room player exists; otherwise the click does
            // nothing.
            m_bCD = true;
        }
    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);        
    }

    public void ResetCD()
    {
        m_bCD = false;
        m_fCDTime = 0f;
        m_btn.interactable = true;
        m_imgCD.fillAmount = 0f;
    }
}
