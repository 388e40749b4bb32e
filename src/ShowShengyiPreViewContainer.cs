/*
 * Renders a 3D preview of a clothing prefab into a UI image. Awake creates a 256x256 render
 * texture with a 24-bit depth buffer, points the child camera at it and shows it on the child
 * RawImage. SetShowID looks up the clothes entry, loads its prefab asynchronously and parents a
 * new instance under the camera. OnDestroy destroys the instance and releases the texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowShengyiPreViewContainer : MonoBehaviour
{
    Camera m_camera = null;
    RawImage m_rawImg = null;
    RenderTexture m_rt = null;
    GameObject m_objPreView = null;

    void Awake()
    {
        m_camera = transform.FindChild("Camera").GetComponent<Camera>();
        m_rawImg = transform.FindChild("RawImage").GetComponent<RawImage>();

        m_rt = new RenderTexture(256, 256, 24);

        m_camera.targetTexture = m_rt;
        m_rawImg.texture = m_rt;
    }
    void OnDestroy()
    {
        if (m_objPreView != null)
        {
            GameObject.Destroy(m_objPreView.gameObject);
            m_objPreView = null;
        }
        if (m_rt != null)
        {
            m_rt.Release();
            m_rt = null;
        }
    }
    /// <summary>
    /// IDs are cast to short for the table lookup, so values outside the short range wrap. Each
    /// call instantiates a new model and destroys the previous one.
    /// </summary>
    public void SetShowID(int nID)
    {
        Protoclothes proto = Singleton<ProtoManager>.instance.ProtoClothesMrgTable.get((short)nID);
        if (proto != null)
        {
            ResLoadMgr.Instance().LoadRes(proto.prefab, BundleResType.BundleResType_Prefab, delegate(BundleRes br)
            {
                // The old model is destroyed only inside the load callback, so it stays visible
                // until the new prefab has loaded.
                if (m_objPreView != null)
                {
                    GameObject.Destroy(m_objPreView);
                }
                m_objPreView = (Instantiate(br.m_resObj) as GameObject);
                GameDefine.SetObjsLayer(m_objPreView, GameDefine.OVERSHADOWS);
                // Parenting to the camera at zero local offset, turned 180 degrees about Y, keeps
                // the model at a fixed pose relative to that camera.
                m_objPreView.transform.SetParent(m_camera.transform);
                m_objPreView.transform.localPosition = Vector3.zero;
                m_objPreView.transform.localScale = Vector3.one;
                m_objPreView.transform.localRotation = Quaternion.Euler(0, 180, 0);
            });
        }
    }
}
