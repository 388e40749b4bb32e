/// <summary>
/// A callback with no arguments that returns an unsigned 32-bit value.
/// </summary>
public delegate uint FunctionSelelect();
