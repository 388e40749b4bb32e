/*
 * Scene panel reachable through a static Instance set in Awake, whose only action is showing or
 * hiding itself.
 */
using UnityEngine;

public class WaitPanel : MonoBehaviour 
{

    private static WaitPanel m_instance;

    public static WaitPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }
	
    void Start()
    {
    }
	
    void Update()
    {
    }

    public void SetEnable(bool bEnable)
    {
        this.gameObject.SetActive(bEnable);
    }
}
