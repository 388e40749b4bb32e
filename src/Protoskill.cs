/*
 * One row of skill.txt; id is a short key, and effectid is a list of shorts parsed from column 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class Protoskill
{
    public short id;
    public int skilltype;
    public int cd;
    public List<short> effectid;
    public string name;
    public string info;
    public string icon;
    public string icon_back;
    public short targettpe;
    public short targetvalue;
    public int releasetype;
    public int delaytime;
    public string anima;
    public string effecttag;
    public int effect;
    public int audio;
}
