// Keys of the role attributes the server sends as kv (1xxx int, 2xxx short, 5xxx string), as ServerMsgMgr applies them.
public enum eRoleAttr
{
    eRoleAttr_FirstChargeState = 1005,
    eRoleAttr_HeadIcon = 2001,
    eRoleAttr_Sex = 2002,
    eRoleAttr_Age = 2003,
    eRoleAttr_Grade = 2005,
    eRoleAttr_Star = 2006,
    eRoleAttr_exchangetimes = 1006,
    eRoleAttr_HongBao = 1004,
    eRoleAttr_Name = 5001,
    eRoleAttr_Signature = 5003,
}
