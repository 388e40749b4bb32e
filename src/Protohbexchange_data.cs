/*
 * One row of hbexchange_data.txt: three int columns keyed by id.
 */
using UnityEngine;

public class Protohbexchange_data
{
    public int id;
    public int hbbi;
    public int rmb;
}
