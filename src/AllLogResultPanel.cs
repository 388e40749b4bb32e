/*
 * Shows every logged result of one match in a scroll list, closing on the close button or any
 * click on the panel. ShowGameData stores the match ID and enables the panel. Enabling subscribes
 * to the all-log event and requests that match's log, and OnReceive builds one row per entry.
 * Disabling unsubscribes and destroys every row, so the ID must be set before enabling.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AllLogResultPanel : UIPanel,IPointerClickHandler {

    static AllLogResultPanel m_instance = null;
    public static AllLogResultPanel Instance(){
        return m_instance;
    }
    public AllLogResultPanel(){
    }
    void Start () {
        GameDefine.UIScreenReset(transform);
    }

    Transform m_tfParent = null;
    Object m_objLog = null;

    void Awake(){
        m_instance = this;
        m_objLog = Resources.Load("UI/LogContainer2");
        m_tfParent = transform.Find("Scroll View/Viewport/Content");

        Button btclose = transform.Find("ButtonClose").GetComponent<Button>();
        btclose.onClick.AddListener( () =>{
            SetEnable(false);
        });
    }

    string m_strGameID = string.Empty;
    public void ShowGameData(string strID){
        m_strGameID = strID;
        SetEnable(true);
    }

    public void OnPointerClick(PointerEventData eventData){
        SetEnable(false);
    }

    public override void SetEnable(bool bEnable){
        if (bEnable) {
            // An empty ID is only logged, and the request is still sent with it.
            if(m_strGameID == string.Empty){
                Debugger.LogError("no data for game id");
            }
            // The handler is subscribed before the request is sent and removed again when the
            // panel is disabled.
            AccountInfoMgr.Instance().m_eventReceiveGameResultAllLog += OnReceive;
            ServerMsgMgr.Instance().GetAllGameResultLog (m_strGameID);
        } else {
            AccountInfoMgr.Instance().m_eventReceiveGameResultAllLog -= OnReceive;
            for(int i=0;i<m_listCon.Count;i++){
                Destroy(m_listCon[i].gameObject);
            }
            m_listCon.Clear();
        }
        base.SetEnable(bEnable);
    }

    List<LogContainer> m_listCon = new List<LogContainer>();
    LogContainer NewLogContainer(){
        if(m_objLog == null){
            return null;
        }
        GameObject objPre = Instantiate(m_objLog) as GameObject;
        LogContainer log = objPre.AddComponent<LogContainer>();
        log.transform.SetParent(m_tfParent);
        log.transform.localScale = Vector3.one;
        return log;
    }

    void OnReceive(List<LogResult> listData){
        Transform tfPara = m_tfParent;
        RectTransform rtContent = tfPara.GetComponent<RectTransform>();
        Vector2 vec2Size = rtContent.sizeDelta;
        // Content height is 160 per entry, so 5 entries give 800 and the scroll range fits all
        // rows.
        vec2Size.y = listData.Count * 160;
        rtContent.sizeDelta = vec2Size;
        tfPara.localPosition = Vector3.zero;

        // Reverse changes the caller's list in place, so rows are built in the opposite order to
        // how they arrived.
        listData.Reverse();
        // nIndex counts only created rows, and if the prefab failed to load, NewLogContainer
        // returns null and no rows appear.
        int nIndex = 0;
		for (int i = 0; i < listData.Count; i++) {
            LogContainer log = NewLogContainer();
            if (log != null) {
                log.SetData (listData[i],nIndex, false);
                m_listCon.Add (log);
                nIndex++;
            }
		}


    }
}
