/*
 * Loads assets from asset bundles and caches one BundleRes per short resource name. Init must
 * finish first, because it loads the manifest, and every other load gets bundle paths,
 * dependencies and hashes from that manifest. LoadRes normalises the names, then calls back at
 * once, queues behind a load in progress, or creates an entry and starts LoadAssetBundle. That
 * coroutine loads missing dependencies through LoadRes, waits for all of them, then loads the
 * bundle and asset and runs the queued callbacks. Reference counts record dependents, which lets
 * ClearAllLoadedAsset unload dependents before their dependencies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Load state of one bundle and its main asset, shared by every caller that asks for the same short
/// name.
/// </summary>
public class BundleRes
{
    public string m_strResName;//资源名称
    public string m_strABName;//AB名称
    public bool m_bHasLoaded;//是否已经加载了
    public Object m_resObj;//资源
    public AssetBundle m_ab;//assetbundle
    public int m_nReferenceCount;//被引用的次数，当它为0时释放
    public Queue<System.Action<BundleRes>> m_queueActions = new Queue<System.Action<BundleRes>>();//加载成功后的回调行为
    //依赖项
    public Dictionary<string, bool> m_dicDependencies = new Dictionary<string, bool>();

    //依赖项加载完毕，key:bundleres.strresname
    public void ResLoad(BundleRes br)
    {
        // Used as the load callback of each dependency. It marks only names already registered,
        // keyed by the dependency's short name.
        if (m_dicDependencies.ContainsKey(br.m_strResName))
        {
            m_dicDependencies[br.m_strResName] = true;
        }
    }
    //检查是否全部依赖项加载完毕
    public bool CheckDependencie()
    {
        foreach(KeyValuePair<string, bool> kv in m_dicDependencies)
        {
            if(kv.Value == false)
            {
                return false;
            }
        }
        return true;
    }
}

public class ResLoadMgr : MonoBehaviour
{
    static ResLoadMgr m_instance;

    public delegate void EventInitOk();
    public EventInitOk m_eventInitOk;
    public static ResLoadMgr Instance()
    {
        return m_instance;
    }

    string m_BaseDownloadingURL = string.Empty;

    static string m_strMainfestName = "streamingassets";
    static string m_strMainfest = "AssetBundleManifest";

    Dictionary<string, BundleRes> m_dicLoadedBundleRess = new Dictionary<string, BundleRes>();

    AssetBundleManifest m_AssetBundleManifest = null;

    void Awake()
    {
        m_instance = this;
    }

    public void Init()
    {
        m_BaseDownloadingURL = LuaFramework.Util.GetRelativePath();
        // The manifest type gets no suffix and no lower-casing. Its entry is keyed
        // "AssetBundleManifest" and its bundle name stays "streamingassets".
        LoadRes(m_strMainfestName, m_strMainfest, BundleResType.BundleResType_Mainfest, (BundleRes br) => 
        {
            m_AssetBundleManifest = br.m_resObj as AssetBundleManifest;
            if (m_eventInitOk != null)
                m_eventInitOk();
            return;
        });
    }

    public void LoadRes(string strResName, BundleResType type, System.Action<BundleRes> action)
    {
        LoadRes(strResName, strResName, type, action);
    }

    public void LoadRes(string strABName, string strResName, BundleResType type, System.Action<BundleRes> action)
    {
        // Key is the text after the last '/' plus the type suffix. For example, "ui/Hero" as a
        // prefab becomes key "Hero.prefab" and bundle name "ui/hero.prefab".
        strResName = GetABSName(strResName);
        SpliceSuffix(ref strABName, ref strResName, type);
        FinishingCharacter(ref strABName, ref strResName, type);
        // Only the short key is compared, so resources with the same short name in different
        // bundles share one entry.
        if (m_dicLoadedBundleRess.ContainsKey(strResName))
        {
            if (m_dicLoadedBundleRess[strResName].m_bHasLoaded)
            {
                action(m_dicLoadedBundleRess[strResName]);
            }
            else
            {
                m_dicLoadedBundleRess[strResName].m_queueActions.Enqueue(action);
            }
        }
        else
        {
            string strABPath = GetRealAssetPath(strABName);
            BundleRes br = new BundleRes();
            br.m_strResName = strResName;
            br.m_strABName = strABPath;
            br.m_queueActions.Enqueue(action);
            m_dicLoadedBundleRess.Add(br.m_strResName, br);

            // The entry is registered before the coroutine starts, so later requests for the same
            // key queue behind it instead of loading again.
            StartCoroutine(LoadAssetBundle(br.m_strResName));
        }
    }


    static void FinishingCharacter(ref string AB, ref string Res, BundleResType type)
    {
        // Only the bundle name is lower-cased, and the resource key keeps its case. Types without
        // a case here, such as the manifest type, keep the bundle name unchanged.
        switch (type)
        {

            case BundleResType.BundleResType_Unknown:
                AB = AB.ToLower();
                break;
            case BundleResType.BundleResType_Prefab:
                AB = AB.ToLower();
                break;
            case BundleResType.BundleResType_Audio:
                AB = AB.ToLower();
                break;
            case BundleResType.BundleResType_Icon:
                AB = AB.ToLower();
                break;
            case BundleResType.BundleResType_Anim:
                AB = AB.ToLower();
                break;

            case BundleResType.BundleResType_ShaderVariants:
                AB = AB.ToLower();
                break;

        }
    }


    static void SpliceSuffix(ref string strABName, ref string strResName, BundleResType type)
    {
        switch (type)
        {

            case BundleResType.BundleResType_Prefab:
                strABName = strABName + ".prefab";
                strResName = strResName + ".prefab";
                break;
            case BundleResType.BundleResType_Audio:
                // Swaps the bundle name's extension for ".audio" and leaves the key alone. For
                // example, "bgm.mp3" gives bundle "bgm.audio" and key "bgm.mp3". The name must
                // contain a '.'.
                int index = strABName.LastIndexOf('.');
                string strSU = strABName.Substring(index);
                strABName = strABName.Replace(strSU, ".audio");
                break;
            case BundleResType.BundleResType_Icon:
                strABName = strABName + ".png";
                strResName = strResName + ".png";
                break;
            case BundleResType.BundleResType_Anim:
                strABName = strABName + ".anim";
                strResName = strResName + ".anim";
                break;

            case BundleResType.BundleResType_ShaderVariants:
                strABName = strABName + ".shadervariants";
                strResName = strResName + ".shadervariants";
                break;
            default:
                break;

        }
    }

    IEnumerator LoadAssetBundle(string strRes)
    {
        if (!m_dicLoadedBundleRess.ContainsKey(strRes)) yield break;
        BundleRes br = m_dicLoadedBundleRess[strRes];
        // The manifest bundle is fetched with a plain WWW request, since no manifest exists yet to
        // supply a cache hash.
        if (br.m_strResName.Equals(m_strMainfest))
        {
            WWW download = new WWW(m_BaseDownloadingURL + br.m_strABName);
            yield return download;
            AssetBundle assetObj = download.assetBundle;
            download.Dispose();
            if (assetObj != null)
            {
                br.m_ab = assetObj;
                // In this branch the entry is marked loaded before its asset is read, and
                // callbacks run without the per-callback guard used below.
                br.m_bHasLoaded = true;
                br.m_resObj = assetObj.LoadAsset(br.m_strResName);
                if (br.m_resObj == null)
                {
                    Debug.LogError("ResLoadMgr Load Res = " + br.m_strResName + " Asset == NULL");
                }
                while (br.m_queueActions.Count > 0)
                {
                    System.Action<BundleRes> A = br.m_queueActions.Dequeue();
                    A(br);
                }
            }
        }
        else
        {
            // Dependencies are looked up by full bundle path but tracked by their part after the
            // last '/'.
            string[] dependencies = m_AssetBundleManifest.GetAllDependencies(br.m_strABName);
            for (int i = 0; i < dependencies.Length; ++i)
            {
                string dependABSName = GetABSName(dependencies[i]);
                if(m_dicLoadedBundleRess.ContainsKey(dependABSName) && m_dicLoadedBundleRess[dependABSName].m_bHasLoaded)
                {
                    m_dicLoadedBundleRess[dependABSName].m_nReferenceCount += 1;
                    br.m_dicDependencies.Add(dependABSName, true);
                }
                else
                {
                    br.m_dicDependencies.Add(dependABSName, false);
                    // The Unknown type adds no suffix, and GetABSName leaves a short name
                    // unchanged. LoadRes therefore keys the dependency as dependABSName, and the
                    // next line finds that entry. br.ResLoad marks this dependency done when it
                    // finishes.
                    LoadRes(dependABSName, dependABSName, BundleResType.BundleResType_Unknown, br.ResLoad);
                    m_dicLoadedBundleRess[dependABSName].m_nReferenceCount += 1;
                }
            }
            // Polls once per frame; the bundle itself is not requested until every dependency has
            // reported back.
            while(!br.CheckDependencie())
            {
                yield return new WaitForEndOfFrame();
            }
            // Passing the manifest hash lets an unchanged bundle come from the local cache, while
            // a changed one is downloaded again.
            WWW download = WWW.LoadFromCacheOrDownload(m_BaseDownloadingURL + br.m_strABName, m_AssetBundleManifest.GetAssetBundleHash(br.m_strABName), 0);
            yield return download;
            AssetBundle assetObj = download.assetBundle;
            download.Dispose();
            if (assetObj != null)
            {
                br.m_ab = assetObj;
                br.m_resObj = br.m_ab.LoadAsset(br.m_strResName);
                if (br.m_resObj == null)
                {
                    Debug.LogError("ResLoadMgr Load Res = " + br.m_strResName + " Asset == NULL");
                }
                br.m_bHasLoaded = true;
                while (br.m_queueActions.Count > 0)
                {
                    // Each callback runs in its own try, so a failing callback is logged and the
                    // rest still run.
                    try
                    {
                        System.Action<BundleRes> A = br.m_queueActions.Dequeue();
                        A(br);
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log("LoadAssetBundle Exe Error: ResName = " + br.m_strResName + " Error = " + e.Message);
                    }
                }
            }
        }
    }


    string GetRealAssetPath(string abName)
    {
        // The manifest bundle name is returned as given, because the manifest is not loaded yet
        // when this name is resolved.
        if (abName.Equals(m_strMainfestName))
        {
            return abName;
        }
        if (m_AssetBundleManifest == null)
        {
            Debug.LogError("AssetBundleManifest is null");
        }
        string[] temp = m_AssetBundleManifest.GetAllAssetBundles();
        // Returns the first manifest bundle that equals abName or whose part after the last '/'
        // equals it; for example, "hero.prefab" matches "ui/hero.prefab". With no match it logs an
        // error and returns null.
        for (int i = 0; i < temp.Length; i++)
        {
            if (temp[i].Equals(abName))
            {
                return temp[i];
            }
            int index = temp[i].LastIndexOf('/');
            string path = temp[i].Remove(0, index + 1);
            if (path.Equals(abName))
            {
                return temp[i];
            }
        }
        Debug.LogError("GetRealAssetPath Error:>>" + abName);
        return null;
    }

    public static string GetABSName(string str)
    {
        // Removes everything up to the last '/'; for example, "a/b/c" becomes "c". A '/' at index
        // 0 alone is kept, because the test is index > 0.
        int index = str.LastIndexOf('/');
        if (index > 0)
            return str.Remove(0, index + 1);
        return str;
    }

    public void ClearAllLoadedAsset()
    {
        m_eventInitOk = null;
        // nCount is decremented before the test, so at most nine release passes run. The tenth
        // iteration logs the remaining keys and stops.
        int nCount = 10;
        List<BundleRes> listCache = null;
        while (m_dicLoadedBundleRess.Count > 0)
        {
            nCount -= 1;
            if(nCount <= 0)
            {
                Debug.Log("释放资源的时候有很多资源没有被正确释放~");
                foreach(KeyValuePair<string, BundleRes> kv in m_dicLoadedBundleRess)
                {
                    Debug.Log("资源名称是:" + kv.Key);
                }
                break;
            }
            // Each pass iterates a snapshot of the values, so entries can be removed from the
            // dictionary inside the loop.
            listCache = new List<BundleRes>(m_dicLoadedBundleRess.Values);
            for(int i = 0; i < listCache.Count; ++i)
            {
                // An entry is released only when it is loaded and no bundle depends on it, and it
                // then lowers its dependencies' counts. For example, if A depends on B, A goes
                // first and B follows in the same pass or a later one.
                if (listCache[i].m_nReferenceCount == 0 && listCache[i].m_bHasLoaded)
                {
                    //减少依赖项的引用
                    foreach(KeyValuePair<string, bool> kv in listCache[i].m_dicDependencies)
                    {
                        if(m_dicLoadedBundleRess.ContainsKey(kv.Key))
                        {
                            m_dicLoadedBundleRess[kv.Key].m_nReferenceCount -= 1;
                        }
                    }

                    if(listCache[i].m_ab != null)
                    {
                        // Unload(false) releases the bundle but keeps assets already loaded from
                        // it.
                        listCache[i].m_ab.Unload(false);
                        listCache[i].m_ab = null;
                    }

                    m_dicLoadedBundleRess.Remove(listCache[i].m_strResName);
                }
                else if(!listCache[i].m_bHasLoaded)
                {
                    foreach (KeyValuePair<string, bool> kv in listCache[i].m_dicDependencies)
                    {
                        if (m_dicLoadedBundleRess.ContainsKey(kv.Key))
                        {
                            if (!m_dicLoadedBundleRess[kv.Key].m_bHasLoaded)
                                Debug.Log(m_dicLoadedBundleRess[kv.Key].m_strResName + " NOT LOADED!!");
                        }
                    }
                }
            }
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
