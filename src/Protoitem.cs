/*
 * One row of item.txt; type and quality are shorts, and the other numbers are ints.
 */
using UnityEngine;

public class Protoitem
{
    public int id;
    public string name;
    public string icon;
    public int price;
    public string info;
    public short type;
    public short quality;
    public int sortid;
    public int time_limit;
}
