/*
 * One row of language.txt: an int id and its character string.
 */
using UnityEngine;

public class Protolanguage
{
    public int id;
    public string character;
}
