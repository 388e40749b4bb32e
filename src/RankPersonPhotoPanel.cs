/*
 * Shows the photo gallery of the player held in RankPersonInfoMgr. Enabling the panel requests
 * that player's pictures from the server. Refresh then matches the thumbnail list to ListPicture:
 * it reuses existing SmallPhoto items, clones the hidden template for extras and destroys
 * leftovers. The first photo is then selected and shown in the BigPhoto view, and thumbnail clicks
 * reach the same view through OnSelectInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RankPersonPhotoPanel : UIPanel
{
    private static RankPersonPhotoPanel m_instance;

    Transform m_tfTemplateSamll;
    Transform m_tfListParent;
    BigPhoto m_bigP;
    List<SmallPhoto> m_listSmall = new List<SmallPhoto>();

    public static RankPersonPhotoPanel Instance()
    {
        return m_instance;
    }

    // Use this for initialization
    void Awake()
    {
        m_instance = this;
        m_instance = this;
        m_bigP = transform.Find("ScrollImage").gameObject.AddComponent<BigPhoto>();

        m_tfListParent = transform.Find("ScrollList/Viewport/Content");
        m_tfTemplateSamll = m_tfListParent.Find("Photo");
        // The template stays hidden so it never appears as a photo; only its clones are shown.
        m_tfTemplateSamll.gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
            ServerMsgMgr.Instance().RequestPlayerPicture(RankPersonInfoMgr.Instance().PlayerID);
    }

    public void Refresh()
    {
        List<PhotoInfo> list = RankPersonInfoMgr.Instance().ListPicture;

        int nSmallCount = m_listSmall.Count;
        int i = 0;
        for (; i < list.Count; i++ )
        {
            if (i < nSmallCount)
            {
                m_listSmall[i].SetData(list[i], OnSelectInfo);
            }
            else
            {
                SmallPhoto tmp = GetNewSamllPhoto();
                tmp.SetData(list[i], OnSelectInfo);
                m_listSmall.Add(tmp);
            }
        }

        // Example: with 5 thumbnails and 3 pictures, the loop reuses items 0 to 2 and ends at i =
        // 3, so items 3 and 4 are destroyed and RemoveRange(3, 2) drops them.
        if (i < nSmallCount)
        {
            for (int n = i; n < nSmallCount; n++ )
            {
                Destroy(m_listSmall[n].gameObject);
            }

            m_listSmall.RemoveRange(i, nSmallCount - i);
        }

        // 默认选择第一张
        if (m_listSmall.Count > 0)
        {
            m_listSmall[0].SetSelected();
            // After trimming, m_listSmall has as many items as list, so list[0] exists here.
            OnSelectInfo(list[0]);
        }
        else
        {
            // An empty list clears the large view with a null photo.
            m_bigP.SetData(null, RankPersonInfoMgr.Instance().PlayerID);
        }
    }

    private SmallPhoto GetNewSamllPhoto()
    {
        GameObject go = GameObject.Instantiate(m_tfTemplateSamll.gameObject) as GameObject;
        go.gameObject.SetActive(true);
        go.transform.SetParent(m_tfListParent);
        // SetParent keeps the world transform by default, so the local scale is reset to one after
        // reparenting.
        go.transform.localScale = Vector3.one;
        SmallPhoto sp = go.AddComponent<SmallPhoto>();

        return sp;
    }

    private void OnSelectInfo(PhotoInfo info)
    {
        m_bigP.SetData(info, RankPersonInfoMgr.Instance().PlayerID);
    }
}
