/*
 * Bulletin looks up a table row by id, opens the panel and loads the row's icon texture
 * asynchronously into the image as a centred sprite covering the whole texture. A missing row goes
 * straight to BulletinMgr.GoNext without showing anything, so the sequence keeps moving.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one bulletin picture from the bulletin table. Closing it moves BulletinMgr on to the next;
/// the toggle asks for the bulletins only once a day.
/// </summary>
public class BulletinPanel : UIPanel
{
    static BulletinPanel m_instance = null;

    Image m_imgBulletin;
    Toggle m_togOnceDay;

    public static BulletinPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        m_imgBulletin = transform.Find("ImageBulletin").GetComponent<Image>();

        m_togOnceDay = transform.Find("ToggleOnceDay").GetComponent<Toggle>();
        m_togOnceDay.onValueChanged.AddListener((bool bSelect) =>
        {
            BulletinMgr.Instance().OnceNotice = bSelect;
        });

        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            SetEnable(false);
            BulletinMgr.Instance().GoNext();
        });
    }

    public void Bulletin(int nID)
    {
        Protobulletin pb = Singleton<ProtoManager>.instance.ProtoBulletinTable.get(nID);
        if (pb == null)
        {
            BulletinMgr.Instance().GoNext();
            return;
        }
        SetEnable(true);
        // If this changes the toggle, its listener writes the same value back to OnceNotice.
        m_togOnceDay.isOn = BulletinMgr.Instance().OnceNotice;
        // Cleared first so the previous bulletin's picture is not shown while the new one loads.
        m_imgBulletin.sprite = null;
        ResLoadMgr.Instance().LoadRes(pb.icon, BundleResType.BundleResType_Icon, (BundleRes br) =>
        {
            Texture2D tex = br.m_resObj as Texture2D;
            if (tex == null)
            {
                return;
            }
            m_imgBulletin.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        });
    }
}
