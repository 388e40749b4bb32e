/*
 * One row of skin_keyword.txt: an id and its collectnum, both ints.
 */
using UnityEngine;

public class Protoskin_keyword
{
    public int id;
    public int collectnum;
}
