/*
 * Draws the loading screen from ResDownMgr events. Stage and progress events only set a dirty
 * flag, and Update then redraws the stage text and the progress bar from the manager's state at
 * most once per frame. A file-check result chooses between three outcomes: asking to download
 * resources, asking to update the install package, or starting the downloads directly. Download
 * errors reuse the same dialog. The dialog has a single-button mode and a yes/no mode, and what
 * the single button does depends on m_bUpdateVersion and m_bError, which the preceding event set.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoadingPanel : MonoBehaviour
{
    //路径滑动条
    private Image m_imgFill;

    /// <summary>
    /// Timed-fill state that is started by SetLoadTime and advanced in Update, independently of
    /// real download progress.
    /// </summary>
    private bool m_bRun;
    private float m_fLoadTime;

    private float m_fRunTime;

    //进度条父节点
    private Transform m_tfProgress;
    //文件下载进度控制
    private Text m_textProgress;
    //下载文件名称
    private Text m_textFile;
    //当前版本号
    private Text m_textVersion;

    /// <summary>
    /// Set by the event handlers and cleared in Update, so a burst of events causes only one redraw
    /// per frame.
    /// </summary>
    private bool m_bInfoDirty;

    //询问下载
    private Transform m_tfDownBegin;
    private Text m_textDownResInfo;

    //加载类型显示
    private Text m_textLoadingState;

    /// <summary>
    /// Single-button dialog mode, used for confirmations, forced updates and errors.
    /// </summary>
    private Transform m_tfModelSure;
    /// <summary>
    /// Yes/no dialog mode, offered only for an optional version update.
    /// </summary>
    private Transform m_tfModelYN;

    private static LoadingPanel m_instance;

    public static LoadingPanel Instance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        //UI 根据宽度缩放
        GameDefine.UIScreenReset(transform);
        m_imgFill = transform.FindChild("Progress/Filled").GetComponent<Image>();
        m_imgFill.fillAmount = 0.0f;
        m_tfProgress = transform.Find("Progress");

        //文件下载进度
        m_textProgress = transform.FindChild("Progress/Text").GetComponent<Text>();
        m_textProgress.text = string.Empty;

        //当前下载文件名称
        m_textFile = transform.FindChild("Text").GetComponent<Text>();
        m_textFile.text = string.Empty;

        //当前版本号
        m_textVersion = transform.FindChild("CurVersion").GetComponent<Text>();
        m_textVersion.text = string.Empty;

        m_textLoadingState = transform.Find("LoadingStateText").GetComponent<Text>();

        m_tfDownBegin = transform.Find("DownBegin");
        m_textDownResInfo = transform.Find("DownBegin/Text").GetComponent<Text>();
        m_tfDownBegin.gameObject.SetActive(false);

        m_tfModelSure = m_tfDownBegin.Find("ModelSure");
        Button btnSure = m_tfModelSure.Find("ButtonSure").GetComponent<Button>();
        btnSure.onClick.AddListener(OnSure);

        m_tfModelYN = m_tfDownBegin.Find("ModelYN");
        Button btnYes = m_tfModelYN.Find("ButtonYes").GetComponent<Button>();
        btnYes.onClick.AddListener(OnYes);
        Button btnNo = m_tfModelYN.Find("ButtonNo").GetComponent<Button>();
        btnNo.onClick.AddListener(OnNo);

        m_tfModelSure.gameObject.SetActive(false);
        m_tfModelYN.gameObject.SetActive(false);
    }

    void Start()
    {
        GameDefine.UIScreenReset(transform);
        ResDownMgr.Instance().m_eventResDownOperate += ResDownOperate;
        ResDownMgr.Instance().m_eventResProgressOpeate += ResDownProgressOperate;
        ResDownMgr.Instance().m_eventResCheckOK += ResCheckOk;
        ResDownMgr.Instance().m_eventError += ErrorInfo;
    }

    void OnDestroy()
    {
        ResDownMgr.Instance().m_eventResDownOperate -= ResDownOperate;
        ResDownMgr.Instance().m_eventResProgressOpeate -= ResDownProgressOperate;
        ResDownMgr.Instance().m_eventResCheckOK -= ResCheckOk;
        ResDownMgr.Instance().m_eventError -= ErrorInfo;
    }

    void ResDownOperate(eResDownType type)
    {
        m_bInfoDirty = true;
    }

    void ResDownProgressOperate()
    {
        m_bInfoDirty = true;
    }

    /// <summary>
    /// A positive length is the byte count of resources to download. The sizes use integer
    /// division: 3,500,000 shows as 3M, 2048 as 2K and 500 as 500b.
    /// </summary>
    void ResCheckOk(int length)
    {
        if (length > 0)
        {
            m_bUpdateVersion = false;
            m_tfDownBegin.gameObject.SetActive(true);
            m_tfModelSure.gameObject.SetActive(true);
            m_tfModelYN.gameObject.SetActive(false);
            string strInfo = string.Empty;
            if(length >= (1024 * 1024))
            {
                strInfo = "需要更新下载" + (length / 1024 / 1024) + "M的资源，是否继续？\n（建议在WIFI环境下进行更新）";
            }
            else if(length >= 1024)
            {
                strInfo = "需要更新下载" + (length / 1024) + "K的资源，是否继续？\n（建议在WIFI环境下进行更新）";
            }
            else
            {
                strInfo = "需要更新下载" + length + "b的资源，是否继续？\n（建议在WIFI环境下进行更新）";
            }

            m_textDownResInfo.text = strInfo;
        }
        else if(length < 0)
        {
            m_tfDownBegin.gameObject.SetActive(true);
            if(ResDownMgr.Instance().VersionData["forceupdate"] == "true" || ResDownMgr.Instance().VersionData["forceupdate"] == "True" || ResDownMgr.Instance().VersionData["forceupdate"] == "TRUE")
            {
                m_tfModelSure.gameObject.SetActive(true);
                m_tfModelYN.gameObject.SetActive(false);
            }
            else
            {
                m_tfModelSure.gameObject.SetActive(false);
                m_tfModelYN.gameObject.SetActive(true);
            }

            string strText = "检测到版本更新,是否立即更新?";
            if (ThirdInterFace.Instance().SelfPackage)
            {
                strText += GetNewPackgeSize();
            }
            m_textDownResInfo.text = strText;
            m_bUpdateVersion = true;
        }
        else
        {
            // A length of zero leaves nothing to ask about, so the downloads start immediately.
            m_bUpdateVersion = false;
            ResDownMgr.Instance().DownLoadAllNeedRes();
        }
    }

    void ErrorInfo(string file, string error)
    {
        // The shown text is the file name followed by the error. It is replaced by fixed messages
        // when there is no network, or when the combined text contains that specific file name.
        string strshow = file + error;
        //wifi连接失败
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            strshow = "连接服务器失败(#5010)";
        }
        else if(strshow.Contains("qqkp.txt"))
        {
            strshow = "连接服务器失败(#5009)";
        }
        m_tfDownBegin.gameObject.SetActive(true);
        m_tfModelSure.gameObject.SetActive(true);
        m_tfModelYN.gameObject.SetActive(false);
        m_textDownResInfo.text = strshow;
        // Makes the next single-button press retry the download, unless m_bUpdateVersion takes
        // precedence.
        m_bError = true;
    }

    public void SetCurVersion(string strVersion)
    {
        m_textVersion.text = "Version:" + strVersion;
    }

    /// <summary>
    /// Set to true only by the version-update branch of ResCheckOk. It makes OnSure handle the
    /// package update before any error retry.
    /// </summary>
    bool m_bUpdateVersion;


    /// <summary>
    /// The channel-specific key "apkurl_&lt;channel&gt;" overrides the default "apkurl". The size
    /// is shown in whole megabytes, so 52,428,800 bytes gives "(50M)".
    /// </summary>
    string GetNewPackgeSize()
    {
        string strUrlDefault = ResDownMgr.Instance().VersionData["apkurl"];
        string strUrl = "apkurl_" + ThirdInterFace.Instance().GetChannelID();
        if (ResDownMgr.Instance().VersionData.ContainsKey(strUrl))
        {
            strUrlDefault = ResDownMgr.Instance().VersionData[strUrl];
        }

        long nSize = GameVersionHttp.Instance().GetLength(strUrlDefault);
        string strMsg = "(" + nSize/1024/1024 + "M)";
        return strMsg;
    }

    /// <summary>
    /// For a self-hosted package, this switches the download type to UpAPK and resets the cursor so
    /// the progress bar restarts for the package download. Otherwise it opens the URL, or quits
    /// when the URL is empty.
    /// </summary>
    void OnYes()
    {
        string strUrlDefault = ResDownMgr.Instance().VersionData["apkurl"];
        string strUrl = "apkurl_" + ThirdInterFace.Instance().GetChannelID();
        if (ResDownMgr.Instance().VersionData.ContainsKey(strUrl))
        {
            strUrlDefault = ResDownMgr.Instance().VersionData[strUrl];
        }
        m_tfDownBegin.gameObject.SetActive(false);
        if (ThirdInterFace.Instance().SelfPackage)
        {
            ResDownMgr.Instance().ResDownType = eResDownType.eResDownType_UpAPK;
            ResDownMgr.Instance().CurrentResCursor = 0;
            GameVersionHttp.Instance().DownLoad(strUrlDefault, LuaFramework.Util.DataPath);
        }
        else
        {
            if(strUrlDefault == string.Empty || strUrlDefault == string.Empty)
            {
                Application.Quit();
            }
            else
            {
                Application.OpenURL(strUrlDefault);
            }
        }
    }

    /// <summary>
    /// Declining the optional version update lets the manager continue with the remaining resource
    /// updates.
    /// </summary>
    void OnNo()
    {
        m_tfDownBegin.gameObject.SetActive(false);
        m_bUpdateVersion = false;
        //继续其他资源更新
        ResDownMgr.Instance().UpdateResourceContinue();
    }

    bool m_bError;

    /// <summary>
    /// The order of checks matters: a pending version update comes first, then an error retry, and
    /// otherwise the resource download the size prompt asked about.
    /// </summary>
    void OnSure()
    {
        if(m_bUpdateVersion)
        {
            string strUrlDefault = ResDownMgr.Instance().VersionData["apkurl"];
            string strUrl = "apkurl_" + ThirdInterFace.Instance().GetChannelID();
            if (ResDownMgr.Instance().VersionData.ContainsKey(strUrl))
            {
                strUrlDefault = ResDownMgr.Instance().VersionData[strUrl];
            }
            m_tfDownBegin.gameObject.SetActive(false);

            if(ThirdInterFace.Instance().SelfPackage)
            {
                ResDownMgr.Instance().ResDownType = eResDownType.eResDownType_UpAPK;
                ResDownMgr.Instance().CurrentResCursor = 0;
                GameVersionHttp.Instance().DownLoad(strUrlDefault, LuaFramework.Util.DataPath);
            }
            else
            {
                if(strUrlDefault == string.Empty || strUrlDefault == string.Empty)
                {
                    Application.Quit();
                }
                else
                {
                    Application.OpenURL(strUrlDefault);
                }
            }
        }
        else if(m_bError)
        {
            m_bError = false;
            m_tfDownBegin.gameObject.SetActive(false);
            ResDownMgr.Instance().ReTry();
        }
        else
        {
            m_tfDownBegin.gameObject.SetActive(false);
            ResDownMgr.Instance().DownLoadAllNeedRes();
        }
    }

    void Update()
    {
        if (m_bRun)
        {
            // Clamps the run time to the load time so the timed fill ends at exactly 1.
            m_fRunTime += Time.deltaTime;
            if (m_fRunTime >= m_fLoadTime)
            {
                m_bRun = false;
                m_fRunTime = m_fLoadTime;
            }
            m_imgFill.fillAmount = m_fRunTime / m_fLoadTime;
        }

        // In the same frame, a dirty redraw overwrites the fill that the timed branch just set.
        if(m_bInfoDirty)
        {
            eResDownType type = ResDownMgr.Instance().ResDownType;

            if(type == eResDownType.eResDownType_CheckFile)
            {
                m_textLoadingState.text = "资源版本检查...";
            }
            else if(type == eResDownType.eResDownType_Extract)
            {
                m_textLoadingState.text = "文件解压中(不消耗流量)...";
            }
            else if(type == eResDownType.eResDownType_Down)
            {
                m_textLoadingState.text = "文件下载中...";
            }
            else if(type == eResDownType.eResDownType_UpAPK)
            {
                m_textLoadingState.text = "安装包下载中...";
            }
            else
            {
                m_textLoadingState.text = string.Empty;
            }

            // The bar is hidden only during the file-check stage.
            m_tfProgress.gameObject.SetActive(type != eResDownType.eResDownType_CheckFile);

            float b = 0.0f;
            // A total of zero counts as complete, which also avoids dividing by zero. For example,
            // cursor 37 of a total of 200 gives 0.185, shown as "18.5%".
            if(ResDownMgr.Instance().TotalRes == 0)
            {
                b = 1.0f;
            }
            else
            {
                b = (float)ResDownMgr.Instance().CurrentResCursor / (float)ResDownMgr.Instance().TotalRes;
            }
            m_imgFill.fillAmount = b;
            m_textProgress.text = (b * 100.0f).ToString("f1") + "%";
            m_bInfoDirty = false;
        }
    }

    #region 加载界面控制
    //设置加载时长
    public void SetLoadTime(float fTime)
    {
        m_bRun = true;
        m_fLoadTime = fTime;
        m_fRunTime = 0.0f;
    }

    //设置启用开关
    public void SetEnable(bool bEnable)
    {
        gameObject.SetActive(bEnable);
    }
    #endregion
}
