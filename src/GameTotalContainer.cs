/*
 * Shows the player's account summary: level with an experience bar, grade as a row of stars or a
 * full-grade star count, and two columns of match statistics for single and team play. Awake
 * caches every label and widget by child path, so the prefab must contain those exact names.
 * Refresh fills the level and grade parts from an ATTR record using the level and grade tables,
 * and loads the grade icon asynchronously. ReceiveData fills the statistics separately from a list
 * of per-mode records.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameTotalContainer : MonoBehaviour
{
    private Text m_textLevel;
    private Text m_textExp;
    private Slider m_sliderExp;

    private Text m_textTimesSingle;
    private Text m_textMvpSingle;
    private Text m_textEatElementSingle;
    private Text m_textEatRoleSingle;
    private Text m_textMaxWeightSingle;

    private Text m_textTimesTeam;
    private Text m_textMvpTeam;
    private Text m_textEatElementTeam;
    private Text m_textEatRoleTeam;
    private Text m_textMaxWeightTeam;

    private Transform m_tfGradeProgress;
    private Transform m_tfFull;
    private Image m_imgGradeIcon;
    private Text m_textFullStarNum;

    private List<Transform> m_listStar = new List<Transform>();
    private List<Transform> m_listFlag = new List<Transform>();

    private const int MaxStar = 5;

    private void Awake()
    {
        m_textLevel = transform.Find("Level").GetComponent<Text>();
        m_sliderExp = transform.Find("ExpSlider").GetComponent<Slider>();
        // The slider only displays experience progress, so player input on it is turned off.
        m_sliderExp.interactable = false;
        m_imgGradeIcon = transform.Find("GradeIcon").GetComponent<Image>();
        // Kept hidden until Refresh finds a grade entry and its icon texture has loaded.
        m_imgGradeIcon.gameObject.SetActive(false);

        m_tfGradeProgress = transform.Find("GradeStar/Progress");
        // Caches slots Star0 to Star4 under the progress node, each with a Flag child, and keeps
        // both lists index-aligned so RefreshGradeInfo can use one index for a star and its flag.
        for (int i = 0; i < MaxStar; i++)
        {
            var star = m_tfGradeProgress.Find("Star" + i);
            var flag = star.Find("Flag");
            m_listStar.Add(star);
            m_listFlag.Add(flag);
        }
        m_tfFull = transform.Find("GradeStar/Full");
        m_textFullStarNum = m_tfFull.Find("Text").GetComponent<Text>();

        m_textTimesSingle = transform.Find("SinglePlayCount").GetComponent<Text>();
        m_textMvpSingle = transform.Find("SingleMVP").GetComponent<Text>();
        m_textEatElementSingle = transform.Find("SingleEatElement").GetComponent<Text>();
        m_textEatRoleSingle = transform.Find("SingleEatPlayer").GetComponent<Text>();
        m_textMaxWeightSingle = transform.Find("SingleMaxWeight").GetComponent<Text>();

        m_textTimesTeam = transform.Find("TeamPlayCount").GetComponent<Text>();
        m_textMvpTeam = transform.Find("TeamMVP").GetComponent<Text>();
        m_textEatElementTeam = transform.Find("TeamEatElement").GetComponent<Text>();
        m_textEatRoleTeam = transform.Find("TeamEatPlayer").GetComponent<Text>();
        m_textMaxWeightTeam = transform.Find("TeamMaxWeight").GetComponent<Text>();
    }

    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
    }

    public void Refresh(ATTR attr)
    {
        int level = attr.sLevel;

        Protorole_level protoLevel = Singleton<ProtoManager>.instance.ProtoRolelevelTable.get(level);

        int exp = attr.nExp;

        m_textLevel.text = level.ToString();
        if (protoLevel != null)
        {
            // Fraction of the current level's experience requirement; for example 150 exp against
            // a requirement of 600 gives 0.25. With no table entry for the level, the slider keeps
            // its previous value.
            m_sliderExp.value = (float)exp / (float)protoLevel.exp;
        }

        short grade = attr.sGrade;
        short star = attr.sStar;
        Protograde protoGrade = Singleton<ProtoManager>.instance.ProtoGradeTable.get(grade);
        short maxGrade = Singleton<ProtoManager>.instance.GetMaxGrade();
        // Without a grade entry nothing below runs, so the icon and stars keep whatever the last
        // successful Refresh set.
        if (protoGrade != null)
        {
            ResLoadMgr.Instance().LoadRes(protoGrade.icon,BundleResType.BundleResType_Icon, br =>
                {
                    Texture2D tex = br.m_resObj as Texture2D;
                    if (tex == null)
                        return;
                    m_imgGradeIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    m_imgGradeIcon.gameObject.SetActive(true);
                });
            RefreshGradeInfo(grade, maxGrade, star, protoGrade.starnum);
        }
    }

    void RefreshGradeInfo(short sCur, short sMax, short sCurStar, int sMaxStar)
    {
        // At or above the table's maximum grade the star row is replaced by the full panel, which
        // shows the current star count as a number.
        if (sCur >= sMax)
        {
            m_tfFull.gameObject.SetActive(true);
            m_tfGradeProgress.gameObject.SetActive(false);
            m_textFullStarNum.text = sCurStar.ToString();
        }
        else
        {
            m_tfFull.gameObject.SetActive(false);
            m_tfGradeProgress.gameObject.SetActive(true);
            // Shows the first sMaxStar slots and flags the first sCurStar of them; with three
            // stars for the grade and two earned, slots 0 to 2 are visible, 0 and 1 are flagged,
            // and 3 and 4 are hidden. Counts above five are capped by the five cached slots.
            for (int i = 0; i < MaxStar; i++)
            {
                m_listStar[i].gameObject.SetActive(i < sMaxStar);
                m_listFlag[i].gameObject.SetActive(i < sCurStar);
            }
        }
    }



    public void ReceiveData(List<GameInfoData> listData)
    {
        // A type of 1 fills the single-play column and any other value fills the team column; if
        // the list holds two records that land in one column, the later one wins, and an empty
        // list leaves every label unchanged.
        for (int i = 0; i < listData.Count; ++i)
        {
            GameInfoData data = listData[i];
            if (data.uType == 1)
                RefreshSingle(data);
            else
                RefreshTeam(data);
        }
    }

    private void RefreshSingle(GameInfoData data)
    {
        m_textTimesSingle.text = data.uTimes.ToString();
        m_textMvpSingle.text = data.uMVP.ToString();
        m_textEatElementSingle.text = data.uEatNum.ToString();
        m_textEatRoleSingle.text = data.uEatRole.ToString();
        m_textMaxWeightSingle.text = data.uMaxWeight.ToString();
    }

    private  void RefreshTeam(GameInfoData data)
    {
        m_textTimesTeam.text = data.uTimes.ToString();
        m_textMvpTeam.text = data.uMVP.ToString();
        m_textEatElementTeam.text = data.uEatNum.ToString();
        m_textEatRoleTeam.text = data.uEatRole.ToString();
        m_textMaxWeightTeam.text = data.uMaxWeight.ToString();
    }
}
