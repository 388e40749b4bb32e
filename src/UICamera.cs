using UnityEngine;

/// <summary>
/// Instance() returns the last UICamera to run Awake, and null before any has.
/// </summary>
public class UICamera : MonoBehaviour 
{
    private static UICamera m_instance;

    public static UICamera Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
