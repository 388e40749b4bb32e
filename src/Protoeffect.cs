/*
 * One row of effect.txt, filled by ProtoeffectMgr and keyed there by the short id.
 */
using System.Collections.Generic;
using UnityEngine;

public class Protoeffect
{
    public short id;
    public float time;
    public int attrType;
    public float attrValue;
    public short endNew;
    public List<int> extend;
    public int clienteffectid;
}
