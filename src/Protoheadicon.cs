/*
 * One row of headicon.txt: an int id and its sprite string.
 */
using UnityEngine;

public class Protoheadicon
{
    public int id;
    public string sprite;
}
