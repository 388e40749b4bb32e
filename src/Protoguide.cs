/*
 * One row of guide.txt: an int id and its content string.
 */
using UnityEngine;

public class Protoguide
{
    public int id;
    public string content;
}
