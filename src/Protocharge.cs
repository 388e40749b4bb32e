using UnityEngine;

/// <summary>
/// A top-up row: sell_rmb buys gold plus gift_gold.
/// </summary>
public class Protocharge
{
    public int id;
    public string productid;
    public int sell_rmb;
    public int gold;
    public int gift_gold;
    public string icon;
    public string describe;
}
