/*
 * One row of first_name.txt, keyed in its manager by the int key.
 */
using UnityEngine;

public class Protofirst_name
{
    public int key;
    public string name;
}
