/*
 * Moves a ScrollRect on the same object along one axis at a constant Speed, in normalized units
 * per second, toward a target. MoveTo reads the current position on the axis chosen by Vert,
 * clamps the target to 0..1 and records the direction. Update then steps toward it every frame.
 * Start must have found the ScrollRect before MoveTo is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectSlowMove : MonoBehaviour
{

	#region 公用接口

	public bool Vert { 
		get{return m_bVert;} 
		set{m_bVert = value;}
	}

	public float Speed { 
		get{return m_fSpeed;} 
		set{m_fSpeed = value;}
	}

	private void Start()
	{
		m_scrollRect = gameObject.GetComponent<ScrollRect>();
		if (m_scrollRect == null) {
			Debug.LogError("Can not find ScrollRect!! ObjectName = " + gameObject.name);
		}
	}

	private void Update()
	{
		if (m_bMoving) {
			m_fOrigin += Speed * m_fSign * Time.deltaTime;
			float diff = m_fEnd - m_fOrigin;
			// The product turns zero or negative once the position reaches or passes the end, so
			// any overshoot snaps back to the end.
			if (diff * m_fSign <= 0) {
				m_fOrigin = m_fEnd;
				m_bMoving = false;
			}
			if (Vert) {
				m_scrollRect.verticalNormalizedPosition = m_fOrigin;
			}
			else{
				m_scrollRect.horizontalNormalizedPosition = m_fOrigin;			
			}
		}
	}

	public void MoveTo(float fPos)
	{
		if (Vert) {
			m_fOrigin = m_scrollRect.verticalNormalizedPosition;
		}
		else{
			m_fOrigin = m_scrollRect.horizontalNormalizedPosition;			
		}
		m_fEnd = Mathf.Clamp01(fPos);
		m_bMoving = true;

		m_fSign = Mathf.Sign(m_fEnd - m_fOrigin);
	}
	#endregion

	#region 属性变量
	ScrollRect m_scrollRect;
	bool m_bVert = true;
	float m_fSpeed = 0.5f;
	bool m_bMoving;
	float m_fOrigin; 
	float m_fEnd; 
	float m_fSign;
	#endregion
}
