using UnityEngine;

/// <summary>
/// A skin row. moneytype 1, 2 or 3 names the currency of price; limit_time is in hours.
/// </summary>
public class Protoskin
{
    public int id;
    public int type;
    public int moneytype;
    public int price;
    public string icon;
    public string name;
    public string describe;
    public string prefab;
    public int weight;
    public int level;
    public int limit_time;
    public int time_skinid;
    public int time_oriskinid;
    public int limitsale;
    public int sortid;
}
