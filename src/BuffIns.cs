/*
 * One running effect on a RoomBall. Start applies the prototype's attribute change and attaches
 * its visual effect, Update counts down the prototype's time in seconds, and End reverses the
 * change and removes the visual. Hide-type effects never count down, so only DelBuff ends them.
 */
using UnityEngine;

public class BuffIns {
	public uint m_nBuffID;
	public Protoeffect m_ptEffect;
	public RoomBall m_roomBall;
	bool m_bAutoEnd;
	/// <summary>
	/// Overwritten by Start with the prototype's time.
	/// </summary>
	float m_fHasLeftTime = 0.1f;

	public virtual void Start () {
		m_fHasLeftTime = m_ptEffect.time;
		switch ((eBuffOperateType)m_ptEffect.attrType) {
		case eBuffOperateType.eBuffOperateType_SpeedAdd:
            // Speed is set outright rather than added, and End puts it back to 1.
            m_roomBall.SpeedOperate = m_ptEffect.attrValue;
			break;
		case eBuffOperateType.eBuffOperateType_WeightOperate:
		{
			// Signed arithmetic lets a negative attrValue lower the weight, and End subtracts the
			// same value: 100 + (-20) = 80, then 80 - (-20) = 100.
			m_roomBall.SetWeight((uint)((int)m_roomBall.GetWeight() + (int)m_ptEffect.attrValue));
		}
			break;
		case eBuffOperateType.eBuffOperateType_Hide:
			break;
        default:
            break;
		}

		if(m_ptEffect.attrType == (int)eBuffOperateType.eBuffOperateType_Hide) {
			m_bAutoEnd = false;
		}else{
			m_bAutoEnd = true;
		}

		m_roomBall.AttachEffect (m_ptEffect.clienteffectid, m_roomBall.transform, Quaternion.identity, Vector3.one, Vector3.zero);
	}

	/// <summary>
	/// Removes only the visual effect; unlike End it leaves speed and weight as they are.
	/// </summary>
	public void Del() {
		m_roomBall.DelEffect (m_ptEffect.clienteffectid);
	}

	public void Update(float fDelTime) {
		if (m_bAutoEnd) {
			m_fHasLeftTime -= fDelTime;
			// Fires in the frame the time reaches zero; BuffComponent removes the buff right after
			// that same Update, so the follow-up is queued once.
			if (m_fHasLeftTime <= 0.0f && m_ptEffect.endNew != 0) {
				m_roomBall.m_buffComponent.AddEffect(m_ptEffect.endNew);
			}
		}
	}

	public bool IsEnd() {
		if(!m_bAutoEnd) {
			return false;
		}
		if (m_fHasLeftTime <= 0.0f) {
			return true;
		} else {
			return false;
		}
	}

	public virtual void End()
	{
		switch ((eBuffOperateType)m_ptEffect.attrType) {
		case eBuffOperateType.eBuffOperateType_SpeedAdd:
            m_roomBall.SpeedOperate = 1;
			break;
		case eBuffOperateType.eBuffOperateType_WeightOperate:
		{
			m_roomBall.SetWeight((uint)((int)m_roomBall.GetWeight() - (int)m_ptEffect.attrValue));
		}
			break;
			case eBuffOperateType.eBuffOperateType_Hide:
			break;
		default:
			break;
		}

		if (m_ptEffect != null) {
			m_roomBall.DelEffect (m_ptEffect.clienteffectid);
		}
    }
}
