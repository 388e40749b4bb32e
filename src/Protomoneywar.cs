/*
 * One row of moneywar.txt: id, costtype and cost, all ints.
 */
using UnityEngine;

public class Protomoneywar
{
    public int id;
    public int costtype;
    public int cost;
}
