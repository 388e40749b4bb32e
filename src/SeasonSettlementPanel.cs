/*
 * Shows the ranked season settlement in two views. The last-season view opens first and has an
 * in-rank or not-in-rank layout. A click on it closes it and opens the current-season view, after
 * the reward panel when there are rewards. A click on the current-season view hides the panel,
 * advances the settlement procedure and resets the views. Refresh supplies the data: it stores the
 * rewards, enables the panel and fills both views. RefreshStart draws a grade as an icon plus one
 * of four star layouts, chosen by the grade row's star count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SeasonSettlementPanel : UIPanel
{
	/// <summary>
	/// Picks how SetStar draws stars. Only Max differs: it shows the star count as a number instead
	/// of separate star flags.
	/// </summary>
	private enum StarLevel
	{
		StarLevel_Low = 0,
		StarLevel_Middle = 1,
		StarLevel_Nomal = 2,
		StarLevel_Max =3,
	}

	/// <summary>
	/// Set in Awake, so Instance returns null until this panel has woken.
	/// </summary>
	private static SeasonSettlementPanel m_instance;
	public static SeasonSettlementPanel Instance()
	{
		return m_instance;
	}

	private Transform m_tfLastSeason;
	private Transform m_tfCurrentSeason;

	private Transform m_tfInRank;
	private Transform m_tfNotInRank;

	private Image m_imgLastGrade;
	private Image m_imgCurGrade;

	private Text m_textRank;

	private Image m_imgGrade_1;
	private Transform m_tfProgressLow_1;
	private Transform m_tfProgressMiddle_1;
	private Transform m_tfProgressNormal_1;
	private Transform m_tfProgressMax_1;
	private Text m_textProgressNo_1;

	private Image m_imgGrade_2;
	private Transform m_tfProgressLow_2;
	private Transform m_tfProgressMiddle_2;
	private Transform m_tfProgressNormal_2;
	private Transform m_tfProgressMax_2;
	private Text m_textProgressNo_2;

	private Image m_imgGrade_3;
	private Transform m_tfProgressLow_3;
	private Transform m_tfProgressMiddle_3;
	private Transform m_tfProgressNormal_3;
	private Transform m_tfProgressMax_3;
	private Text m_textProgressNo_3;


	private Animator m_animInRank;
	private Animator m_animNotInRank ;
	private Animator m_animCurSeason;
	private Transform m_tfInRankGrade;
	private List<ShowItem> m_siList = new List<ShowItem>();
	/// <summary>
	/// Every child is found by its hierarchy path, so renaming a node in the prefab makes
	/// GetComponent throw on a null Transform here. Group 1 is last season in rank, group 2 is last
	/// season not in rank, and group 3 is the current season.
	/// </summary>
	private  void Awake()
	{
		m_instance = this;

		// 第一段数据
		m_tfProgressLow_1 = transform.Find("LastSeason/InRank/Grade/ProgressLow");
		m_tfProgressMiddle_1 = transform.Find("LastSeason/InRank/Grade/ProgressMiddle");
		m_tfProgressNormal_1 = transform.Find("LastSeason/InRank/Grade/ProgressNormal");
		m_tfProgressMax_1 = transform.Find("LastSeason/InRank/Grade/ProgressMax");
		m_textProgressNo_1 = transform.Find("LastSeason/InRank/Grade/ProgressMax/Text").GetComponent<Text>();
		m_imgGrade_1 = transform.Find("LastSeason/InRank/Grade/Icon").GetComponent<Image>();

		// 第二段数据
		m_tfProgressLow_2 = transform.Find("LastSeason/NotInRank/ProgressLow");
		m_tfProgressMiddle_2 = transform.Find("LastSeason/NotInRank/ProgressMiddle");
		m_tfProgressNormal_2 = transform.Find("LastSeason/NotInRank/ProgressNormal");
		m_tfProgressMax_2 = transform.Find("LastSeason/NotInRank/ProgressMax");
		m_textProgressNo_2 = transform.Find("LastSeason/NotInRank/ProgressMax/Text").GetComponent<Text>();
		m_imgGrade_2 = transform.Find("LastSeason/NotInRank/Icon").GetComponent<Image>();

		// 第三段数据
		m_tfProgressLow_3 = transform.Find("CurrentSeason/Text/Grade/ProgressLow");
		m_tfProgressMiddle_3 = transform.Find("CurrentSeason/Text/Grade/ProgressMiddle");
		m_tfProgressNormal_3 = transform.Find("CurrentSeason/Text/Grade/ProgressNormal");
		m_tfProgressMax_3 = transform.Find("CurrentSeason/Text/Grade/ProgressMax");
		m_textProgressNo_3 = transform.Find("CurrentSeason/Text/Grade/ProgressMax/Text").GetComponent<Text>();
		m_imgGrade_3 = transform.Find("CurrentSeason/Text/Grade/Icon").GetComponent<Image>();

		m_tfLastSeason = transform.Find("LastSeason");

		m_tfInRank = transform.Find("LastSeason/InRank");
		m_animInRank = transform.Find("LastSeason/InRank").GetComponent<Animator>();
		m_tfInRankGrade = transform.Find("LastSeason/InRank/Grade");

		m_tfNotInRank = transform.Find("LastSeason/NotInRank");
		m_animNotInRank = transform.Find("LastSeason/NotInRank").GetComponent<Animator>();


		// The LastSeason root is itself the button, so a click anywhere on it closes that view.
		Button btnClose = m_tfLastSeason.GetComponent<Button>();
		btnClose.onClick.AddListener (CloseLastSeason);
		m_tfLastSeason.gameObject.SetActive(true);


		m_tfCurrentSeason = transform.Find("CurrentSeason");
		Button btn = m_tfCurrentSeason.GetComponent<Button>();
		btn.onClick.AddListener (CloseCurrentSeason);
		m_tfCurrentSeason.gameObject.SetActive(false);


		m_textRank = transform.Find("LastSeason/InRank/Text/Rank").GetComponent<Text>();

		m_animCurSeason = transform.Find("CurrentSeason/Text/Grade").GetComponent<Animator>();

	}

	private void Start () {
		GameDefine.UIScreenReset (transform);
	}
	/// <summary>
	/// Every enabling sends ReceiveViewGradeMatch, including the enabling done from Refresh.
	/// </summary>
	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		if (bEnable) {
			ServerMsgMgr.Instance().ReceiveViewGradeMatch();
		}
	}

	/// <summary>
	/// Restores the opening state, so the next showing starts with the last-season view.
	/// </summary>
	private void Init()
	{

		m_tfLastSeason.gameObject.SetActive(true);
		m_tfCurrentSeason.gameObject.SetActive(false);
	}

	private void CloseLastSeason()
	{
		m_tfLastSeason.gameObject.SetActive(false);
		// If there are no rewards, the current-season panel opens straight away.
		if (m_siList.Count > 0) {
			// The reward panel gets a callback that opens the current-season view with its
			// animation and effect.
			ShowGetitemPanel.Instance().SetReward(m_siList, delegate { 
				m_tfCurrentSeason.gameObject.SetActive(true);
				m_animCurSeason.Play ("CurrentSeasonopen");
				UIEffectMgr.Instance ().AddEffect (3021, m_animCurSeason.transform, Vector3.one, Vector3.zero, null);
			});
		} else {
			m_tfCurrentSeason.gameObject.SetActive(true);
			m_animCurSeason.Play ("CurrentSeasonopen");
			UIEffectMgr.Instance ().AddEffect (3021, m_animCurSeason.transform, Vector3.one, Vector3.zero, null);
		}
	}
	/// <summary>
	/// Hides the panel first, then advances the settlement procedure, then resets the views for the
	/// next showing.
	/// </summary>
	private void CloseCurrentSeason()
	{
		SetEnable (false);
		ProceduresSettlementMgr.Instance ().GoNext ();
		Init ();
	}

	/// <summary>
	/// The reward list stored here is what CloseLastSeason later checks and passes to the reward
	/// panel.
	/// </summary>
	public void Refresh(SeasonMatchData smd)
	{
		m_siList = smd.list;
		SetEnable (true);
		RefreshLastSeason (smd);
		RefreshCurrentSeason (smd);

	}

	private void RefreshLastSeason(SeasonMatchData smd)
	{
		// A history rank of 0 selects the not-in-rank layout and hides the rank number. Any other
		// value is written into the rank text.
		if (smd.hisrankno == 0) {
			m_textRank.gameObject.SetActive(false);
			m_tfInRank.gameObject.SetActive(false);
			m_tfNotInRank.gameObject.SetActive(true);

			// The Max transform is passed before Normal, which matches the parameter order of
			// RefreshStart.
			RefreshStart (m_imgGrade_2, m_tfProgressLow_2, m_tfProgressMiddle_2, m_tfProgressMax_2, m_tfProgressNormal_2, smd.hisgrade, smd.hisstar);

			m_animNotInRank.Play ("NotInRankopen");
			UIEffectMgr.Instance ().AddEffect (3020, m_tfNotInRank.transform, Vector3.one, Vector3.zero, null);
		} else {
			m_textRank.gameObject.SetActive(true);
			m_tfInRank.gameObject.SetActive(true);
			m_tfNotInRank.gameObject.SetActive(false);
			m_textRank.text = smd.hisrankno.ToString();
			RefreshStart (m_imgGrade_1, m_tfProgressLow_1, m_tfProgressMiddle_1, m_tfProgressMax_1, m_tfProgressNormal_1, smd.hisgrade, smd.hisstar);


			m_animInRank.Play ("InRankopen");
			UIEffectMgr.Instance ().AddEffect (3021, m_tfInRankGrade.transform, Vector3.one, Vector3.zero, null);
		}
	}
	private void RefreshCurrentSeason(SeasonMatchData smd)
	{
		RefreshStart (m_imgGrade_3, m_tfProgressLow_3, m_tfProgressMiddle_3, m_tfProgressMax_3, m_tfProgressNormal_3, smd.nowgrade, smd.nowstar);
	}

	/// <summary>
	/// Hides all four layouts first, so at most one stays visible. If the grade has no table row,
	/// all stay hidden and the icon is unchanged. A star count of 3 picks Low, 4 picks Middle and 5
	/// picks Normal. Any other count, such as 6, picks Max. The grade is cast to short for the
	/// lookup.
	/// </summary>
	private void RefreshStart(Image m_imgGrade, Transform m_tfProgressLow, Transform m_tfProgressMiddle,
		Transform m_tfProgressMax, Transform m_tfProgressNormal, ushort grade, ushort star)
	{
		Protograde g = Singleton<ProtoManager>.instance.ProtoGradeTable.get((short)grade);
		m_tfProgressLow.gameObject.SetActive(false);
		m_tfProgressMiddle.gameObject.SetActive(false);
		m_tfProgressMax.gameObject.SetActive(false);
		m_tfProgressNormal.gameObject.SetActive(false);
		if (g != null)
		{
			if (g.starnum == 3) {
				m_tfProgressLow.gameObject.SetActive(true);
				SetStar (m_tfProgressLow, star, g.starnum, StarLevel.StarLevel_Low);
			} else if (g.starnum == 4) {
				m_tfProgressMiddle.gameObject.SetActive(true);
				SetStar (m_tfProgressMiddle, star, g.starnum, StarLevel.StarLevel_Middle);
			} else if (g.starnum == 5) {
				m_tfProgressNormal.gameObject.SetActive (true);
				SetStar (m_tfProgressNormal, star, g.starnum, StarLevel.StarLevel_Nomal);
			} else {
				m_tfProgressMax.gameObject.SetActive(true);
				SetStar(m_tfProgressMax, star, g.starnum, StarLevel.StarLevel_Max);
			}

			// The icon loads asynchronously. If the result isn't a Texture2D, the old sprite
			// stays. Otherwise a sprite is built from the whole texture with a centred pivot.
			ResLoadMgr.Instance().LoadRes(g.icon, BundleResType.BundleResType_Icon, delegate(BundleRes br)
				{
					Texture2D tex2d = br.m_resObj as Texture2D;
					if (tex2d == null)
					{
						return;
					}
					m_imgGrade.sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));
				});
		}
	}

	/// <summary>
	/// Non-Max layouts need children named Star0 to Star(nMax-1), each holding a Flag. The first
	/// nStarShow flags are turned on. For example, nMax 4 and 2 stars turn on Star0 and Star1 and
	/// turn off Star2 and Star3. A count above nMax turns all of them on.
	/// </summary>
	private void SetStar(Transform tfBase, int nStarShow, int nMax, StarLevel eLevel)
	{
		if (eLevel != StarLevel.StarLevel_Max) {
			for (int i = 0; i < nMax; ++i) {
				Transform tfStar = tfBase.Find ("Star" + i);
				Transform tfShow = tfStar.Find ("Flag");
				if (i < nStarShow) {
					tfShow.gameObject.SetActive (true);
				} else {
					tfShow.gameObject.SetActive (false);
				}
			}
		} else {
			Text text = tfBase.Find ("Text").GetComponent<Text> ();
			text.text = nStarShow.ToString ();
		}
	}
}
