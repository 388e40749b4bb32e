/// <summary>
/// A raised skill waiting m_fDelayTime seconds before MainRoomPlayer really uses it.
/// </summary>
public class SkillHandUpData
{
    public ushort m_nSkillID;
    public eSkillType m_eSkillType;
    public ushort m_nMainBallID;
    public float m_fDelayTime;
}
