/*
 * One row of role_level.txt: a level and its exp value.
 */
using UnityEngine;

public class Protorole_level
{
    public int level;
    public int exp;
}
