using System.Collections.Generic;

/// <summary>
/// Pay glue of the self package: the pay server's order reply goes to the pay SDK, whose answer
/// comes back to OSInterface as the native SDK's would.
/// </summary>
public class SelfCommonUser
{
    private static SelfCommonUser m_instance;
    public static SelfCommonUser Instance()
    {
        if (m_instance == null)
        {
            m_instance = new SelfCommonUser();
        }
        return m_instance;
    }

    public void callJavaPay(string strJson)
    {
        Dictionary<string, object> dic = BestHTTP.JSON.Json.Decode(strJson) as Dictionary<string, object>;
        string strOrderID = Get(dic, "orderid");
        int nChargeID = 0;
        int.TryParse(Get(dic, "chargeid"), out nChargeID);
        PublicSdkManager.Instance.Buy(Get(dic, "platformid"), strOrderID, nChargeID, strJson, AccountInfoMgr.Instance().PaymentType,
            (string orderid, PayResult result, string message) =>
            {
                OSInterface.OnOsCallback(result == PayResult.PAID ? OSMsgType.OSMsgType_BuyResultComplete : OSMsgType.OSMsgType_BuyResultFailed, orderid, message);
            });
    }

    static string Get(Dictionary<string, object> dic, string strKey)
    {
        object obj;
        if (dic != null && dic.TryGetValue(strKey, out obj) && obj != null)
        {
            return obj.ToString();
        }
        return string.Empty;
    }
}
