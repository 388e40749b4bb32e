/*
 * Shows the gold shop. Opening it builds one card per charge-table row inside the scroll content,
 * and closing it destroys them, so each opening shows the current table. It also posts an order
 * string to a URL from default-data row 0 and passes the JSON reply to the native pay call. A
 * 15-second timer then shows a failure notice if no response code has been stored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BuyGoldPanel : UIPanel
{
    private static BuyGoldPanel m_instance;

    private Transform m_tfParent;
    /// <summary>
    /// Card prefab loaded from Resources in Awake; if it is null, NewContainer returns null and no
    /// cards are built.
    /// </summary>
    private Object m_objCon;//卡片容器

    private ScrollRect m_scrollView;
    /// <summary>
    /// respCode of the last post that returned without error; the timer in PostData reads it.
    /// </summary>
    private string m_msg;

    public static BuyGoldPanel Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;

        Button buttonClose = transform.Find("ButtonReturn").GetComponent<Button>();
        buttonClose.onClick.AddListener(
               () =>
               {
                   SetEnable(false);
               });
        m_scrollView = transform.Find("Scroll View").GetComponent<ScrollRect>();
        m_scrollView.vertical = false;
        m_tfParent = transform.Find("Scroll View/Viewport/Content");
        m_objCon = Resources.Load("UI/BuyGoldContainer");
    }

    //创建一个卡片容器
    private BuyGoldContainer NewContainer()
    {
        if (m_objCon == null) return null;
        GameObject obj = Instantiate(m_objCon) as GameObject;
        // The card script is added at runtime, so its Awake finds its child labels before SetData
        // is called.
        BuyGoldContainer con = obj.AddComponent<BuyGoldContainer>();
        con.transform.SetParent(m_tfParent);
        con.transform.localScale = Vector3.one;
        return con;
    }

    //从数据中生成商店中的物品列表
    private void RefreshData()
    {
        Dictionary<int, Protocharge> dicData = Singleton<ProtoManager>.instance.ProtoChargeTable.get();

        int index = 0;
        // The index advances only for cards that were created, so the grid has no gaps; dictionary
        // order decides placement.
        foreach (KeyValuePair<int, Protocharge> data in dicData)
        {
            BuyGoldContainer bf = NewContainer();
            if (bf != null)
            {
                bf.SetData(data.Value, index);
                index++;
            }
        }

        RectTransform trans = m_tfParent.GetComponent<RectTransform>();
        Vector2 size = trans.sizeDelta;
        // Rows are count divided by 3, rounded up, at 450 each; 7 entries give 2 + 1 = 3 rows and
        // a height of 1350.
        size.y = (dicData.Count / 3 + (dicData.Count % 3 == 0 ? 0 : 1)) * 450;
        trans.sizeDelta = size;
        m_tfParent.localPosition = Vector3.zero;
    }

    //设置开启关闭
    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);
        if (bEnable)
        {
            //生成商品
            RefreshData();
            // Each opening raises the UIDepth order by one and moves the panel to the last
            // sibling, so it draws above the other panels.
            gameObject.GetComponent<UIDepth>().order += 1;
            transform.SetAsLastSibling();
        }
        else
        {
            //销毁容器
            for (int i = m_tfParent.childCount; i > 0; i--)
            {
                // Children are destroyed from the last index down.
                Destroy(m_tfParent.GetChild(i - 1).gameObject);
            }
        }
    }

    //发送参数到指定的服务器
    public void StartDownDataToWeb(string str)
    {
        string url = string.Empty;
        int ID = 0;
        // The URL is the first string value of default-data row 0; with no such row nothing is
        // posted.
        Protodefaultdata purl = Singleton<ProtoManager>.instance.ProtoDefaultTable.get(ID);
        if (purl != null)
        {
            url = purl.valueString[0].ToString();
            Debug.Log(url);
        }
        else
        {
            return;
        }
        StartCoroutine(PostData(str, url));
    }
    private IEnumerator PostData(string str, string url)
    {
        //创建一个表单
        WWWForm form = new WWWForm();
        //往表单中添加数据
        form.AddField("myform_action", str);
        //通过表单创建一个WWW类，将具体要传输的数据丢进去

        WWW www = new WWW(url, form);
        yield return www;
        if (www.isDone && www.error == null)
        {
            // The reply must decode to a JSON object with a respCode key, or the cast or lookup
            // throws.
            object objValue = BestHTTP.JSON.Json.Decode(www.text);
            Dictionary<string, object> dicTmp = (Dictionary<string, object>)objValue;
            m_msg = dicTmp["respCode"].ToString();

            // Any respCode other than "1" passes the full reply text to callJavaPay.
            if (m_msg == "1")
            {
                //超过充值上限
                NoticeMgr.Instance().Notice(5201);

            }
            else
            {
                SelfCommonUser.Instance().callJavaPay(www.text);
            }

        }
        www.Dispose();
        // The timer starts whether or not the request succeeded. It shows the notice only while
        // m_msg is empty, meaning no respCode has been stored by this panel.
        Timer.Instance().AddTimer(15, false, () =>
                                    {
                                        if (string.IsNullOrEmpty(m_msg))
                                        {
                                            //15秒后弹出充值失败的页面
                                            NoticeMgr.Instance().Notice(5202);
                                        }
                                    }, eTimerType.eTimerType_Normal);
    }
}
