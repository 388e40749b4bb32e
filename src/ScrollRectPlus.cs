/*
 * Extends the Unity scroll rect so that, once a drag ends, the content glides to the nearest
 * multiple of StepValue in normalized position, and MoveNext/MoveLast glide one step forward or
 * back. MoveToPosition stores a clamped target and sets the moving flag. While that flag is set,
 * LateUpdate skips the base scroll behaviour. Each frame it recomputes a speed from the remaining
 * distance and advances, stopping once a step would reach or pass the target. Two callbacks report
 * each frame's position and the end of the glide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
	
public class ScrollRectPlus : ScrollRect {
	public delegate void EventMoveEnd();
	public delegate void EventMoving(Vector2 v);

	private bool 			m_bMoving			= false;
	private Vector2 		m_vTargetPosition 	= Vector2.zero;
	
	private float 			m_fMoveSpeedMax 	= 1f;
	private float 			m_fMoveSpeedMin 	= 0.01f;
	private float 			m_fStandardDistance = 2f;
	private Vector2 		m_vCurrentSpeed 	= Vector2.zero;
	
	public EventMoveEnd 	m_eventMoveEnd;
	public EventMoving		m_eventMoving;
	
	public float StepValue {
		get {return m_fStepValue;}
		set {m_fStepValue = value;}
	}
	/// <summary>
	/// The target is clamped to 0..1, and any disabled axis keeps its current position, so only
	/// enabled axes move.
	/// </summary>
	public void MoveToPosition(Vector2 v) { 
		m_vTargetPosition = v;
		m_vTargetPosition.x = Mathf.Clamp01(m_vTargetPosition.x);
		m_vTargetPosition.y = Mathf.Clamp01(m_vTargetPosition.y);
		
		if(!horizontal) {
			m_vTargetPosition.x = horizontalNormalizedPosition;
		}
		
		if(!vertical) {
			m_vTargetPosition.y = verticalNormalizedPosition;
		}
		m_bMoving = true;
	}
	
	protected override void LateUpdate () {
		if(m_bMoving) {
			SpeedCompute();
			Moving();
		} else {
			base.LateUpdate();
		}
	}
	
	private void Moving() {
		Vector2 v1 = m_vTargetPosition - normalizedPosition;
		
		Vector2 dis = normalizedPosition + m_vCurrentSpeed * Time.deltaTime;
		Vector2 v2 = m_vTargetPosition - dis;
		
		// The dot product of the remaining distance before and after this frame's step is zero or
		// negative once the step reaches or crosses the target. Example: 0.1 remaining and a 0.15
		// step leave -0.05, so the product is -0.005 and the position snaps to the target.
		float d = Vector2.Dot(v1, v2);
		
		if(d <= 0) {
			dis = m_vTargetPosition;
			m_bMoving = false;
			
			if(null != m_eventMoveEnd) {
				m_eventMoveEnd();
			}
		}
		
		verticalNormalizedPosition = dis.y;
		horizontalNormalizedPosition = dis.x;
		
		if(null != m_eventMoving) {
			m_eventMoving(normalizedPosition);
		}
	}
	
	private void SpeedCompute() {
		// Each axis moves at half its remaining distance per second, with the magnitude held in
		// 0.01..1 and the sign kept. A remaining 0.3 gives 0.15 per second, and a remaining 0.001
		// is raised to 0.01.
		m_vCurrentSpeed = (m_vTargetPosition - normalizedPosition) / m_fStandardDistance;
		m_vCurrentSpeed.x = Mathf.Clamp(Mathf.Abs(m_vCurrentSpeed.x), m_fMoveSpeedMin, m_fMoveSpeedMax) * Mathf.Sign(m_vCurrentSpeed.x);
		m_vCurrentSpeed.y = Mathf.Clamp(Mathf.Abs(m_vCurrentSpeed.y), m_fMoveSpeedMin, m_fMoveSpeedMax) * Mathf.Sign(m_vCurrentSpeed.y);
	}
	
	public override void OnEndDrag(PointerEventData eventData) {
		base.OnEndDrag(eventData);
		
		MoveToPosition(GetNearestStepValue());
		
	}
	
	private Vector2 GetNearestStepValue() {
		// Each axis is rounded to the nearest whole step. With step 0.33 and position 0.5:
		// 0.5/0.33 ≈ 1.515, the fraction 0.515 rounds up to 2, and the target is 0.66.
		Vector2 v = normalizedPosition / StepValue;
		
		int x = (int)v.x;
		int y = (int)v.y;
		if( (v.x - x) >= 0.5f) {
			x++;
		}
		if( (v.y - y) >= 0.5f) {
			y++;
		}
		return new Vector2(x, y) * StepValue;
	}

	public void MoveNext () {
		// One step is added on both axes. MoveToPosition then clamps the result and keeps the
		// position of any disabled axis.
		Vector2 v = GetNearestStepValue() + new Vector2 (StepValue, StepValue);
		MoveToPosition(v);
	}
	
	public void MoveLast () {
		Vector2 v = GetNearestStepValue () - new Vector2 (StepValue, StepValue);
		MoveToPosition(v);
	}
	
	private float		m_fStepValue			= 0.33f;
}
