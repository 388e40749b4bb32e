// Stand-in for the platform pay/share SDK manager: no payment is ever made (Buy answers UNPAID) and shares are only recorded.
using System.Collections.Generic;

public enum PayResult
{
    PAID = 0,
    UNPAID = 1,
}

public delegate void BuyCallBack(string orderid, PayResult result, string message);

public class PublicSdkManager
{
    public class ShareRecord
    {
        public string target;
        public string url;
        public string text;
    }

    static PublicSdkManager m_instance;
    readonly List<ShareRecord> m_listShares = new List<ShareRecord>();
    readonly List<string> m_listOrders = new List<string>();

    public static PublicSdkManager Instance
    {
        get { return m_instance ?? (m_instance = new PublicSdkManager()); }
    }

    public List<ShareRecord> Shares { get { return m_listShares; } }
    public List<string> Orders { get { return m_listOrders; } }

    /// <summary>Raised on the frame after a share: (target "WeixinFriend"/"WeixinCircle", shared).</summary>
    public event System.Action<string, bool> OnShareResult;

    // With no callback the answer goes where the native SDK sends it: OSInterface.OnOsCallback.
    public virtual void Buy(string platformid, string orderid, int chargeid, string ext, string payType, BuyCallBack cb)
    {
        m_listOrders.Add(orderid);
        UnityEngine.Debug.Log("[PublicSdk] Buy order " + orderid + " charge " + chargeid + " via " + payType + ": unpaid");
        SdkAnswerRunner.Post(() =>
        {
            if (cb != null)
                cb(orderid, PayResult.UNPAID, "unpaid");
            else
                OSInterface.OnOsCallback(OSMsgType.OSMsgType_BuyResultFailed, orderid, "unpaid");
        });
    }

    public void ShareToWeixinFriend(string url, string text)
    {
        Share("WeixinFriend", url, text);
    }

    public void ShareToWeixinCircle(string url, string text)
    {
        Share("WeixinCircle", url, text);
    }

    void Share(string target, string url, string text)
    {
        m_listShares.Add(new ShareRecord { target = target, url = url, text = text });
        UnityEngine.Debug.Log("[PublicSdk] share to " + target + ": " + text + " " + url);
        SdkAnswerRunner.Post(() =>
        {
            if (OnShareResult != null) OnShareResult(target, true);
        });
    }
}
