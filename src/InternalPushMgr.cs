/*
 * Keeps a first-in, first-out queue of in-game push notices and shows them one at a time on a
 * single bound button. BindShow must run before CheckNotice or a click, because both use the bound
 * button and text. AddNotice only queues an item, and CheckNotice then displays the head. A click
 * removes the head, runs its callback, and shows the next item or hides the button. Reset empties
 * the queue and drops the binding, so BindShow is needed again.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class InternalPush
{
    public ePushType eType;
    public string strShow;
    public Action funcCallBack;
}

public class InternalPushMgr 
{
    private Button m_btnShow;
    private Text m_textShow;
    private static InternalPushMgr m_instance;
    private Queue<InternalPush> m_quePush = new Queue<InternalPush>();
    public static InternalPushMgr Instance()
    {

        // Created on first request rather than by a scene object, since this class is not a
        // MonoBehaviour.
        if(m_instance == null)
        {
            m_instance = new InternalPushMgr();
            m_instance.Awake();
        }
        return m_instance;
    }

	void Awake ()
    {      	
	}

    public void BindShow(Transform tf)
    {
        m_btnShow = tf.GetComponent<Button>();
        m_btnShow.onClick.AddListener(OnClickNotice);
        m_textShow = tf.Find("Text").GetComponent<Text>();
        // Starts hidden until CheckNotice finds a queued notice.
        tf.gameObject.SetActive(false);
    }
    void OnClickNotice()
    {
        if(m_quePush.Count > 0)
        {
            InternalPush ip = m_quePush.Dequeue();
            if(ip.funcCallBack != null)
            {
                ip.funcCallBack();
            }
        }
        if (m_quePush.Count > 0)
        {
            CheckNotice();
        }
        else
        {
            m_btnShow.gameObject.SetActive(false);
        }
    }
    public void Reset()
    {
        m_quePush.Clear();
        m_btnShow = null;
        m_textShow = null;
    }
    public void AddNotice(InternalPush ip)
    {
        // InternalPush does not override Equals, so this skips only the same instance; two
        // separate objects with equal text are both queued.
        if(m_quePush.Contains(ip) == true)
        {
            return;
        }
        m_quePush.Enqueue(ip);
    }
    public void CheckNotice()
    {
        if(m_quePush.Count <= 0)
        {
            return;
        }
        // Peek keeps the item queued, so the click handler can dequeue it and run its callback.
        InternalPush ip = m_quePush.Peek();
        if (ip != null)
        {
            m_textShow.text = ip.strShow;
            if(m_btnShow.gameObject.activeSelf == false)
            { 
                m_btnShow.gameObject.SetActive(true);
            }
        }

    }

}
