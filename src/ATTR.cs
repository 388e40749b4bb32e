/// <summary>
/// A role's profile and currencies (AccountInfoMgr.m_attr for the player, RankPersonInfoMgr for a viewed role).
/// </summary>
public class ATTR
{
    public string strID = string.Empty;
    public string strName = string.Empty;
    public string strSignature = string.Empty;
    public string strArea = string.Empty;
    public int nGold;
    public int nMoney;
    public int nTokey;
    public int nHongBao;
    public int nExp;
    public int nExchangeTimes;
    public int nCurModifyCost;
    public int nFans;
    public int nAttention;
    public short sLevel;
    public short sGrade;
    public short sStar;
    public short sIconID;
    public short sSex;
    public short sAge;
    public short sFirstChargeState;
    public bool bVIP;
}
