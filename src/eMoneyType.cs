// Same values as MONEYWAR: 1 money, 2 gold, 3 token.
public enum eMoneyType
{
    eMoneyType_Hy = 1,
}
