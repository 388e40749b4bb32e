/*
 * One row of firstcharge.txt; only the id column is kept.
 */
using UnityEngine;

public class Protofirstcharge
{
    public int id;
}
