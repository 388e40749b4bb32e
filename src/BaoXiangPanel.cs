/*
 * A sub-panel singleton that only toggles its GameObject's active state when enabled or disabled,
 * and whose other hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaoXiangPanel : SubPanel {

	static BaoXiangPanel m_instance = null;
	public static BaoXiangPanel Instance(){
		return m_instance;
	}

	void Awake(){
		m_instance = this;
	}

	public override void SetEnable(bool bEnable){
		gameObject.SetActive (bEnable);
	}
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public override void RefreshUsedFlag ()
	{
		
	}
}
