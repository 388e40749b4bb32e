/// <summary>
/// Record for one tips.txt row: int id, title and info text.
/// </summary>
public class Prototips
{
	public int id;
	public string title;
	public string info;
}
