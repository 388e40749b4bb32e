using System.Collections.Generic;

/// <summary>
/// An evolution row: skin sid turns into tid (-1 for none) using needsnum[i] of item needsid[i].
/// </summary>
public class Protoevolution
{
    public int sid;
    public List<int> needsid;
    public List<int> needsnum;
    public int tid;
    public int ttype;
    public List<int> levels;
}
