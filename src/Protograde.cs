/*
 * One row of grade.txt, keyed in its manager by the short id.
 */
using UnityEngine;

public class Protograde
{
    public short id;
    public short stage;
    public int starnum;
    public string name;
    public string icon;
}
