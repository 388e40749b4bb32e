// Stand-in for the iTween plugin: MoveTo moves the transform to "position" over "time" seconds, then calls "oncomplete" on "oncompletetarget".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 m_vFrom;
    Vector3 m_vTo;
    bool m_bLocal;
    bool m_bLinear;
    float m_fTime;
    float m_fElapsed;
    bool m_bRunning;
    string m_strOnComplete;
    GameObject m_objCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        // An odd count drops the last argument here; iTween logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null) tween = target.AddComponent<iTween>();
        tween.m_bLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.m_vFrom = tween.m_bLocal ? target.transform.localPosition : target.transform.position;
        // Only a Vector3 position is read; iTween also takes a Transform and keys like speed and
        // delay, which are ignored here.
        tween.m_vTo = args.ContainsKey("position") ? (Vector3)args["position"] : tween.m_vFrom;
        tween.m_fTime = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.m_bLinear = args.ContainsKey("easetype") && string.Equals(args["easetype"].ToString(), "linear", StringComparison.OrdinalIgnoreCase);
        tween.m_strOnComplete = args.ContainsKey("oncomplete") ? (string)args["oncomplete"] : null;
        tween.m_objCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
        tween.m_fElapsed = 0f;
        tween.m_bRunning = true;
    }

    void Update()
    {
        if (!m_bRunning) return;
        m_fElapsed += Time.deltaTime;
        float t = m_fTime > 0f ? Mathf.Clamp01(m_fElapsed / m_fTime) : 1f;
        // iTween's default ease is easeOutExpo.
        float k = m_bLinear || t >= 1f ? t : 1f - (float)Math.Pow(2, -10 * t);
        Vector3 pos = m_vFrom + (m_vTo - m_vFrom) * k;
        if (m_bLocal) transform.localPosition = pos; else transform.position = pos;
        if (t < 1f) return;
        m_bRunning = false;
        if (!string.IsNullOrEmpty(m_strOnComplete) && m_objCompleteTarget != null)
            m_objCompleteTarget.SendMessage(m_strOnComplete, null);
    }
}
