/*
 * Input dialog for redeeming a code. OK sends the typed text to the server, registers a task for
 * the reply and hides the panel, while Cancel only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExchangePanel : UIPanel
{
    private static ExchangePanel m_instance;

    private InputField m_input;

    public static ExchangePanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        m_input = transform.Find("InputField").GetComponent<InputField>();

        Button btnOK = transform.Find("ButtonOK").GetComponent<Button>();
        btnOK.onClick.AddListener(() =>
        {
            string strCode = m_input.text;

            // The task's check flag is the message id of the use_cdkey_s2c reply, and its input
            // function is RequestUseCdkResult, with no output function.
            Task task = new Task();
            task.inputFunc = ServerMsgMgr.Instance().RequestUseCdkResult;
            task.uCheckFlag = msg_class.use_cdkey_s2c.MSGID;
            task.outputFunc = null;

            ServerMsgMgr.Instance().UseCDKEY(strCode);
            TaskMgr.Instance().AddTask(task);

            SetEnable(false);
        });

        Button btnCancel = transform.Find("ButtonCancel").GetComponent<Button>();
        btnCancel.onClick.AddListener(() =>
        {
            SetEnable(false);
        });


    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);

        // Every time the panel opens, the field starts empty.
        if (bEnable)
        {
            m_input.text = string.Empty;
        }
    }
}
