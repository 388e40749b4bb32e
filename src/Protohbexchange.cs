/*
 * One row of hbexchange.txt; stall holds the list parsed from column 2.
 */
using System.Collections.Generic;
using UnityEngine;

public class Protohbexchange
{
    public int id;
    public int maxtimes;
    public List<int> stall;
    public string urlhelp;
}
