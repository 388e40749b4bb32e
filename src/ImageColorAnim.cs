/*
 * Fades an Image's color from a start color to an end color over m_useTime seconds, driven each
 * frame by an accumulated timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageColorAnim : MonoBehaviour 
{
	public float m_fTimer;

	private Image m_image;

	public Color m_startColor = Color.white;
	public Color m_endColor = Color.white;
	public float m_useTime = 1f;

	public WrapMode m_wrapMode = WrapMode.Once;

	// Use this for initialization
	void Start () {
		m_fTimer = 0f;
		m_image = GetComponent<Image>();

		if(m_image == null)
		{
			Debug.LogError("Can not find Image！！！");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_fTimer += Time.deltaTime;

		// Once holds the timer at the end. Loop wraps it back. Any other mode lets it keep
		// growing, and Color.Lerp clamps past 1, so the color stays at the end color.
		if(m_fTimer >= m_useTime)
		{
			if(m_wrapMode == WrapMode.Once)
			{
				m_fTimer = m_useTime;
			}else
			if(m_wrapMode == WrapMode.Loop)
			{
				m_fTimer -= m_useTime;
			}
		}

		Color nowColor = Color.Lerp(m_startColor, m_endColor, m_fTimer / m_useTime);
		m_image.color = nowColor;
	}
}
