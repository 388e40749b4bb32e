/*
 * Exposes the most recently awakened panel through a static accessor and shows or hides it on
 * request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatPanel : MonoBehaviour {


    private static ChatPanel m_instance;


    public static ChatPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
    }
}
