/*
 * A thumbnail toggle for one photo. SetData stores the photo info and requests a small image from
 * PhotoLoadMgr. LoadPhotoEnd applies the returned texture as the sprite. When the toggle turns on,
 * the stored handler is called with the info.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmallPhoto : MonoBehaviour
{
    public delegate void EventSelect(PhotoInfo info);
    PhotoInfo m_info = null;
    Toggle m_tog = null;
    Image m_icon = null;
    EventSelect m_eventOnSelect = null;

    void Awake()
    {
        m_tog = transform.GetComponent<Toggle>();
        m_icon = transform.Find("Background").GetComponent<Image>();

        m_tog.onValueChanged.AddListener(OnSelect);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(PhotoInfo info, EventSelect es)
    {    
        m_info = info;
        if (m_info == null)
        {//空照片
            // For a null info the handler is not stored, but m_eventOnSelect keeps any handler
            // from an earlier call; OnSelect still does nothing because m_info is null.
            es = null;
        }
        else
        {
            m_eventOnSelect = es;
            PhotoLoadMgr.Instance().LoadPhoto(info.m_strPhotoName, PhotoViewMode.PhotoViewMode_Samll, info.m_photoState, LoadPhotoEnd);
        }
    }

    void LoadPhotoEnd(string strPhotoName, Texture tex)
    {
        // Loads finish asynchronously, so this name check (a substring match) drops results for a
        // photo this slot no longer shows.
        if (m_info != null && strPhotoName.Contains(m_info.m_strPhotoName))
        {
            if (tex == null)
            {
                Debug.LogError("!!!!");
                return;
            }
            // The sprite covers the whole texture and has a centred pivot.
            m_icon.sprite = Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }

    void OnSelect(bool bSelect)
    {
        if (bSelect)
        {//联动添加大图函数            
            if (m_eventOnSelect != null)
            {
                if (m_info == null)
                {

                }
                else
                {
                    m_eventOnSelect(m_info);
                }
            }
        }
    }

    public void SetSelected()
    {
        // If the toggle was off, this raises onValueChanged and so also calls the select handler.
        m_tog.isOn = true;
    }
}
