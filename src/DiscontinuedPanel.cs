/*
 * Dialog that ends the current game: its main button and its close button both call OK, which
 * hides the panel and then calls GameStateMgr's Restart.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiscontinuedPanel : UIPanel
{
    /// <summary>
    /// Set in Awake, so Instance() returns null until this panel has woken.
    /// </summary>
    private static DiscontinuedPanel m_instance;

    public static DiscontinuedPanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        Transform tfButton = transform.Find("Button");
        Button btnButton = tfButton.GetComponent<Button>();
        btnButton.onClick.AddListener(OK);

        Button btnCLose = transform.Find("ButtonClose").GetComponent<Button>();

        btnCLose.onClick.AddListener(OK);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
    }

    private void OK()
    {
        SetEnable(false);

        GameStateMgr.Instance().Restart();
    }
}
