/// <summary>
/// Holds a money amount with its change code string.
/// </summary>
public class FireChangeRecord
{
    public double dMoney;
    public string uChangeCode;
}
