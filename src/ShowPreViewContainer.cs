/*
 * Renders a 3D skin preview into a UI image. A child camera draws into a 256×256 RenderTexture
 * with a 24-bit depth buffer, and the RawImage displays that texture. SetShowID loads the skin's
 * prefab asynchronously and places the instance under the camera. OnDestroy removes the model and
 * releases the texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowPreViewContainer : MonoBehaviour {

    Camera m_camera;
    RawImage m_rawImg;
    RenderTexture m_rt;
    GameObject m_objPreView;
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
        if(m_objPreView != null)
        {
            GameObject.Destroy(m_objPreView.gameObject);
            m_objPreView = null;
        }
        if(m_rt != null)
        {
            m_rt.Release();
            m_rt = null;
        }
    }
	public void SetShowID(int nID)
    {

        // An unknown id does nothing; the switch takes no action for any skin type, so every type
        // loads the same way.
        Protoskin tbSkin = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(nID);
        if (tbSkin != null)
        {
            switch ((eSkinType)tbSkin.type)
            {
                case eSkinType.eSkinType_None:
                    break;
                case eSkinType.eSkinType_Halo:
                    break;
                case eSkinType.eSkinType_Spore:
                    break;
                case eSkinType.eSkinType_Trail:
                    break;
                case eSkinType.eSkinType_BaseImage:
                    break;
                default:
                    break;
            }
            // Each call loads another model under the camera; an earlier preview model is
            // removed before it.
            ResLoadMgr.Instance().LoadRes(tbSkin.prefab, BundleResType.BundleResType_Prefab,(br)=>{
                if (m_objPreView != null)
                {
                    GameObject.Destroy(m_objPreView);
                    m_objPreView = null;
                }
                // The model is placed at the camera's local origin, turned 180° about y and put on
                // the OVERSHADOWS layer.
                m_objPreView = GameObject.Instantiate<Object>(br.m_resObj) as GameObject;
                GameDefine.SetObjsLayer(m_objPreView, GameDefine.OVERSHADOWS);
                m_objPreView.transform.SetParent(m_camera.transform);
                m_objPreView.transform.localPosition = Vector3.zero;
                m_objPreView.transform.localScale = Vector3.one;
                m_objPreView.transform.localRotation = Quaternion.Euler(0, 180, 0);
            });
        }
    }
}
