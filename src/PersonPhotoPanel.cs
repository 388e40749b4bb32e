/*
 * Shows the player's photo gallery: thumbnails cloned from a hidden template, a large preview of
 * the selected photo, an add button and an upload progress bar. Enabling the panel asks the server
 * for the player's pictures, and Refresh rebuilds the thumbnails from AccountInfoMgr's picture
 * list. AddImage starts a native photo capture on Android or iOS/macOS. EventTakedPhoto then
 * receives the saved name, puts it first in the list, refreshes and starts the upload. The upload
 * callbacks move the progress fill, and on completion they hide the bar and send the file name to
 * the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PersonPhotoPanel : MonoBehaviour
{
    /// <summary>
    /// Every Awake overwrites this field, so Instance() returns the panel that woke most recently,
    /// or null before any panel has woken.
    /// </summary>
    static PersonPhotoPanel m_instance = null;
    public static PersonPhotoPanel Instance()
    {
        return m_instance;
    }


    Transform m_tfTemplateSamll = null;
    Transform m_tfListParent = null;
    BigPhoto m_bigP = null;
    Button m_btnAdd = null;

    Image m_imgProgress = null;

    List<SmallPhoto> m_listSmall = new List<SmallPhoto>();
    Transform m_tfProgress = null;

	// Use this for initialization
	void Awake () {
        m_instance = this;

        m_bigP = transform.Find("ScrollImage").gameObject.AddComponent<BigPhoto>(); ;
        m_tfListParent = transform.Find("ScrollList/Viewport/Content");
        m_tfTemplateSamll = m_tfListParent.Find("Photo");
        m_btnAdd = m_tfListParent.Find("AddPhoto").GetComponent<Button>();
        m_btnAdd.onClick.AddListener(AddImage);
        // The template stays inactive as the clone source, and GetNewSamllPhoto activates each
        // copy.
        m_tfTemplateSamll.gameObject.SetActive(false);


        m_tfProgress = transform.Find("Progress");
        m_imgProgress = m_tfProgress.Find("Flag").GetComponent<Image>();
        m_tfProgress.gameObject.SetActive(false);
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);

        if (bEnable)
        {
            // Only the request is sent here; the thumbnails change only when Refresh runs.
            ServerMsgMgr.Instance().RequestPlayerPicture(AccountInfoMgr.Instance().PlayerID);
        }
    }

    void OnSelectInfo(PhotoInfo info)
    {
        m_bigP.SetData(info,AccountInfoMgr.Instance().PlayerID);
    }

    private SmallPhoto GetNewSamllPhoto()
    {
        GameObject obj = GameObject.Instantiate<GameObject>(m_tfTemplateSamll.gameObject);
        obj.gameObject.SetActive(true);
        obj.transform.SetParent(m_tfListParent);
        // SetParent keeps world scale by default, which can change the local scale under a scaled
        // parent, so the scale is reset to one.
        obj.transform.localScale = Vector3.one;
        SmallPhoto sp = obj.AddComponent<SmallPhoto>();
        return sp;
    }
    public void Refresh()
    {
        List<PhotoInfo> listPhotoInfo = AccountInfoMgr.Instance().ListPicture;

        // Thumbnails are reused by index, extra ones are created and the surplus is destroyed. For
        // example, 5 existing thumbnails and 3 pictures reuse slots 0 to 2, destroy slots 3 and 4,
        // and call RemoveRange(3, 2).
        int nOriNum = m_listSmall.Count;
        int i = 0;
        for (; i < listPhotoInfo.Count; ++i)
        {
            if (i < nOriNum)
            {
                m_listSmall[i].SetData(listPhotoInfo[i],OnSelectInfo);
            }
            else
            {
                SmallPhoto sp = GetNewSamllPhoto();
                sp.SetData(listPhotoInfo[i],OnSelectInfo);
                m_listSmall.Add(sp);
            }
        }
        if (i < nOriNum)
        {
            for (int j = i; j < nOriNum; ++j)
            {
                GameObject.Destroy(m_listSmall[j].gameObject);
            }
            m_listSmall.RemoveRange(i, nOriNum - i);
        }

        // Every refresh selects the first picture and drops any earlier selection. An empty list
        // clears the preview with null.
        if (m_listSmall.Count > 0)
        {
            m_listSmall[0].SetSelected();
            OnSelectInfo(listPhotoInfo[0]);
        } else {
            m_bigP.SetData(null,AccountInfoMgr.Instance().PlayerID);
        }

        // The add button hides once the count reaches GameDefine.ImageMaxCount. It is moved to the
        // end so it stays after newly appended clones.
        m_btnAdd.gameObject.SetActive(m_listSmall.Count < GameDefine.ImageMaxCount);
        m_btnAdd.transform.SetAsLastSibling();
    }

    void AddImage()
    {
        // The name joins the player ID and the server timestamp, so player 42 at timestamp 1000
        // gives "42_1000.png". Platforms other than these do nothing.
        string strFilename = AccountInfoMgr.Instance().PlayerID.ToString() + "_" + TimeSynchronization.ServerTimestamp.ToString() + ".png";
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass cs = new AndroidJavaClass("com.mivenix.PhotoLoad.TakePhotoMain");
            AndroidJavaObject act = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            Debug.Log("will call TakePhoto");
            cs.CallStatic("TakePhoto", act,Application.temporaryCachePath + "/", strFilename, 0);
        }
        else
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            OSInterface.Instance().TakePhoto(strFilename, eIOS_TakePhotoMode.eIOS_TakePhotoMode_Normal);
        }
        else
        {

        }
    }
    public void EventTakedPhoto(string strName)
    {
        PhotoInfo info = new PhotoInfo();
        info.m_strPhotoName = strName;
        // A new picture starts in the examine state at 0% and goes to index 0, so the following
        // Refresh selects and previews it.
        info.m_photoState = ePhotoState.ePhotoState_Examine;
        info.m_fPercentage = 0.0f;
        AccountInfoMgr.Instance().ListPicture.Insert(0, info);
        Refresh();
        UpLoadFile(strName);
    }
    // 上传头像.
    void UpLoadFile(string strName)
    {
        // The bar is hidden again only when the texture fails to load or when
        // UploadedCompletedCallback runs.
        m_tfProgress.gameObject.SetActive(true);

        PhotoLoadMgr.Instance().LoadPhoto(strName, PhotoViewMode.PhotoViewMode_Big, ePhotoState.ePhotoState_Examine, delegate(string strPhotoName, Texture tex)
            {
                if (tex != null)
                {
                    byte[] bytes = ((Texture2D)tex).EncodeToPNG();
                    if(Application.platform == RuntimePlatform.Android)
                    {
                        AndroidJavaClass cs= new AndroidJavaClass("com.mivenix.PhotoLoad.TakePhotoMain");
                        AndroidJavaObject act = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                        Debug.Log("will call uploadfile");
                        // The cache directory passed here is the same one that TakePhoto was given
                        // to write the photo into.
                        cs.CallStatic("UpLoadFile", act,Application.temporaryCachePath + "/", strPhotoName,ThirdInterFace.Instance().SelfPackage);;
                    }
                    else
                    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                    {
                        OSInterface.Instance().UpLoadPhoto(strPhotoName);
                    }
                    else
                    {
                        
                    }
                }
                else
                {
                    m_tfProgress.gameObject.SetActive(false);
                }
            });
    }
    public void UploadedCompletedCallback(string fileName)
    {
        NoticeMgr.Instance().Notice("上传完成");
        m_tfProgress.gameObject.SetActive(false);
        ServerMsgMgr.Instance().AddPicture(fileName);
    }
    public void UploadedProgressChangedCallback(string info)
    {
        // The input is pipe-separated, with field 2 as the amount done and field 1 as the total,
        // so "x|200|50" gives 0.25. Fewer than three fields are ignored, and float.Parse throws on
        // non-numeric text.
        string[] strArray = info.Split('|');
        if (strArray.Length < 3)
        {
            return;
        }
        float fProgress = float.Parse(strArray[2]) / float.Parse(strArray[1]);
        // A result above 1, including the infinity from a zero total, is capped at a full bar.
        if (fProgress > 1.0f)
        {
            fProgress = 1.0f;
        }
        m_imgProgress.fillAmount = fProgress;
    }
}
