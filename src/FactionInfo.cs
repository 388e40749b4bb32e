/// <summary>
/// Holds a faction's id, name and float weight.
/// </summary>
public class FactionInfo
{
    public ushort uID;
    public string strName;
    public float uWeight;
}
