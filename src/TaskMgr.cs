/*
 * AddTask files each Task in a list under its uCheckFlag, and the first task for a msgid also
 * registers a listener with MessageManager that sends the answer to OnAnswer. OnAnswer takes that
 * list out whole and runs each task's inputFunc and then its outputFunc, in the order the tasks
 * were added.
 */
using System.Collections.Generic;

/// <summary>
/// Holds the tasks waiting for an answer; each answer ends the tasks of its msgid. One listener per
/// msgid stays registered.
/// </summary>
public class TaskMgr
{
    private static TaskMgr m_instance;
    public static TaskMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new TaskMgr();
        }
        return m_instance;
    }

    Dictionary<ushort, List<Task>> m_dicTasks = new Dictionary<ushort, List<Task>>();
    Dictionary<ushort, ProtocolDelegate> m_dicListeners = new Dictionary<ushort, ProtocolDelegate>();

    public void AddTask(Task task)
    {
        ushort uMsgID = task.uCheckFlag;
        List<Task> list;
        if (!m_dicTasks.TryGetValue(uMsgID, out list))
        {
            list = new List<Task>();
            m_dicTasks.Add(uMsgID, list);
        }
        list.Add(task);
        if (!m_dicListeners.ContainsKey(uMsgID))
        {
            // The lambda keeps its own uMsgID, so each registered listener passes on only the
            // msgid it was made for.
            ProtocolDelegate listener = (IProtocol msg) => { OnAnswer(uMsgID, msg); };
            m_dicListeners.Add(uMsgID, listener);
            MessageManager.Instance().RegisterListener(uMsgID, listener);
        }
    }

    void OnAnswer(ushort uMsgID, IProtocol msg)
    {
        List<Task> list;
        if (!m_dicTasks.TryGetValue(uMsgID, out list))
        {
            // An answer with no task waiting is ignored, while its listener stays registered.
            return;
        }
        // The list is taken out before any callback runs. A task added from a callback for the
        // same msgid goes into a new list and waits for the next answer, not this one.
        m_dicTasks.Remove(uMsgID);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].inputFunc != null)
            {
                list[i].inputFunc(msg);
            }
            if (list[i].outputFunc != null)
            {
                list[i].outputFunc();
            }
        }
    }
}
