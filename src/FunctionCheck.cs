/// <summary>
/// A check with no arguments that returns true or false.
/// </summary>
public delegate bool FunctionCheck();
