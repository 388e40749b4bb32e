// Values of the skill table's skilltype column.
public enum eSkillType
{
    eSkillType_Division = 1,
    eSkillType_Spit = 2,
    eSkillType_AddSpeed = 3,
    eSkillType_Blast = 4,
    eSkillType_Hide = 5,
}
