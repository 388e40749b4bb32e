/*
 * One row of maskingword.txt: an int id and a word string.
 */
using UnityEngine;

public class Protomaskingword
{
    public int id;
    public string word;
}
