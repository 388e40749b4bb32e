using System.Collections.Generic;

/// <summary>
/// A synthesis row: item id is made from needsnum[i] of item needsid[i].
/// </summary>
public class Protosynthesis
{
    public int id;
    public List<int> needsid;
    public List<int> needsnum;
    public int ttype;
}
