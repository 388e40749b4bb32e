/// <summary>
/// Record for one third_name.txt row: an int key and its name text.
/// </summary>
public class Protothird_name
{
	public int key;
	public string name;
}
