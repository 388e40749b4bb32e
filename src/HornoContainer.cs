/*
 * Fills one season record card with a season label, a grade name and icon from the grade table,
 * and either a row of stars or a star count, laid out in a three-column grid. Awake resolves the
 * child objects once, including five star slots whose Flag children mark earned stars. SetData,
 * called after Awake, fills the card and positions it by index.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HornoContainer :MonoBehaviour {

	private Text m_textName;
	
	private Image m_imgIcon;
	private Text m_textGradeName;

	private Transform m_tfGradeProgress;
	private Transform m_tfFull;
	private Text m_textFullStarNum;
	
	private List<Transform> m_listStar = new List<Transform>();
	private List<Transform> m_listFlag = new List<Transform>();

	private const float m_fWidth = 400f;
	private const float m_fHeight = 600f;

	private const int MaxStar = 5;
	
	private void Awake()
	{
		m_textName = transform.Find("Text").GetComponent<Text>();
		
		
		m_imgIcon = transform.Find("IconRange/Icon").GetComponent<Image>();
		m_textGradeName = transform.Find("GradeName").GetComponent<Text>();
		
		
		
		m_tfGradeProgress = transform.Find("GradeStar/Progress");
		m_tfFull = transform.Find("GradeStar/Full");
		m_textFullStarNum = m_tfFull.Find("Text").GetComponent<Text>();
		// m_listStar and m_listFlag stay index-aligned: entry i holds child Star{i} and its Flag,
		// which SetGradeInfo toggles together.
		for(int i = 0;i < MaxStar; i++)
		{
			Transform tfMiddle = m_tfGradeProgress.Find("Star" + i);
			Transform tfFlag = tfMiddle.Find("Flag");
			
			m_listStar.Add(tfMiddle);
			m_listFlag.Add(tfFlag);
		}
	}

	public void SetData(UInt16 uMID,UInt16 uGID,UInt16 uStar,int nIndex)
	{
		m_textName.text = string.Format("第{0}赛季", uMID);


		Protograde pog = Singleton<ProtoManager>.instance.ProtoGradeTable.get((Int16)uGID);
		SetGradeInfo((Int16)uGID, uStar);
		// When the grade has no table entry, the grade name and icon are left as they were.
		if(pog != null)
		{
			m_textGradeName.text = pog.name;
			
			ResLoadMgr.Instance().LoadRes(pog.icon, BundleResType.BundleResType_Icon, delegate(BundleRes br)
			                              {
				Texture2D tex = br.m_resObj as Texture2D;
				if(tex == null)
					return;
				
				m_imgIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));});

		}
		
		// Cells are a fixed 400 x 600 with 50 spacing, so index 4 lands at x = 450, y = -650.
		transform.localPosition = new Vector3((m_fWidth + 50) * (nIndex % 3), -(m_fHeight + 50) * (nIndex / 3), 0);
	}

	private void SetGradeInfo(Int16 sGrade,int nStar)
	{
		// Grade 0 leaves both star displays unchanged.
		if(sGrade == 0)
			return;
		Protograde pg = Singleton<ProtoManager>.instance.ProtoGradeTable.get(sGrade);
		Int16 MaxGrade = Singleton<ProtoManager>.instance.GetMaxGrade();
		if(sGrade >= MaxGrade)
		{
			m_tfFull.gameObject.SetActive(true);
			m_tfGradeProgress.gameObject.SetActive(false);
			m_textFullStarNum.text = nStar.ToString();
		}else if(pg != null){
			m_tfFull.gameObject.SetActive(false);
			m_tfGradeProgress.gameObject.SetActive(true);
			
			for(int i = 0;i < MaxStar;i++)
			{
				// With nStar 2 and a grade of 4 stars, slots 0 to 3 show and flags 0 and 1 are
				// lit.
				m_listFlag[i].gameObject.SetActive(i < nStar);
				m_listStar[i].gameObject.SetActive(i < pg.starnum);
			}
		}
	}
}
