/// <summary>
/// Item ids as enum values; the one declared here is 4.
/// </summary>
public enum ITEM
{
    ITEM_HB_VOUCHER = 4,
}
