using UnityEngine;

/// <summary>
/// A clothes row, keyed by a short id; skillid names a row of the skill table.
/// </summary>
public class Protoclothes
{
    public short id;
    public short skillid;
    public string name;
    public string prefab;
    public int weight;
    public int level;
}
