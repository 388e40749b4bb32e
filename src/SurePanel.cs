/*
 * A singleton confirmation dialog. SetInfo stores a notice ID and an OK callback. SetEnable(true)
 * then fills the text from the notice table, so SetInfo must come first for the text to match. OK
 * runs the callback and hides the dialog; Cancel and Close drop the callback and hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurePanel : UIPanel
{
    public delegate void CallBack();
    static SurePanel m_instance = null;
    CallBack m_func = null;
    int m_nID = 0;
    Text m_textInfo = null;

    public static SurePanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        Button btnOk = transform.Find("ButtonOK").GetComponent<Button>();
        btnOk.onClick.AddListener(OnOK);

        Button btnCancel = transform.Find("ButtonCancel").GetComponent<Button>();
        btnCancel.onClick.AddListener(OnCancel);

        Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnCancel);

        m_textInfo = transform.Find("bg/Text").GetComponent<Text>();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnOK()
    {
        if (m_func != null)
        {
            m_func();
        }
        SetEnable(false);
    }

    void OnCancel()
    {
        // Clearing the callback means a later OK without a new SetInfo runs nothing.
        m_func = null;
        SetEnable(false);
    }

    public void SetInfo(int id, CallBack func)
    {
        m_nID = id;
        m_func = func;
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        // This fallback text is used when the notice table has no row for m_nID.
        string strContent = "确定？";
        Protonotice protonotice = Singleton<ProtoManager>.instance.ProtoNoticeTable.get(m_nID);
        if (protonotice == null)
        {
        }
        else
        {
            strContent = protonotice.content;
        }

        m_textInfo.text = strContent;
    }
}
