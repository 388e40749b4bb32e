/*
 * One row of firehall.txt: four int columns, keyed by id.
 */
using UnityEngine;

public class Protofirehall
{
    public int id;
    public int cost;
    public int isactive;
    public int usevoucher;
}
