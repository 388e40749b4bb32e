/// <summary>
/// Focus kinds, numbered from 0 in declaration order.
/// </summary>
public enum FocusType
{
    eFocusType_RedDot,
    eFocusType_Effect,
    eFocusType_Guide,
    eFocusType_HotFunc,
    eFocusType_LimitBuy,
    eFocusType_Discount,
}
