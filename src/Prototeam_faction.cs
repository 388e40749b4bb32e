/// <summary>
/// Plain record holding one team_faction.txt row: a short id plus name and color text.
/// </summary>
public class Prototeam_faction
{
	public short id;
	public string name;
	public string color;
}
