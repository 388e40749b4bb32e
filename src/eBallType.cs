/// <summary>
/// Has no named members, so a variable of it holds zero by default.
/// </summary>
public enum eBallType
{
}
