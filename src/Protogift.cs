using UnityEngine;

/// <summary>
/// A gift row: sending it costs price in moneytype and adds add_charm to the receiver.
/// </summary>
public class Protogift
{
    public int id;
    public string name;
    public string picture;
    public int add_charm;
    public int moneytype;
    public int price;
    public int effectid;
}
