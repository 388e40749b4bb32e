/*
 * One row of second_name.txt, keyed in its manager by the int key.
 */
using UnityEngine;

public class Protosecond_name
{
    public int key;
    public string name;
}
