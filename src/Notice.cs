/*
 * A floating message that rises one unit per frame and destroys itself after three seconds, the
 * value Start assigns in place of the field's initial 1.0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notice : MonoBehaviour
{
	Text			m_Label;
	float			m_fLifeTime = 1.0f;

	void Awake()
	{
		m_Label = this.transform.FindChild("Text").GetComponent<Text>();
	}

	// Use this for initialization
	void Start () {
		m_fLifeTime = 3.0f;
	}
	
	// Update is called once per frame
	void Update () {
		m_fLifeTime -= Time.deltaTime;
		if (m_fLifeTime < 0.0f)
			GameObject.Destroy(this.gameObject);
		Vector3 pos = this.transform.localPosition;
		pos.y++;
		this.transform.localPosition = pos;
	}

	public void SetText(string str)
	{
		m_Label.text = str;
	}
}
