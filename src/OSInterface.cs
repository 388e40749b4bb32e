/*
 * Receives platform messages in a MonoBehaviour singleton and routes them: purchase results, photo
 * picks and photo upload progress. A completed purchase is matched to a known order, saved as JSON
 * to one file under the data path, and sent to the server. CheckOrder reads that file back and
 * sends it again, and OnOrderComplete deletes it, so an order stays on disk until the completion
 * step runs. Photo calls record a file name and a mode (normal or head icon) in fields, and the
 * later callbacks branch on that mode. Instance returns null until Awake has run on a scene
 * object.
 */
using UnityEngine;
using LuaInterface;
using System.IO;
using LitJson;

/// <summary>
/// Flat copy of a charge order plus the report text, marked serializable so that JsonUtility writes
/// its public fields to the order file.
/// </summary>
[System.Serializable]
public class SaveOrder
{
    public string orderid;						//订单ID
    public ushort chargeid;							//充值ID
    public ushort money;								//充值金额
    public ushort gold;								//充值元宝
    public ushort gift_gold;							//赠送元宝
    public string chargetime;					//充值时间
    public string platformid;				//平台ID
    public string chargeurl;						//充值区域
    /// <summary>
    /// Second string from the purchase callback, stored so a resend can pass it to
    /// RequestChargetoServer again.
    /// </summary>
    public string report;
}

public class OSInterface:MonoBehaviour
{
    static OSInterface m_instance = null;
    OsCallBack m_fCall;
    string strResult;
    /// <summary>
    /// Name and mode set by TakePhoto or the upload calls; the pick and upload callbacks read them,
    /// and the name is cleared after each successful pick.
    /// </summary>
    string m_strImgName;
    eIOS_TakePhotoMode m_ePhotoModel;
    public OSInterface()
    {

    }
    public static OSInterface Instance()
    {
        return m_instance;
    }
    void Awake()
    {
        // The singleton is whichever instance woke last.
        m_instance = this;
        m_fCall = OnOsCallback;
    }

    public static void OnOsCallback(OSMsgType eType, string strParm1, string strParm2)
    {
        switch (eType)
        {
            case OSMsgType.OSMsgType_Debug:
                break;
            case OSMsgType.OSMsgType_Idaf:
                {
                    break;
                }
            case OSMsgType.OSMsgType_Query:
                {
                    break;
                }
            //Apple
            case OSMsgType.OSMsgType_BuyResultComplete:
                {
                    // Every purchase outcome first hides the waiting panel, then either forwards
                    // the result or shows a numbered notice.
                    QueryWaitPanel.Instance().SetEnable(false);
                    OnReceiveBuyResult(strParm1, strParm2);
                    break;
                }
            case OSMsgType.OSMsgType_BuyResultFailed:
                {
                    QueryWaitPanel.Instance().SetEnable(false);
                    NoticeMgr.Instance().Notice(8004);
                    break;
                }
            case OSMsgType.OSMsgType_BuyResultRestored:
                {
                    QueryWaitPanel.Instance().SetEnable(false);
                    NoticeMgr.Instance().Notice(8005);
                    break;
                }
            case OSMsgType.OSMsgType_BuyResultPurchasing:
                {
                    QueryWaitPanel.Instance().SetEnable(false);
                    NoticeMgr.Instance().Notice(8006);
                    break;
                }
            case OSMsgType.OSMsgType_NetStateChanged:  
                {
                    break;
                }
            case OSMsgType.OSMsgType_LoadFaceTexture:
                {
                    break;
                }
            default:
                // A message type with no case is logged as an error, while listed types without
                // handling are ignored.
                Debugger.LogError("Receive error Os msg Type is " + eType.ToString());
                break;
        }
    }

