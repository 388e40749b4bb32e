/*
 * One row of notice.txt: an int id and a content string.
 */
using UnityEngine;

public class Protonotice
{
    public int id;
    public string content;
}
