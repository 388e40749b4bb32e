/// <summary>
/// A listener gets the shared s2c instance just parsed; cast it to its msg_class type to read the fields.
/// </summary>
public delegate void ProtocolDelegate(IProtocol msg);
