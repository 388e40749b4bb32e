/*
 * Hosts three charm ranking pages, last week, this week and hall of fame, instantiated from
 * Resources prefabs under the Subject node and switched by three tabs in one toggle group. Each
 * tab's value change enables or disables only its own page. Opening through SetEnable(true)
 * selects the last-week tab, and OnDisable clears all tabs so every later open produces a fresh
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftRankingPanel : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; Instance returns null until a panel has woken.
    /// </summary>
    static GiftRankingPanel m_instance;
    private CharmLastWeek m_charmLastWeek;
    private CharmThisWeek m_charmThisWeek;
    private CharmHallOfFame m_charmHallOfFame;

    private Toggle m_togCharmLastWeek;
    private Toggle m_togCharmThisWeek;
    private Toggle m_togCharmHallOfFame;


    public static GiftRankingPanel Instance()
    {
        return m_instance;
    }

	// Use this for initialization
	void Awake () 
    {
        m_instance = this;
        Transform tfSubject = transform.Find("Subject");

        Button closeBtn = transform.Find("Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(() =>{SetEnable(false);});

        Object ob_charmLastWeek = Resources.Load("UI/CharmLastWeek");
        GameObject charmLastWeek = Instantiate(ob_charmLastWeek) as GameObject;
        charmLastWeek.transform.SetParent(tfSubject);
        // Each page prefab is reset to the parent's origin with unit scale and no rotation, so it
        // fills the Subject area regardless of its saved transform.
        charmLastWeek.transform.localPosition = Vector3.zero;
        charmLastWeek.transform.localScale = Vector3.one;
        charmLastWeek.transform.localRotation = Quaternion.identity;
        m_charmLastWeek = charmLastWeek.GetComponent<CharmLastWeek>();

        Object ob_charmThisWeek = Resources.Load("UI/CharmThisWeek");
        GameObject charmThisWeek = Instantiate(ob_charmThisWeek) as GameObject;
        charmThisWeek.transform.SetParent(tfSubject);
        charmThisWeek.transform.localPosition = Vector3.zero;
        charmThisWeek.transform.localScale = Vector3.one;
        charmThisWeek.transform.localRotation = Quaternion.identity;
        m_charmThisWeek = charmThisWeek.GetComponent<CharmThisWeek>();

        Object ob_charmHallOfFame = Resources.Load("UI/CharmHallOfFame");
        GameObject charmHallOfFame = Instantiate(ob_charmHallOfFame) as GameObject;
        charmHallOfFame.transform.SetParent(tfSubject);
        charmHallOfFame.transform.localPosition = Vector3.zero;
        charmHallOfFame.transform.localScale = Vector3.one;
        charmHallOfFame.transform.localRotation = Quaternion.identity;
        m_charmHallOfFame = charmHallOfFame.GetComponent<CharmHallOfFame>();

        ToggleGroup tabGroup = transform.Find("TabGroup").GetComponent<ToggleGroup>();
        m_togCharmLastWeek = transform.Find("TabGroup/ToggleLastWeek").GetComponent<Toggle>();
        // When another tab is chosen, the group turns this one off and the handler hides its page.
        m_togCharmLastWeek.onValueChanged.AddListener((b) => { m_charmLastWeek.SetEnable(b); });
        m_togCharmLastWeek.group = tabGroup;

        m_togCharmThisWeek = transform.Find("TabGroup/ToggleThisWeek").GetComponent<Toggle>();
        m_togCharmThisWeek.onValueChanged.AddListener((b) => { m_charmThisWeek.SetEnable(b); });
        m_togCharmThisWeek.group = tabGroup;

        m_togCharmHallOfFame = transform.Find("TabGroup/ToggleHallOfFame").GetComponent<Toggle>();
        m_togCharmHallOfFame.onValueChanged.AddListener((b) => { m_charmHallOfFame.SetEnable(b); });
        m_togCharmHallOfFame.group = tabGroup;

        // All tabs start off, so no page is selected until the panel is opened through SetEnable.
        m_togCharmLastWeek.isOn = false;
        m_togCharmThisWeek.isOn = false;
        m_togCharmHallOfFame.isOn = false;
	}

    void Start()
    {
        GameDefine.UIScreenReset(transform);
    }

	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);

        if(bEnable)
        {
            // The panel is activated before the tab is set, so the selected page is enabled inside
            // an active hierarchy.
            _initOpen();
        }
    }

    void OnDisable()
    {
        // Clearing every tab hides each page through its handler and makes the next _initOpen a
        // real off-to-on change; onValueChanged fires only when the value changes, so a tab left
        // on would not re-enable its page on reopening.
        m_togCharmLastWeek.isOn = false;
        m_togCharmThisWeek.isOn = false;
        m_togCharmHallOfFame.isOn = false;
    }

    void _initOpen()
    {
        m_togCharmLastWeek.isOn = true;
        m_togCharmThisWeek.isOn = false;
        m_togCharmHallOfFame.isOn = false;
    }


}
