// Cost type of a room entry; 3 is the token.
public enum MONEYWAR
{
    TYPE_MONEY = 1,
    TYPE_GOLD = 2,
}
