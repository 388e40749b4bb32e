/*
 * Shows the server bulletins one after another through BulletinPanel. It stores in PlayerPrefs the
 * last notice ID, the date of the last showing and a once-a-day flag. Init gathers the bulletin
 * IDs, StartBulletin shows the first unless today's showing is suppressed, and GoNext steps on
 * until the list runs out. Ending or skipping calls EndEvent, which fires m_eventBulletinEnd and
 * saves the ID and date.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BulletinMgr : MonoBehaviour {

	public delegate void BulletinEnd();
	static BulletinMgr m_instance;

	public BulletinEnd m_eventBulletinEnd = null;

	/// <summary>
	/// IDs in the table's dictionary enumeration order; Init appends, so calling it again without
	/// ResetRes lists each ID twice.
	/// </summary>
	List<int> m_listID = new List<int>();
	int m_nIndex = 0;

	int m_nCurNoticeID = 0;

	string m_strLastNoticeDate = "";

	bool m_bOnceDayNotice = false;

	public static BulletinMgr Instance(){
		return m_instance;
	}

	public bool OnceNotice
	{
		get { return m_bOnceDayNotice; }
		set { 
			m_bOnceDayNotice = value;
			PlayerPrefs.SetInt(GameDefine.KEY_ONCEDAYSERVERNOTICE, m_bOnceDayNotice ? 1 : 0);
		}
	}

	void Awake () {
		m_instance = this;

		m_nCurNoticeID = PlayerPrefs.GetInt (GameDefine.KEY_SERVERNOTICE, 0);
		m_strLastNoticeDate = PlayerPrefs.GetString (GameDefine.KEY_LASTSERVERNOTICEDATE, "");
		m_bOnceDayNotice =  PlayerPrefs.GetInt(GameDefine.KEY_ONCEDAYSERVERNOTICE,0) == 1;
	}

	public void Init(){
        Dictionary<int, Protobulletin> dicBulletins = Singleton<ProtoManager>.instance.ProtoBulletinTable.get () ;
        foreach(KeyValuePair<int, Protobulletin> kvp in dicBulletins){
            m_listID.Add(kvp.Key);
        }
		m_nIndex = 0;
	}

	public void ResetRes(){
		m_nIndex = 0;
		m_nCurNoticeID = 0;
		m_listID.Clear ();
	}

	public void StartBulletin(){
		DateTime time = DateTime.Today;
		string strCurDate = time.ToLongDateString ();

		// Dates are compared as today's long-date strings. A set flag skips only the same day; on
		// any other day the flag is cleared and the list is shown again.
		if (strCurDate == m_strLastNoticeDate && m_bOnceDayNotice) {
			EndEvent ();
			return;
		}
		OnceNotice = false;
		m_strLastNoticeDate = strCurDate;

		if (m_nIndex < m_listID.Count) {
			m_nCurNoticeID = m_listID [m_nIndex];
			BulletinPanel.Instance ().Bulletin (m_nCurNoticeID);
		} else {
			EndEvent();
		}
    }

	public void GoNext(){
		m_nIndex ++;
		if (m_nIndex >= m_listID.Count) {
			EndEvent();
			return;
		}
		m_nCurNoticeID = m_listID [m_nIndex];
		// Started by method name, so renaming ShowBulletin breaks this call; the coroutine waits
		// for the end of the frame before showing the next bulletin.
		StartCoroutine ("ShowBulletin",m_nCurNoticeID);
    }

	IEnumerator ShowBulletin(int nID){
		yield return new WaitForEndOfFrame ();
		if (BulletinPanel.Instance () != null) {
			BulletinPanel.Instance ().Bulletin(nID);
		}
	}

	void EndEvent(){
		if (m_eventBulletinEnd != null) {
			m_eventBulletinEnd ();
		}

		PlayerPrefs.SetInt (GameDefine.KEY_SERVERNOTICE, m_nCurNoticeID);
		PlayerPrefs.SetString(GameDefine.KEY_LASTSERVERNOTICEDATE,m_strLastNoticeDate);
	}

	void CheckWord() {
        Dictionary<int, Protomaskingword> dicMasks = Singleton<ProtoManager>.instance.ProtoMaskwordTable.get();
        Dictionary<int, Protosecond_name> dicNames = Singleton<ProtoManager>.instance.ProtoSecondNameTable.get();

		foreach(KeyValuePair<int, Protosecond_name> kvp in dicNames) 
		{
			foreach(KeyValuePair<int, Protomaskingword> mask in dicMasks) 
			{
                // The break stops at the first matching masked word, so each second name is logged
                // at most once.
                if (kvp.Value.name.Contains(mask.Value.word)) {
                    Debug.Log(kvp.Key + "包含屏蔽字" + mask.Value.word);
					break;
				}
			}
		}
	}
}
