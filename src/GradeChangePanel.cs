/*
 * Shows a rank change after a match. ShowChange stores the old and new grade and star values, then
 * SetEnable runs RefreshStart, which draws the old grade's star bar and icon and starts the effect
 * for a grade or star change. Each effect ends in RefeshEnd, which redraws with the new grade and
 * star count. A pointer press anywhere closes the panel and moves the settlement procedure on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GradeChangePanel : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	/// <summary>
	/// Layout used for a grade's star count: 3, 4 or 5 stars use the Low, Middle or Nomal layouts,
	/// and any other count uses Max, which shows the number as text.
	/// </summary>
	private enum StarLevel
	{
		StarLevel_Low = 0,
		StarLevel_Middle = 1,
		StarLevel_Nomal = 2,
		StarLevel_Max = 3
	}

	private const int NORMALSTARNUM = 5;

	private static GradeChangePanel m_instance;

	private ushort m_uOldGrade;

	private ushort m_uCurGrade;

	private ushort m_uOldStar;

	private ushort m_uCurStar;

	private Transform m_tfProgressLow;

	private Transform m_tfProgressMiddle;

	private Transform m_tfProgressNormal;

	private Transform m_tfProgressMax;

	private Image m_imgGrade;

	private Transform m_tfUP;

	private Transform m_tfDown;

	public static GradeChangePanel Instance()
	{
		return m_instance;
	}

	private void Awake()
	{
		m_instance = this;
		m_tfProgressLow = base.transform.Find("ProgressLow");
		m_tfProgressMiddle = base.transform.Find("ProgressMiddle");
		m_tfProgressNormal = base.transform.Find("ProgressNormal");
		m_tfProgressMax = base.transform.Find("ProgressMax");
		m_imgGrade = base.transform.Find("IconRange/Icon").GetComponent<Image>();
		m_tfUP = base.transform.Find("BG_up");
		m_tfDown = base.transform.Find("BG_down");
	}

	private void Start()
	{
		GameDefine.UIScreenReset(base.transform);
	}

	public void ShowChange(ushort uOldGrade, ushort uCurGrade, ushort uOldStar, ushort uCurStar)
	{
		m_uOldGrade = uOldGrade;
		m_uCurGrade = uCurGrade;
		m_uOldStar = uOldStar;
		m_uCurStar = uCurStar;
		SetEnable(true);
	}

	public void SetEnable(bool bEnable)
	{
		base.gameObject.SetActive(bEnable);
		if (bEnable)
		{
			RefreshStart();
		}
	}

	private void RefreshStart()
	{
		// Starts from the old grade; the new one is drawn only once an effect finishes.
		Protograde protograde = Singleton<ProtoManager>.instance.ProtoGradeTable.get((short)m_uOldGrade);
		m_tfProgressLow.gameObject.SetActive(false);
		m_tfProgressMiddle.gameObject.SetActive(false);
		m_tfProgressMax.gameObject.SetActive(false);
		m_tfProgressNormal.gameObject.SetActive(false);
		if (protograde != null)
		{
			if (protograde.starnum == 3)
			{
				m_tfProgressLow.gameObject.SetActive(true);
				SetStar(m_tfProgressLow, m_uOldStar, protograde.starnum, StarLevel.StarLevel_Low);
			}
			else if (protograde.starnum == 4)
			{
				m_tfProgressMiddle.gameObject.SetActive(true);
				SetStar(m_tfProgressMiddle, m_uOldStar, protograde.starnum, StarLevel.StarLevel_Middle);
			}
			else if (protograde.starnum == 5)
			{
				m_tfProgressNormal.gameObject.SetActive(true);
				SetStar(m_tfProgressNormal, m_uOldStar, protograde.starnum, StarLevel.StarLevel_Nomal);
			}
			else
			{
				m_tfProgressMax.gameObject.SetActive(true);
				SetStar(m_tfProgressMax, m_uOldStar, protograde.starnum, StarLevel.StarLevel_Max);
			}
			ResLoadMgr.Instance().LoadRes(protograde.icon, BundleResType.BundleResType_Icon, delegate(BundleRes br)
			{
				Texture2D texture2D2 = br.m_resObj as Texture2D;
				if (!texture2D2)
				{
					return;
				}
				m_imgGrade.sprite = Sprite.Create(texture2D2, new Rect(0f, 0f, (float)texture2D2.width, (float)texture2D2.height), new Vector2(0.5f, 0.5f));
			});
		}
		m_tfDown.gameObject.SetActive(false);
		m_tfUP.gameObject.SetActive(false);
		if (m_uCurGrade > m_uOldGrade)
		{
			m_tfUP.gameObject.SetActive(true);
			// Grade-up effect id depends on the old grade's star count: 3007 by default, 3008 for
			// four stars and 3009 for five.
			int nID = 3007;
			if (protograde.starnum == 4)
			{
				nID = 3008;
			}
			else if (protograde.starnum == 5)
			{
				nID = 3009;
			}
			StartCoroutine("StartGradeChangeEffect", nID);
		}
		else if (m_uCurGrade < m_uOldGrade)
		{
			m_tfDown.gameObject.SetActive(true);
			StartCoroutine("StartGradeChangeEffect", 3004);
		}
		else if (m_uCurStar > m_uOldStar)
		{
			m_tfUP.gameObject.SetActive(true);
			Transform starEffectTag = GetStarEffectTag(true);
			if (!(starEffectTag == null))
			{
				UIEffectMgr.Instance().AddEffect(3001, starEffectTag, Vector3.one, Vector3.zero, RefeshEnd);
			}
			else
			{
				Debugger.LogWarning("get up star effect tag is null");
				PlayEffect();
			}
		}
		else if (m_uCurStar < m_uOldStar)
		{
			m_tfDown.gameObject.SetActive(true);
			Transform starEffectTag2 = GetStarEffectTag(false);
			if (!(starEffectTag2 == null))
			{
				UIEffectMgr.Instance().AddEffect(3002, starEffectTag2, Vector3.one, Vector3.zero, RefeshEnd);
			}
			else
			{
				Debugger.LogWarning("get low star effect tag is null");
				PlayEffect();
			}
		}
	}

	/// <summary>
	/// Waits the configured delay, stops if the panel was closed meanwhile, and hides every star
	/// bar before the effect plays on the panel root.
	/// </summary>
	private IEnumerator StartGradeChangeEffect(int nID)
	{
		yield return new WaitForSeconds(GameDefine.DELAYTIME_GRADEEFFECT);
		if (!base.gameObject.activeSelf)
		{
			yield break;
		}
		m_tfProgressLow.gameObject.SetActive(false);
		m_tfProgressMax.gameObject.SetActive(false);
		m_tfProgressMiddle.gameObject.SetActive(false);
		m_tfProgressNormal.gameObject.SetActive(false);
		UIEffectMgr.Instance().AddEffect(nID, base.transform, Vector3.one, Vector3.zero, RefeshEnd);
	}

	private Transform GetStarEffectTag(bool bUp)
	{
		// Going up, the target is the slot the new star fills (3 old stars give Star3). Going
		// down, it is the slot being lost (2 stars left give Star2).
		int num = m_uOldStar;
		if (!bUp)
		{
			num = m_uCurStar;
		}
		Protograde protograde = Singleton<ProtoManager>.instance.ProtoGradeTable.get((short)m_uOldGrade);
		if (protograde.starnum == 3)
		{
			return m_tfProgressLow.Find("Star" + num);
		}
		if (protograde.starnum == 4)
		{
			return m_tfProgressMiddle.Find("Star" + num);
		}
		if (protograde.starnum == 5)
		{
			return m_tfProgressNormal.Find("Star" + num);
		}
		// The Max layout has a single Star object, not numbered slots.
		return m_tfProgressMax.Find("Star");
	}

	private void RefeshEnd()
	{
		Protograde protograde = Singleton<ProtoManager>.instance.ProtoGradeTable.get((short)m_uCurGrade);
		m_tfProgressLow.gameObject.SetActive(false);
		m_tfProgressMax.gameObject.SetActive(false);
		m_tfProgressMiddle.gameObject.SetActive(false);
		m_tfProgressNormal.gameObject.SetActive(false);
		if (protograde != null)
		{
			if (protograde.starnum == 3)
			{
				m_tfProgressLow.gameObject.SetActive(true);
				SetStar(m_tfProgressLow, m_uCurStar, protograde.starnum, StarLevel.StarLevel_Low);
			}
			else if (protograde.starnum == 4)
			{
				m_tfProgressMiddle.gameObject.SetActive(true);
				SetStar(m_tfProgressMiddle, m_uCurStar, protograde.starnum, StarLevel.StarLevel_Middle);
			}
			else if (protograde.starnum == 5)
			{
				m_tfProgressNormal.gameObject.SetActive(true);
				SetStar(m_tfProgressNormal, m_uCurStar, protograde.starnum, StarLevel.StarLevel_Nomal);
			}
			else
			{
				m_tfProgressMax.gameObject.SetActive(true);
				SetStar(m_tfProgressMax, m_uCurStar, protograde.starnum, StarLevel.StarLevel_Max);
			}
			ResLoadMgr.Instance().LoadRes(protograde.icon, BundleResType.BundleResType_Icon, delegate(BundleRes br)
			{
				Texture2D texture2D2 = br.m_resObj as Texture2D;
				if (!texture2D2)
				{
					return;
				}
				m_imgGrade.sprite = Sprite.Create(texture2D2, new Rect(0f, 0f, (float)texture2D2.width, (float)texture2D2.height), new Vector2(0.5f, 0.5f));
			});
		}
	}

	private void SetStar(Transform tfBase, int nStarShow, int nMax, StarLevel eLevel)
	{
		if (eLevel != StarLevel.StarLevel_Max)
		{
			for (int i = 0; i < nMax; i++)
			{
				Transform transform = tfBase.Find("Star" + i);
				Transform transform2 = transform.Find("Flag");
				// Stars below nStarShow get their Flag shown: nMax 5 and nStarShow 3 light Star0
				// to Star2.
				if (i < nStarShow)
				{
					transform2.gameObject.SetActive(true);
				}
				else
				{
					transform2.gameObject.SetActive(false);
				}
			}
			return;
		}
		Text component = tfBase.Find("Text").GetComponent<Text>();
		component.text = nStarShow.ToString();
	}

	private void PlayEffect()
	{
		// Fallback when no star object was found: after 0.5 seconds the panel draws the final
		// state without an effect.
		Timer.Instance().AddTimer(0.5f, false, delegate
		{
			RefeshEnd();
		}, eTimerType.eTimerType_InHall);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		SetEnable(false);
		// Closing the panel is also what moves the settlement sequence to its next step.
		ProceduresSettlementMgr.Instance().GoNext();
	}
}
