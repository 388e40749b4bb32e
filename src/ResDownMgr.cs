/*
 * Runs the start-up resource check as a chain of coroutines: CheckVersion fetches and parses the
 * version file, stops with CheckOK(-1) when the server version is newer than the app, and
 * otherwise hands over to UpdateResourceContinue. That step fetches the server manifest bundle,
 * builds m_listNeedRes from what is missing or different under Util.DataPath, and reports a size
 * through CheckOK. DownLoadAllNeedRes then writes each listed file and calls
 * GameStateMgr.OnResReady at the end. Each step stores itself in m_actRetry before starting, so
 * ReTry repeats whichever step last began, and every failure goes through Error to m_eventError.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

/// <summary>
/// Start-up check: reads the version file from the resource server, compares the package version,
/// then checks the local config bundle against the server's, reads the server's manifest bundle and
/// downloads into Util.DataPath what differs or is missing (the config, the manifest, every bundle it
/// lists). LoadingPanel shows each step through the events.
/// </summary>
public class ResDownMgr : MonoBehaviour
{
    /// <summary>
    /// Base address for the version file, the manifest and every downloaded file; each is fetched
    /// as this prefix plus its name.
    /// </summary>
    public const string RES_URL = "http://resources.example/";
    public const string VERSION_FILE = "qqkp.txt";
    public const string CONFIG_FILE = "config.unity3d";
    // ResLoadMgr's manifest bundle: fetched at each check, downloaded again when it differs.
    const string MANIFEST_FILE = "streamingassets";
    // Fetched once when missing: the tables read from AppConst.PROTO_DATA_PATH.
    static readonly string[] OTHER_FILES = { "closth.txt", "skin_keyword.txt" };

    private static ResDownMgr m_instance;
    /// <summary>
    /// Adding the component runs Awake at once, which sets m_instance, so the first call already
    /// returns the new manager.
    /// </summary>
    public static ResDownMgr Instance()
    {
        if (m_instance == null)
        {
            new GameObject("ResDownMgr").AddComponent<ResDownMgr>();
        }
        return m_instance;
    }

    public delegate void EventResDownOperate(eResDownType type);
    public EventResDownOperate m_eventResDownOperate;
    public delegate void EventResProgressOpeate();
    public EventResProgressOpeate m_eventResProgressOpeate;
    // > 0: bytes to download; < 0: a newer package exists; 0: nothing to ask.
    public delegate void EventResCheckOK(int length);
    public EventResCheckOK m_eventResCheckOK;
    public delegate void EventError(string file, string error);
    public EventError m_eventError;

    /// <summary>
    /// Filled from the version file; the keys read here are version, apkurl, forceupdate, resmd5
    /// and ressize.
    /// </summary>
    public Dictionary<string, string> VersionData = new Dictionary<string, string>();
    /// <summary>
    /// Number of files the last check found needed; CurrentResCursor counts how many are written,
    /// so progress is CurrentResCursor of TotalRes.
    /// </summary>
    public int TotalRes;
    public int CurrentResCursor;

    private eResDownType m_eResDownType = eResDownType.eResDownType_CheckFile;
    public eResDownType ResDownType
    {
        get { return m_eResDownType; }
        // Every assignment raises m_eventResDownOperate, even when the value does not change.
        set
        {
            m_eResDownType = value;
            if (m_eventResDownOperate != null)
            {
                m_eventResDownOperate(m_eResDownType);
            }
        }
    }

    /// <summary>
    /// Built by DoCheckRes and read by DoDownLoad; cleared only when a download finishes, so a
    /// failed download can be retried with the same list.
    /// </summary>
    List<string> m_listNeedRes = new List<string>();
    Action m_actRetry;

    void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// First step of the loading state.
    /// </summary>
    public void CheckVersion()
    {
        m_actRetry = CheckVersion;
        // Counters are reset because a new check may follow a failed or finished one.
        TotalRes = 0;
        CurrentResCursor = 0;
        ResDownType = eResDownType.eResDownType_CheckFile;
        StartCoroutine(DoCheckVersion());
    }

    IEnumerator DoCheckVersion()
    {
        WWW www = new WWW(RES_URL + VERSION_FILE);
        yield return www;
        // A network error ends the step; ReTry can start it again.
        if (!string.IsNullOrEmpty(www.error))
        {
            Error(VERSION_FILE, www.error);
            yield break;
        }
        try
        {
            // Malformed JSON throws inside JsonMapper and is reported as an error for the version
            // file.
            VersionData = ParseVersion(www.text);
        }
        catch (Exception e)
        {
            Error(VERSION_FILE, e.Message);
            yield break;
        }

        string strVersion = GameDefine.GetAppVersion();
        if (LoadingPanel.Instance() != null)
        {
            LoadingPanel.Instance().SetCurVersion(strVersion);
        }
        // Only a strictly newer server version stops the check; an equal or older one, or a file
        // without version, goes on to the resources.
        if (VersionData.ContainsKey("version") && CompareVersion(VersionData["version"], strVersion) > 0)
        {
            // Missing keys get defaults so a listener handling -1 can read apkurl and forceupdate
            // without checking for them.
            if (!VersionData.ContainsKey("apkurl"))
            {
                VersionData["apkurl"] = string.Empty;
            }
            if (!VersionData.ContainsKey("forceupdate"))
            {
                VersionData["forceupdate"] = "false";
            }
            // With no listener set, -1 starts nothing and the chain stops here.
            CheckOK(-1);
            yield break;
        }
        UpdateResourceContinue();
    }

    // The version file is one JSON object; every value is kept as its text.
    public static Dictionary<string, string> ParseVersion(string strText)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        JsonData data = JsonMapper.ToObject(strText);
        foreach (string key in data.Keys)
        {
            JsonData v = data[key];
            // Non-string values keep their JSON text, so a boolean forceupdate becomes "true" or
            // "false" and a numeric ressize its digits.
            dic[key] = v == null ? string.Empty : (v.IsString ? (string)v : v.ToJson());
        }
        return dic;
    }

    /// <summary>
    /// Compares dotted versions part by part as numbers: "1.10.0" is newer than "1.9.3".
    /// </summary>
    public static int CompareVersion(string a, string b)
    {
        // A missing or non-numeric part counts as 0, since TryParse leaves 0 on failure: "2.0"
        // equals "2.0.0" and "2.x" equals "2.0".
        string[] pa = a.Trim().Split('.');
        string[] pb = b.Trim().Split('.');
        int n = Math.Max(pa.Length, pb.Length);
        for (int i = 0; i < n; i++)
        {
            long va = 0, vb = 0;
            if (i < pa.Length) long.TryParse(pa[i], out va);
            if (i < pb.Length) long.TryParse(pb[i], out vb);
            if (va != vb)
            {
                return va > vb ? 1 : -1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Resource check after the package version: the config bundle is needed when it is missing
    /// or its md5 differs from the version file's "resmd5", the manifest bundle when it differs from
    /// the server's, and each bundle that manifest lists when it is missing.
    /// </summary>
    public void UpdateResourceContinue()
    {
        m_actRetry = UpdateResourceContinue;
        ResDownType = eResDownType.eResDownType_CheckFile;
        StartCoroutine(DoCheckRes());
    }

    IEnumerator DoCheckRes()
    {
        WWW www = new WWW(RES_URL + MANIFEST_FILE);
        yield return www;
        // An error and a body that is not a bundle both end the step, the latter reported as "
        // bundle error".
        AssetBundle ab = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
        if (ab == null)
        {
            Error(MANIFEST_FILE, string.IsNullOrEmpty(www.error) ? " bundle error" : www.error);
            yield break;
        }
        AssetBundleManifest manifest = ab.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        // A bundle without the manifest asset lists no bundles; only the config, manifest and
        // table checks then apply.
        string[] bundles = manifest != null ? manifest.GetAllAssetBundles() : new string[0];
        // Unloaded at once, loaded assets included, after the bundle names are copied out.
        ab.Unload(true);
        m_listNeedRes.Clear();
        string strLocal = LuaFramework.Util.DataPath + CONFIG_FILE;
        if (!File.Exists(strLocal))
        {
            m_listNeedRes.Add(CONFIG_FILE);
        }
        else if (VersionData.ContainsKey("resmd5") && VersionData["resmd5"] != string.Empty
            && !string.Equals(FileMd5(strLocal), VersionData["resmd5"], StringComparison.OrdinalIgnoreCase))
        {
            // Skipped when resmd5 is absent or empty, so then only a missing config causes a
            // download.
            m_listNeedRes.Add(CONFIG_FILE);
        }
        string strManifest = LuaFramework.Util.DataPath + MANIFEST_FILE;
        // The local manifest is compared byte for byte with the one just fetched, so any change on
        // the server makes it download again.
        if (!File.Exists(strManifest) || !File.ReadAllBytes(strManifest).SequenceEqual(www.bytes))
        {
            m_listNeedRes.Add(MANIFEST_FILE);
        }
        foreach (string strFile in OTHER_FILES)
        {
            if (!File.Exists(LuaFramework.Util.DataPath + strFile))
            {
                m_listNeedRes.Add(strFile);
            }
        }
        // Listed bundles are checked only for existence, not content; a local bundle with the same
        // name is kept.
        foreach (string strFile in bundles)
        {
            if (!File.Exists(LuaFramework.Util.DataPath + strFile))
            {
                m_listNeedRes.Add(strFile);
            }
        }

        int nSize = 0;
        if (m_listNeedRes.Count > 0)
        {
            // A needed download always reports at least 1, keeping it apart from 0 (nothing to
            // ask): ressize "0" or unparsable gives 1, "5000" gives 5000. The figure is the
            // version file's, whatever subset is needed.
            nSize = 1;
            if (VersionData.ContainsKey("ressize"))
            {
                int.TryParse(VersionData["ressize"], out nSize);
                nSize = Math.Max(nSize, 1);
            }
        }
        TotalRes = m_listNeedRes.Count;
        CurrentResCursor = 0;
        // With nothing needed nSize is 0; without a listener DownLoadAllNeedRes still runs and
        // ends at once in OnResReady.
        CheckOK(nSize);
    }

    public static string FileMd5(string strPath)
    {
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            byte[] hash = md5.ComputeHash(File.ReadAllBytes(strPath));
            // Lowercase hex without dashes; the comparisons ignore case anyway.
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
        }
    }

    public void DownLoadAllNeedRes()
    {
        m_actRetry = DownLoadAllNeedRes;
        CurrentResCursor = 0;
        ResDownType = eResDownType.eResDownType_Down;
        StartCoroutine(DoDownLoad());
    }

    IEnumerator DoDownLoad()
    {
        string strDir = LuaFramework.Util.DataPath;
        if (!Directory.Exists(strDir))
        {
            Directory.CreateDirectory(strDir);
        }
        // All requests start at once; the files are written in list order as they arrive.
        List<WWW> listWWW = m_listNeedRes.Select(f => new WWW(RES_URL + f)).ToList();
        for (int i = 0; i < m_listNeedRes.Count; i++)
        {
            string strFile = m_listNeedRes[i];
            WWW www = listWWW[i];
            // A request that has already finished is used without waiting.
            if (!www.isDone)
            {
                yield return www;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                Error(strFile, www.error);
                yield break;
            }
            byte[] bytes = www.bytes;
            // Names can hold subfolders, so each file's folder is created before writing.
            Directory.CreateDirectory(Path.GetDirectoryName(strDir + strFile));
            File.WriteAllBytes(strDir + strFile, bytes);
            // Only the config bundle is verified against resmd5 after download; a mismatch deletes
            // it so the next check asks for it again.
            if (strFile == CONFIG_FILE && VersionData.ContainsKey("resmd5") && VersionData["resmd5"] != string.Empty
                && !string.Equals(FileMd5(strDir + strFile), VersionData["resmd5"], StringComparison.OrdinalIgnoreCase))
            {
                File.Delete(strDir + strFile);
                Error(strFile, " md5 error");
                yield break;
            }
            // Progress counts files, not bytes, and is raised after each one.
            CurrentResCursor = i + 1;
            Progress();
        }
        m_listNeedRes.Clear();
        CurrentResCursor = TotalRes;
        Progress();
        // Reached only when every file was written without error.
        GameStateMgr.Instance().OnResReady();
    }

    /// <summary>
    /// Runs again the step that failed.
    /// </summary>
    public void ReTry()
    {
        if (m_actRetry != null)
        {
            m_actRetry();
        }
    }

    void CheckOK(int length)
    {
        if (m_eventResCheckOK != null)
        {
            // A listener decides what to do with the length; without one, any non-negative length
            // starts the download directly.
            m_eventResCheckOK(length);
        }
        else if (length >= 0)
        {
            DownLoadAllNeedRes();
        }
    }

    void Progress()
    {
        if (m_eventResProgressOpeate != null)
        {
            m_eventResProgressOpeate();
        }
    }

    void Error(string file, string error)
    {
        Debug.LogWarning("ResDownMgr " + file + " " + error);
        if (m_eventError != null)
        {
            m_eventError(file, error);
        }
    }
}
