// Values of the effect table's attrType column.
public enum eBuffOperateType
{
    eBuffOperateType_SpeedAdd = 1,
    eBuffOperateType_WeightOperate = 2,
    eBuffOperateType_Hide = 3,
}
