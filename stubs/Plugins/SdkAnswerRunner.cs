// Stand-in plumbing for the platform SDKs: their answers arrive on a later frame, as a native SDK's callbacks would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SdkAnswerRunner : MonoBehaviour
{
    static SdkAnswerRunner m_instance;
    readonly Queue<Action> m_queueAnswers = new Queue<Action>();

    public static void Post(Action answer)
    {
        if (m_instance == null)
        {
            GameObject obj = new GameObject("SdkAnswerRunner");
            m_instance = obj.AddComponent<SdkAnswerRunner>();
        }
        m_instance.m_queueAnswers.Enqueue(answer);
    }

    void Update()
    {
        int count = m_queueAnswers.Count;
        while (count-- > 0)
            m_queueAnswers.Dequeue()();
    }
}
