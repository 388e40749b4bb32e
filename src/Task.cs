/// <summary>
/// A one-shot wait for the answer uCheckFlag (a msgid): inputFunc gets the answer, then outputFunc runs.
/// </summary>
public class Task
{
    public ushort uCheckFlag;
    public ProtocolDelegate inputFunc;
    public System.Action outputFunc;
}
