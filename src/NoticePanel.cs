/*
 * Shows a single-message dialog with an optional callback. The confirm button and the close button
 * both hide the panel, run the stored callback if there is one, then clear it. Showing the panel
 * moves it to the last sibling, which draws it above its siblings.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticePanel: UIPanel
{
	static NoticePanel			m_instance;
	Text						m_info;

	System.Action				m_func;

	//--------------------------------------------------------------------------------
	public static NoticePanel Instance()
	{
		return m_instance;
	}

	void Awake()
	{
		m_instance = this;
		Button btnYes = this.transform.FindChild("Button").GetComponent<Button>();
		btnYes.onClick.AddListener(
			()=>{
				this.SetEnable(false);
				if (m_func != null)
				{
					m_func();
					m_func = null;
				}
		});
		Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
		btnClose.onClick.AddListener(
			()=>{
				this.SetEnable(false);
				if (m_func != null)
				{
					m_func();
					m_func = null;
				}
			});
		m_info = this.transform.FindChild("Text").GetComponent<Text>();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Any callback stored by an earlier two-argument call stays in place and still runs when the
	/// dialog is dismissed.
	/// </summary>
	public void SetNotice(string strNotice)
	{
        m_info.text = strNotice;

        if (!this.gameObject.activeSelf)
        {
            SetEnable(true);
        }
	}

	public void SetNotice(string strNotice, System.Action func)
	{
		m_info.text = strNotice;
		// Replaces any callback still pending from an earlier call, so only the latest one runs.
		m_func = func;

        if (!this.gameObject.activeSelf)
        {
            SetEnable(true);
        }
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		if (bEnable)
		{
			this.transform.SetAsLastSibling();
		}
	}
}
