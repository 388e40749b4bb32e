/*
 * Loads photos one at a time for UI callers: each request is queued as a node, and Update starts
 * the next node only when none is in progress. A node whose display file already exists in the
 * temporary cache is read from disk. Otherwise it is downloaded at its requested size, re-encoded
 * as PNG into the cache, and then read from disk. Either way the node finishes in LoadNodeEnd,
 * which hands the display name and texture to the caller's delegate and frees the manager for the
 * next node. Head-icon capture and upload go to an Android plugin or to OSInterface, depending on
 * the platform. Start clears the cache folder when it holds too many PNG files.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class PhotoInfo
{
    public string m_strPhotoName;
    public ePhotoState m_photoState;
    public float m_fPercentage = 1;
}
public class PhotoLoadMgr : MonoBehaviour 
{
    
    /// <summary>
    /// One queued request: the name used on the server, the name of the cached file, the requested
    /// pixel size, and the delegate to call when the request ends.
    /// </summary>
    public class PhotoLoadNode
    {
        public string m_strPhotoName;
        /// <summary>
        /// Names the file under temporaryCachePath that is read or written; the callback receives
        /// this name, not m_strPhotoName.
        /// </summary>
        public string m_strViewPhotoName;
        public ePhotoState m_eState;
        public uint m_uHeight;
        public uint m_uWidth;
        public PhotoViewMode m_eViewMode;
        public EventPhotoLoadEnd m_event;
    }
    static PhotoLoadMgr m_instance = null;
    /// <summary>
    /// Set while a node is in progress so Update starts no new node; every path through a node must
    /// end in LoadNodeEnd to clear it.
    /// </summary>
    bool m_bBusy = false;
    Queue<PhotoLoadNode> m_queuePLN = new Queue<PhotoLoadNode>();
    /// <summary>
    /// State of the node in progress; LoadNodeEnd reports it and then clears it.
    /// </summary>
    PhotoLoadNode m_currentLoadNode = null;
    Texture m_currentTexture = null;
    /// <summary>
    /// Start clears cached PNGs once more than this many are present.
    /// </summary>
    static int m_nMaxTempPhoto = 50;
    /// <summary>
    /// tex is null when the download or the file read failed.
    /// </summary>
    public delegate void EventPhotoLoadEnd(string strPhotoName, Texture tex);
    public static PhotoLoadMgr Instance()
    {
        return m_instance;
    }
	void Awake() 
    {
        m_instance = this;
	}
	
	void Start () 
    {
        OptimizeFolder();
	}
	
	/// <summary>
	/// Update runs every frame, so at most one node starts per frame, and only after the previous
	/// node has ended.
	/// </summary>
	void Update () 
    {
        if (m_bBusy)
        {
            return;
        }
        LoadNode();
	}
    void LoadNode()
    {
        if(m_queuePLN.Count==0)
        {
            return;
        }
        m_bBusy = true;
        // The node leaves the queue before loading starts, so a failed load is not retried.
        m_currentLoadNode = m_queuePLN.Dequeue();
        Debug.Log("真正要开始加载一个节点:"+m_currentLoadNode.m_strPhotoName);
        // Existence is checked under the display name, so Big and Small requests for the same
        // photo are cached as separate files.
        if (!IsCurrentPhotoExist())
        {
            StartCoroutine(DownPhoto());
        }
        else
        {
            StartCoroutine(LoadPhoto());
        }
    }
    void LoadNodeEnd()
    {
        if (null != m_currentLoadNode)
        {
            Debug.Log("完毕：" + m_currentLoadNode.m_strViewPhotoName);
            // m_event is invoked without a null check, so callers must pass a delegate.
            m_currentLoadNode.m_event(m_currentLoadNode.m_strViewPhotoName, m_currentTexture);
        }
        m_currentLoadNode = null;
        m_currentTexture = null;
        m_bBusy = false;
    }

    string CalculateViewPhotoName(PhotoLoadNode node)
    {
        // A file cached under the plain name takes priority over the mode prefix; for example, Big
        // mode for a.png yields a.png if that file exists, and Big_a.png otherwise.
        string path = Application.temporaryCachePath + "/" + node.m_strPhotoName;
		if (File.Exists (path)) 
		{
			return node.m_strPhotoName;
		}
        if (node.m_eViewMode == PhotoViewMode.PhotoViewMode_Big)
        {
            return "Big_"+node.m_strPhotoName;
        }
        else if (node.m_eViewMode == PhotoViewMode.PhotoViewMode_Samll)
        {
            return "Samll_"+node.m_strPhotoName;
        }
        else if (node.m_eViewMode == PhotoViewMode.PhotoViewMode_Head)
        {
            return node.m_strPhotoName;
        }
        return node.m_strPhotoName;
    }
    public void TakeHeadIcon()
    {
        // The file name is built from the player ID; for example, player 42 gives Head_42.png.
        string photoName = "Head_" + AccountInfoMgr.Instance().PlayerID.ToString() + ".png";
        if(Application.platform ==  RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.mivenix.PhotoLoad.TakePhotoMain");
            AndroidJavaClass jcc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jcc.GetStatic<AndroidJavaObject>("currentActivity");
            // The Android plugin receives the current activity, the cache folder with a trailing
            // slash, and the file name.
            jc.CallStatic("TakePhoto", jo, Application.temporaryCachePath + "/", photoName, 1);
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // OSInterface records the name and head mode, and its pick callback later uses them;
            // other platforms do nothing.
            OSInterface.Instance().TakePhoto(photoName, eIOS_TakePhotoMode.eIOS_TakePhotoMode_Head);
        }
        else
        {

        }
    }
    public void UpLoadHeadIcon(string strName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.mivenix.PhotoLoad.TakePhotoMain");
            AndroidJavaClass jcc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jcc.GetStatic<AndroidJavaObject>("currentActivity");
            jc.CallStatic("UpLoadHeadIcon", jo, Application.temporaryCachePath + "/", strName, ThirdInterFace.Instance().SelfPackage);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            OSInterface.Instance().UpLoadHeadIcon(strName);
        }
        else
        {

        }
    }
     public void LoadCustomHead(ulong uPlayerID, EventPhotoLoadEnd e)
     {
         PhotoLoadNode node = new PhotoLoadNode();
         // The display name equals the server name, so head icons are cached under their plain
         // name without a prefix and always use the small size.
         node.m_strPhotoName = GameDefine.GetHeadIconName(uPlayerID);
         node.m_eViewMode = PhotoViewMode.PhotoViewMode_Head;
         node.m_eState = ePhotoState.ePhotoState_Photo;
         node.m_uHeight = GameDefine.PICTURE_SAMLL_SIZE;
         node.m_uWidth = GameDefine.PICTURE_SAMLL_SIZE;
         node.m_strViewPhotoName = node.m_strPhotoName;
         node.m_event = e;
         m_queuePLN.Enqueue(node);
     }
	public void LoadPhoto(string strPhoto, PhotoViewMode eMode, ePhotoState eState, EventPhotoLoadEnd e)
	{
        Debug.Log("想要加载一个图片:"+strPhoto);
		PhotoLoadNode node = new PhotoLoadNode ();
		node.m_strPhotoName = strPhoto;
        node.m_eViewMode = eMode;
        node.m_eState = eState;
        if (eMode == PhotoViewMode.PhotoViewMode_Big)
        {
            node.m_uHeight = GameDefine.PICTURE_BIG_SIZE;
            node.m_uWidth = GameDefine.PICTURE_BIG_SIZE;
        }
        else if (eMode == PhotoViewMode.PhotoViewMode_Samll)
        {
            node.m_uHeight = GameDefine.PICTURE_SAMLL_SIZE;
            node.m_uWidth = GameDefine.PICTURE_SAMLL_SIZE;
        }
        else if (eMode == PhotoViewMode.PhotoViewMode_Head)
        {
            node.m_uHeight = GameDefine.PICTURE_SAMLL_SIZE;
            node.m_uWidth = GameDefine.PICTURE_SAMLL_SIZE;
        }
        else
        { }
        // The display name is computed at enqueue time, so the plain-name file is checked now, not
        // when the node starts.
        node.m_strViewPhotoName = CalculateViewPhotoName(node);
		node.m_event = e;
		m_queuePLN.Enqueue (node);
	}
    bool IsCurrentPhotoExist()
    {
        if(null==m_currentLoadNode)
        {
            return false;
        }
        string path = Application.temporaryCachePath + "/" + m_currentLoadNode.m_strViewPhotoName;
        return File.Exists(path);
    }
    void OptimizeFolder()
    {
        string[] files;
        files = Directory.GetFiles(Application.temporaryCachePath, "*.png");
        // Over the limit, the cached PNG files are deleted all at once instead of being trimmed
        // down to the limit.
        if (files.Length > m_nMaxTempPhoto)//超过上限，清空临时目录
        {
            string pathPhoto = AccountInfoMgr.Instance().AccountID;
            for (int i = 0; i < files.Length; i++)
            {
                if (!files[i].Equals(pathPhoto))
                {
                    File.Delete(files[i]);
                }
            }
        }
    }
    IEnumerator LoadPhoto()
    {
        Debug.Log("加载图片:" + m_currentLoadNode.m_strPhotoName);
        // The cached file is read back through WWW with a file URL, which produces a Texture from
        // the PNG.
        string strFilePhoto = "file:///" + Application.temporaryCachePath + "/" + m_currentLoadNode.m_strViewPhotoName;

        if (IsCurrentPhotoExist())
        {
            WWW www = new WWW(strFilePhoto);
            yield return www;
            if (null != www.error)
            {
                LoadNodeEnd();
            }
            else if (www.isDone)
            {
                m_currentTexture = www.texture;
            }
        }
        else
        {
            WWW www = new WWW(strFilePhoto);
            yield return www;
            if (null != www.error)
            {
                Debug.LogError(www.error);
            }
            else
            {
                if (www.isDone)
                {
                    m_currentTexture = www.texture;
                }
            }
        }
        LoadNodeEnd();
    }
    IEnumerator DownPhoto()
    {
		string strWWWPhoto = string.Empty;
    	// The host depends first on SelfPackage and then on mode and state: head icons, photos and
    	// other states each use their own host. Every URL asks the server to resize the image to
    	// the node's height and width.
    	if(ThirdInterFace.Instance().SelfPackage)
		{
            if (m_currentLoadNode.m_eViewMode == PhotoViewMode.PhotoViewMode_Head)
			{
                strWWWPhoto = string.Format("http://avatar1.photo-store.example/{0}?x-oss-process=image/resize,m_fixed,h_{1:d},w_{2:d}", m_currentLoadNode.m_strPhotoName, m_currentLoadNode.m_uHeight, m_currentLoadNode.m_uWidth);
            }
            else
            {
                if (m_currentLoadNode.m_eState == ePhotoState.ePhotoState_Photo)
                {
                    strWWWPhoto = string.Format("http://album1.photo-store.example/{0}?x-oss-process=image/resize,m_fixed,h_{1:d},w_{2:d}", m_currentLoadNode.m_strPhotoName, m_currentLoadNode.m_uHeight, m_currentLoadNode.m_uWidth);
                }
                else
                {
                    strWWWPhoto = string.Format("http://review1.photo-store.example//{0}?x-oss-process=image/resize,m_fixed,h_{1:d},w_{2:d}", m_currentLoadNode.m_strPhotoName, m_currentLoadNode.m_uHeight, m_currentLoadNode.m_uWidth);
                }
            }
        }
		else
        {
            if (m_currentLoadNode.m_eViewMode == PhotoViewMode.PhotoViewMode_Head)
            {
                 strWWWPhoto = string.Format("http://avatar2.photo-store.example/{0}?x-oss-process=image/resize,m_fixed,h_{1:d},w_{2:d}", m_currentLoadNode.m_strPhotoName, m_currentLoadNode.m_uHeight, m_currentLoadNode.m_uWidth);
            }
            else if (m_currentLoadNode.m_eState == ePhotoState.ePhotoState_Photo)
            {
                strWWWPhoto = string.Format("http://album2.photo-store.example/{0}?x-oss-process=image/resize,m_fixed,h_{1:d},w_{2:d}", m_currentLoadNode.m_strPhotoName, m_currentLoadNode.m_uHeight, m_currentLoadNode.m_uWidth);
            }
            else
            {
                strWWWPhoto = string.Format("http://review2.photo-store.example/{0}?x-oss-process=image/resize,m_fixed,h_{1:d},w_{2:d}", m_currentLoadNode.m_strPhotoName, m_currentLoadNode.m_uHeight, m_currentLoadNode.m_uWidth);
            }
        }
         Debug.Log("下载图片:" + strWWWPhoto);
        // The download is saved under the display name, the same path IsCurrentPhotoExist checks.
        string strFilePhoto = Application.temporaryCachePath + "/" + m_currentLoadNode.m_strViewPhotoName;
        WWW www = new WWW(strWWWPhoto);
        yield return www;
        if (null != www.error)
        {
            Debug.LogError(www.error);
            // A failed download still ends the node through the callback, with a null texture.
            LoadNodeEnd();
        }
        else
        {
            if (www.isDone)
            {
                Texture2D tex = www.texture;
                int nWidth = tex.width;
                int nHeight = tex.height;
                // Re-encoding stores the file as PNG whatever format the server sent, and the
                // downloaded texture is destroyed once it has been encoded.
                byte[] byt = tex.EncodeToPNG();
                Destroy(tex);
                System.IO.File.WriteAllBytes(strFilePhoto, byt);
                // LoadPhoto then reads the file back and ends the node, so m_bBusy stays set
                // across both coroutines.
                StartCoroutine(LoadPhoto());
            }
        }
    }

}
