using UnityEngine;

/// <summary>
/// In-match panel with no content of its own; SetEnable only toggles its active state.
/// </summary>
public class HuiYuanPanel : SubPanel
{
	/// <summary>
	/// The most recently awakened instance replaces any earlier one.
	/// </summary>
	private static HuiYuanPanel m_instance;
	public static HuiYuanPanel Instance()
	{
		return m_instance;
	}
	private void Awake()
	{
		m_instance = this;
	}
	public override void SetEnable(bool bEnable)
	{
		gameObject.SetActive(bEnable);
	}
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public override void RefreshUsedFlag()
	{
	}
}
