/*
 * A closeable panel that shows a list of vestment ids as a horizontal carousel of 3D models, with
 * page dots and a name label. SetVestmentShow rebuilds everything: it lays out one dot and one
 * item container per id, starts loading each model asynchronously, then resets the scroll to the
 * first page. The UIHorScroll events hide the name while scrolling. When the scroll settles on a
 * page, the id is looked up in the clothes table to show its name and mark its dot. Instance
 * returns the last panel that ran Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VestmentShowPanel : MonoBehaviour 
{
    private static VestmentShowPanel m_instance;
    UIHorScroll m_horScroll;
    RectTransform m_tfContent;
    Text m_textName;

    Object m_objVestmentItem;

    public float m_fVestmentItemSize = 3000f;

    List<int> m_listAllInfos = new List<int>();

    float m_fPagNumInterval = 30f;
    List<RectTransform> m_listTfPagNums = new List<RectTransform>();
    List<Transform> m_listTfPagNumChecks = new List<Transform>();

    private static float m_fModelScale = 20f;

    public static VestmentShowPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;

        // Without this child the scroll fields stay null, and SetVestmentShow relies on them.
        Transform tfScroll = transform.Find("ScrollCamera/Scroll");
        if (tfScroll != null)
        {
            m_horScroll = tfScroll.GetComponent<UIHorScroll>();

            m_tfContent = m_horScroll.m_rtfContent;

            m_horScroll.m_eventMoveBegin += ScrollMoveBegin;
            m_horScroll.m_eventResetEnd += ScrollMoveEnd;
        }

        m_objVestmentItem = Resources.Load("UI/VestmentItemContainer");

        Transform tfName = transform.Find("Name");
        m_textName = tfName.GetComponent<Text>();

        Transform tfButtonClose = transform.Find("ButtonClose");
        Button btnClose = tfButtonClose.GetComponent<Button>();
        btnClose.onClick.AddListener(() => {
            SetEnable(false);
        });

        Transform tfPagNum = transform.Find("PagNum");
        // Each child of PagNum is one page dot, and its first child is the check mark shown for
        // the current page.
        for (int i = 0; i < tfPagNum.childCount; ++i)
        {
            m_listTfPagNums.Add(tfPagNum.GetChild(i).GetComponent<RectTransform>());
            m_listTfPagNumChecks.Add(m_listTfPagNums[i].GetChild(0));
        }
    }

    void ScrollMoveBegin()
    {
        m_textName.gameObject.SetActive(false);
    }

    void ScrollMoveEnd(int nCurrent)
    {
        // Pages without an id are ignored.
        if (nCurrent >= m_listAllInfos.Count)
        {
            return;
        }

        // The label is shown before the lookup, so an id missing from the table leaves the old
        // text and dot marks in place.
        m_textName.gameObject.SetActive(true);

        Protoclothes vestment = Singleton<ProtoManager>.instance.ProtoClothesMrgTable.get((short)(m_listAllInfos[nCurrent]));
        if (vestment == null)
        {
            return;
        }

        m_textName.text = vestment.name;

        for (int i = 0; i < m_listTfPagNumChecks.Count; ++i)
        {
            m_listTfPagNumChecks[i].gameObject.SetActive(i == nCurrent);
        }
    }

    void Start()
    {
        
    }
	
	void Update()
    {
    }

    public void SetVestmentShow(List<int> vestments)
    {
        ClearItmes();

        for (int i = 0; i < vestments.Count; ++i)
        {
            m_listAllInfos.Add(vestments[i]);
        }

        // Extra ids are still shown as items but get no dot.
        if (m_listAllInfos.Count > m_listTfPagNums.Count)
        {
            Debug.LogError("ShowNum Out Of PagNums Range");
        }

        // Dots are centered on zero, 30 units apart: for three ids fStartX is -45, which puts the
        // dots at -30, 0 and 30.
        float fStartX = m_listAllInfos.Count * m_fPagNumInterval * -0.5f;
        for (int i = 0; i < m_listAllInfos.Count && i < m_listTfPagNums.Count; ++i)
        {
            m_listTfPagNums[i].anchoredPosition = new Vector2(fStartX + m_fPagNumInterval * i + m_fPagNumInterval * 0.5f, 0);
            m_listTfPagNums[i].gameObject.SetActive(true);
            m_listTfPagNumChecks[i].gameObject.SetActive(false);
        }

        for (int i = m_listAllInfos.Count; i < m_listTfPagNums.Count; ++i)
        {
            m_listTfPagNums[i].gameObject.SetActive(false);
        }

        m_horScroll.ContentChildSizeX = vestments.Count;
        // The content holds one 3000-unit slot per id, and each item sits at its slot's center:
        // for three ids the width is 9000 and the items land at -3000, 0 and 3000.
        m_tfContent.sizeDelta = new Vector2(vestments.Count * m_fVestmentItemSize, m_tfContent.sizeDelta.y);
        for (int i = 0; i < vestments.Count; ++i)
        {
            GameObject objVestmentItem = Instantiate(m_objVestmentItem) as GameObject;
            objVestmentItem.transform.SetParent(m_tfContent);
            objVestmentItem.transform.localScale = Vector3.one;
            RectTransform itemRtf = objVestmentItem.GetComponent<RectTransform>();
            itemRtf.anchoredPosition = new Vector2(m_fVestmentItemSize * i - m_tfContent.sizeDelta.x * 0.5f + m_fVestmentItemSize * 0.5f, 0f);
            Protoclothes vestment = Singleton<ProtoManager>.instance.ProtoClothesMrgTable.get((short)(vestments[i]));
            // An unknown id still keeps its empty container, so page positions stay matched to
            // ids.
            if (vestment == null)
                continue;

            ResLoadMgr.Instance().LoadRes(vestment.prefab, BundleResType.BundleResType_Prefab, (br) => 
            {
                // The item may have been destroyed by a later rebuild before the model finishes
                // loading; Unity's null check then skips it.
                if (itemRtf == null)
                    return;
                GameObject vestmentObj = Instantiate(br.m_resObj) as GameObject;
                vestmentObj.transform.SetParent(itemRtf);
                GameDefine.SetObjsLayer(vestmentObj, "VestmentShow");
                // Models are scaled up 20 times, turned 180 degrees about Y, and lifted 100 units
                // inside their item.
                vestmentObj.transform.localScale = Vector3.one * m_fModelScale;
                vestmentObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
                //Change LocalPosition
                vestmentObj.transform.localPosition = new Vector3(0, 100, 0);
            });
        }

        m_horScroll.ResetStep(0);
        // Marks the first dot and shows the first name right away for page 0.
        m_listTfPagNumChecks[0].gameObject.SetActive(true);
        ScrollMoveEnd(0);
    }

    public void SetEnable(bool bEnable)
    {
        this.gameObject.SetActive(bEnable);
    }

    public bool IsEnable()
    {
        return this.gameObject.activeSelf;
    }

    void ClearItmes()
    {
        for (int i = 0; i < m_tfContent.childCount; ++i)
        {
            // Removes every item container together with its model. The page dots sit outside the
            // content and are handled by SetVestmentShow.
            Destroy(m_tfContent.GetChild(i).gameObject);
        }

        m_listAllInfos.Clear();
    }
}
