using UnityEngine;

/// <summary>
/// Sits on the UI root that holds every panel.
/// </summary>
public class UIMgr : MonoBehaviour
{
    private static UIMgr m_instance;
    public static UIMgr Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }

    // Hides every open panel (on logout), the next state shows its own.
    public void CloseAllUI()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject go = transform.GetChild(i).gameObject;
            if (go.activeSelf)
            {
                go.SetActive(false);
            }
        }
    }
}