    public static void OnReceiveBuyResult(string strOrderID, string strReport)
    {
        // A result for an order ID that AccountInfoMgr does not return is dropped without saving
        // or notice.
        ChargeOrder order = AccountInfoMgr.Instance().GetOrder(strOrderID);
        if (order != null)
        {
            // Saving before the request keeps the order on disk, so CheckOrder can send it again
            // until OnOrderComplete deletes the file.
            SaveData(order, strReport);
            ServerMsgMgr.Instance().RequestChargetoServer(order, strReport);
        }
    }
    public static void SaveData(ChargeOrder d, string strReport)
    {
        // SerializeNow replaces any earlier file, so only the most recent order is kept.
        SerializeNow(new SaveOrder()
        {
            chargeid = d.chargeid,
            chargetime = d.chargetime,
            chargeurl = d.chargeurl,
            gift_gold = d.gift_gold,
            gold = d.gold,
            money = d.money,
            orderid = d.orderid,
            platformid = d.platformid,
            report = strReport
        });

    }
    public static void CheckOrder()
    {
        // This is null when no order file exists or its JSON fails to parse, and in that case
        // nothing is sent.
        SaveOrder d = DeSerializeNow();
        if (d != null)
        {
            // Rebuilds a ChargeOrder from the saved fields; the report travels separately as the
            // second argument.
            ChargeOrder co = new ChargeOrder();
            string strReport = d.report;
            co.chargeid = d.chargeid;
            co.chargetime = d.chargetime;
            co.chargeurl = d.chargeurl;
            co.gift_gold = d.gift_gold;
            co.gold = d.gold;
            co.money = d.money;
            co.orderid = d.orderid;
            co.platformid = d.platformid;

            ServerMsgMgr.Instance().RequestChargetoServer(co, strReport);

         }
    }
    public string GetVersion()
    {
        return string.Empty;
    }
    public bool CheckVersionUpdate(string strNewVersion)
    {
        return true;
    }
    public void OSOpenUrl(string strUrl)
    {
    }
    public void RequestBuyToOS(int nID, string strOderID)
    {
        Protocharge pc = Singleton<ProtoManager>.instance.ProtoChargeTable.get(nID);
        if (null == pc)
        {
            Debugger.LogError("error chargeID is " + nID);
            return;
        }
    }
    public void OnOrderComplete()
    {
        // This is the same path that SerializeNow and DeSerializeNow use, and once it is deleted
        // CheckOrder has nothing to resend.
        string path = LuaFramework.Util.DataPath + GameDefine.FILE_SERIALIZABLE;
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
    public void Copy(string strCode)
    {
    }
    public void TakePhoto(string strPhoto, eIOS_TakePhotoMode eMode)
    {
        m_strImgName = strPhoto;
        m_ePhotoModel = eMode;
    }
    void TakePhotoCallBack(string base64)
    {
    }
    public void SavePhoto(string photoName)
    {
    }
    void SavePhotoCallBack(string strPhoto)
    {
    }
    public void UpLoadPhoto(string photoName)
    {
        // The upload calls only set the mode that the upload callbacks branch on.
        m_ePhotoModel = eIOS_TakePhotoMode.eIOS_TakePhotoMode_Normal;
    }
    public void UpLoadHeadIcon(string photoName)
    {
        m_ePhotoModel = eIOS_TakePhotoMode.eIOS_TakePhotoMode_Head;
    }
    void UploadedProgressChangedCallback(string strPhoto)
    {
        if (m_ePhotoModel == eIOS_TakePhotoMode.eIOS_TakePhotoMode_Normal)
        {
            PersonPhotoPanel.Instance().UploadedProgressChangedCallback(strPhoto);
        }
    }
    void UpLoadCompleteCallBack(string strFileName)
    {
        // Any mode other than Normal is treated as a head icon and asks the server to switch to
        // the custom head icon.
        if (m_ePhotoModel == eIOS_TakePhotoMode.eIOS_TakePhotoMode_Normal)
        {
            PersonPhotoPanel.Instance().UploadedCompletedCallback(strFileName);
        }
        else
        {
            ServerMsgMgr.Instance().RequetUpdateIcon((ushort)GameDefine.CustomHeadIcon);
        }
    }
    public void SaveImageToPhotosAlbumCallBack(string strResult)
    {
        NoticeMgr.Instance().Notice(strResult);
    }
    public void PickImageCallBack_Base64(string strImage)
    {
        // A pick with no image data or no pending file name does nothing and leaves m_strImgName
        // as it was.
        if (strImage == null || strImage == string.Empty)
        {
            return;
        }

        if (m_strImgName == null || m_strImgName == string.Empty)
        {
            return;
        }
        // The image goes into the temporary cache folder under the name given to TakePhoto,
        // replacing any older file.
        string FilePath = Application.temporaryCachePath + "/" + m_strImgName;
        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
        }

        // LoadImage resizes the texture to the decoded image, so the 256x256 size given here does
        // not limit the result.
        Texture2D tex = new Texture2D(256, 256, TextureFormat.ARGB32, false);

        try
        {
            // Bad base64 or image data is only logged, and the panel or upload step below still
            // runs even though no file was written.
            byte[] bytes = System.Convert.FromBase64String(strImage);

            tex.LoadImage(bytes);
            File.WriteAllBytes(FilePath, tex.EncodeToPNG());
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
        // The texture is destroyed once re-encoded, because Unity textures are not freed by
        // garbage collection alone.
        Destroy(tex);
        if (m_ePhotoModel == eIOS_TakePhotoMode.eIOS_TakePhotoMode_Normal)
        {
            PersonPhotoPanel.Instance().EventTakedPhoto(m_strImgName);
        }
        else if (m_ePhotoModel == eIOS_TakePhotoMode.eIOS_TakePhotoMode_Head)
        {
            // Head mode calls UpLoadHeadIcon, which here only sets the mode again.
            UpLoadHeadIcon(m_strImgName);
        }

        // Clearing the name makes a later pick return early until TakePhoto sets a new name.
        m_strImgName = string.Empty;
    }
	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Writes the one order file as JSON, deleting any previous file first.
    /// </summary>
    private static void SerializeNow(SaveOrder data)
    {
        string path = LuaFramework.Util.DataPath + GameDefine.FILE_SERIALIZABLE;
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }
    private static SaveOrder DeSerializeNow()
    {
        string path = LuaFramework.Util.DataPath + GameDefine.FILE_SERIALIZABLE;
        if (!File.Exists(path))
        {
            return null;
        }
        SaveOrder data = new SaveOrder();

        try
        {
            // Malformed JSON is caught as ArgumentException and yields null, the same result as a
            // missing file.
            data = JsonUtility.FromJson<SaveOrder>(File.ReadAllText(path));
        }
        catch (System.ArgumentException e)
        {
            Debug.LogError("Failed to deserialize. Reason: " + e.Message);
            return null;
        }
        return data;
    }
} 
