/*
 * Awake finds the Icon, Num, Name and Select children by name and hides the frame. SetItemData and
 * SetSelect use those fields, so Awake must run first. Text is set at once, and the icon arrives
 * later from an async load.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item cell: icon, count and name of an item row, and a selection frame.
/// </summary>
public class UIItem : MonoBehaviour
{
    Image m_imgIcon;
    Text m_textNum;
    Text m_textName;
    Transform m_tfSelect;

    void Awake()
    {
        m_imgIcon = transform.Find("Icon").GetComponent<Image>();
        m_textNum = transform.Find("Num").GetComponent<Text>();
        m_textName = transform.Find("Name").GetComponent<Text>();
        m_tfSelect = transform.Find("Select");
        m_tfSelect.gameObject.SetActive(false);
    }

    public void SetItemData(int nCount, Protoitem item)
    {
        m_textNum.text = nCount.ToString();
        m_textName.text = item != null ? item.name : string.Empty;
        // A null item shows the count with an empty name and keeps whatever icon was there before.
        if (item == null)
        {
            return;
        }
        ResLoadMgr.Instance().LoadRes(item.icon, BundleResType.BundleResType_Icon, (BundleRes br) =>
        {
            Texture2D tex = br.m_resObj as Texture2D;
            // If the cell was destroyed before the load finished, Unity's null check fails and no
            // sprite is set.
            if (tex != null && m_imgIcon != null)
            {
                m_imgIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
        });
    }

    public void SetSelect(bool bSelect)
    {
        m_tfSelect.gameObject.SetActive(bSelect);
    }
}
