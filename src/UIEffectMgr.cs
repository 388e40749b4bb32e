/*
 * AddEffect and MoveEffect both go through Show. Show looks up the effect row, loads its prefab
 * asynchronously, puts a copy under the parent and then starts Run. Run waits for the row's
 * duration, moves the copy toward a target if one is given, then destroys it and calls actEnd.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// UI effects of the client-effect table: each shows its prefab for its duration, then goes away
/// and calls back.
/// </summary>
public class UIEffectMgr : MonoBehaviour
{
    private static UIEffectMgr m_instance;
    public static UIEffectMgr Instance()
    {
        if (m_instance == null)
        {
            // AddComponent runs Awake at once, which sets m_instance, so the line below returns
            // the new component.
            new GameObject("UIEffectMgr").AddComponent<UIEffectMgr>();
        }
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
    }

    public void AddEffect(int nEffectID, Transform tfParent, Vector3 scale, Vector3 pos, Action actEnd)
    {
        Show(nEffectID, tfParent, pos, scale, actEnd, null);
    }

    // The effect flies from pos to the target for its duration.
    public void MoveEffect(int nEffectID, Transform tfParent, Vector3 pos, Vector3 scale, Action actEnd, Transform tfTarget)
    {
        Show(nEffectID, tfParent, pos, scale, actEnd, tfTarget);
    }

    void Show(int nEffectID, Transform tfParent, Vector3 pos, Vector3 scale, Action actEnd, Transform tfTarget)
    {
        Protoclienteffect proto = Singleton<ProtoManager>.instance.ProtoClientEffectTable.get(nEffectID);
        // With an unknown id there is no load: actEnd runs at once.
        if (proto == null)
        {
            if (actEnd != null)
            {
                actEnd();
            }
            return;
        }
        ResLoadMgr.Instance().LoadRes(proto.prefab, BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            GameObject go = null;
            // If the load gives nothing or the parent is gone, go stays null. Run still waits the
            // full duration and then calls actEnd.
            if (br.m_resObj != null && tfParent != null)
            {
                go = Instantiate(br.m_resObj) as GameObject;
                go.transform.SetParent(tfParent, false);
                go.transform.localScale = scale;
                go.transform.localPosition = pos;
            }
            // Duration is in milliseconds, so 1500 becomes 1.5 seconds.
            StartCoroutine(Run(go, proto.duration / 1000f, actEnd, tfTarget));
        });
    }

    IEnumerator Run(GameObject go, float fTime, Action actEnd, Transform tfTarget)
    {
        // The start is fixed once, but the target is read every frame, so a moving target is
        // followed. At 0.75 s of 1.5 s the copy is halfway.
        Vector3 start = go != null ? go.transform.position : Vector3.zero;
        float fPass = 0f;
        // With a duration of zero or less the loop is skipped, and the copy is destroyed and
        // actEnd called right away.
        while (fPass < fTime)
        {
            fPass += Time.deltaTime;
            if (go != null && tfTarget != null)
            {
                go.transform.position = start + (tfTarget.position - start) * Mathf.Clamp01(fPass / fTime);
            }
            yield return null;
        }
        if (go != null)
        {
            Destroy(go);
        }
        if (actEnd != null)
        {
            actEnd();
        }
    }
}
