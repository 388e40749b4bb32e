/*
 * Downloads one file over HTTP on a background thread, resuming from however many bytes the target
 * file already holds, and shows progress through ResDownMgr from Update on the main thread.
 * GetLength must run before DownLoad, because its HEAD request sets m_ltotalLength; while that
 * total is 0 no body request is made. The worker thread writes m_lfileLength and m_fProgress, and
 * Update reads them each frame. Once progress reaches 1, Update raises a notice and calls
 * AndroidInterface.InstallAPK on the saved path. Close only sets m_bIsStop, which the worker
 * checks before each write.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;
using UnityEngine.UI;

public class GameVersionHttp : MonoBehaviour
{

    private static GameVersionHttp m_instance;
    private float m_fProgress;
    private long m_lfileLength = 0L; //已经下载的文件长度
    private long m_ltotalLength = 0L;//要下载的文件总长度
    private System.Threading.Thread m_thread;
    private FileStream filestream;//创建文件流对象
    /// <summary>
    /// Starts true so Update reports nothing until DownLoad clears it, and is set back to true to
    /// end both the worker loop and the reporting.
    /// </summary>
    private bool m_bIsStop = true;
    /// <summary>
    /// Full path of the downloaded file, set by DownLoad and handed to InstallAPK.
    /// </summary>
    private string m_strInstall = string.Empty;
    public static GameVersionHttp Instance()
    {
        return m_instance;
    }

    private void Awake()
    {
        m_instance = this;
    }

    private void Start()
    { 
    }



    private void Update()
    {
        if (m_bIsStop == false)
        {
            ResDownMgr.Instance().TotalRes = (int)m_ltotalLength;
            ResDownMgr.Instance().CurrentResCursor = (int)m_lfileLength;
            // Setting m_bIsStop first makes this branch run once per download; the notice's button
            // can run the install again later.
            if (m_fProgress >= 1f)
            {
                m_bIsStop = true;
                NoticePanel.Instance().SetNotice("立即安装", () => {
                    AndroidInterface.InstallAPK(m_strInstall);
                });
                AndroidInterface.InstallAPK(m_strInstall);
            }
        }
    }


    /// <summary>
    /// Coroutine form of the same resume logic: after one end-of-frame wait, the whole read loop
    /// runs inside this coroutine step on the main thread.
    /// </summary>
    IEnumerator DoDownLoad(string strFilePath, string strUrl)
    {
        yield return new WaitForEndOfFrame();
        filestream = new FileStream(strFilePath, FileMode.OpenOrCreate, FileAccess.Write);
        m_lfileLength = filestream.Length;
        if (m_lfileLength < m_ltotalLength)
        {
            HttpWebRequest request = WebRequest.Create(strUrl) as HttpWebRequest;
            //设置continues参数
            request.AddRange((int)m_lfileLength);
            HttpWebResponse respons = request.GetResponse() as HttpWebResponse;
            filestream.Seek(m_lfileLength, SeekOrigin.Begin);
            Stream httpStream = respons.GetResponseStream();
            byte[] bs = new byte[1024];
            int length = httpStream.Read(bs, 0, bs.Length);//读取长度
            while (m_lfileLength < m_ltotalLength)
            {
                if (m_bIsStop == true)
                {
                    break;
                }
                filestream.Write(bs, 0, length);
                m_lfileLength = m_lfileLength + length;
                m_fProgress = (float)m_lfileLength / (float)m_ltotalLength;
                filestream.Flush();
                length = httpStream.Read(bs, 0, bs.Length);
            }
            httpStream.Close();
            httpStream.Dispose();
        }
        else
        {
            // Integer division, so equal lengths such as 5000 / 5000 give exactly 1 and trigger
            // the install in Update.
            m_fProgress = m_lfileLength / m_ltotalLength;
        }
        filestream.Close();
        filestream.Dispose();
        filestream = null;
    }


    public void DownLoad(string strUrl, string strFileDir)
    {
        m_bIsStop = false;
        if (!Directory.Exists(strFileDir))
        {
            Directory.CreateDirectory(strFileDir);
        }
        // The file name is the URL text after the last '/', appended directly to strFileDir, so
        // strFileDir must end with a separator; a URL ending in /game.apk is saved as strFileDir +
        // "game.apk".
        string strFilePath = strFileDir + strUrl.Substring(strUrl.LastIndexOf('/') + 1);
        m_strInstall = strFilePath;
        m_thread = new Thread(()=> {
            filestream = new FileStream(strFilePath, FileMode.OpenOrCreate, FileAccess.Write);
            HttpWebResponse respons = null;
            try
            {
            m_lfileLength = filestream.Length;
            if (m_lfileLength < m_ltotalLength)
            {
                HttpWebRequest request = WebRequest.Create(strUrl) as HttpWebRequest;
                //设置continues参数
                request.AddRange((int)m_lfileLength);
                respons = request.GetResponse() as HttpWebResponse;
                filestream.Seek(m_lfileLength, SeekOrigin.Begin);
                Stream httpStream = respons.GetResponseStream();
                byte[] bs = new byte[1024];
                int length = httpStream.Read(bs, 0, bs.Length);//读取长度
                while (m_lfileLength < m_ltotalLength)
                {
                    // A read of 0 means the response has ended, and m_bIsStop means Close was
                    // called; either one ends the loop and leaves a partial file that a later
                    // DownLoad resumes from.
                    if (m_bIsStop == true || length <= 0)
                    {
                        break;
                    }
                    filestream.Write(bs, 0, length);
                    m_lfileLength = m_lfileLength + length;
                    m_fProgress = (float)m_lfileLength / (float)m_ltotalLength;
                    filestream.Flush();
                    length = httpStream.Read(bs, 0, bs.Length);
                }
                httpStream.Close();
                httpStream.Dispose();
            }
            else
            {
                m_fProgress = m_lfileLength / m_ltotalLength;
            }
            }
            finally
            {
                // Runs even when the request or a write throws, so the response and file handles
                // are released and filestream is reset to null.
                if (respons != null)
                {
                    respons.Close();
                }
                filestream.Close();
                filestream.Dispose();
                filestream = null;
            }
        });
        m_thread.IsBackground = true;
        m_thread.Start();
    }

    //获取下载文件总长度 HTTP - HEAD 
    public long GetLength(string url)
    {
        try
        {
            var request = WebRequest.Create(url) as HttpWebRequest;
            // HEAD returns only headers, so ContentLength gives the size without fetching the
            // body.
            request.Method = "HEAD";
            var respose = request.GetResponse() as HttpWebResponse;
            m_ltotalLength = respose.ContentLength;
            ResDownMgr.Instance().TotalRes = (int)m_ltotalLength;
            return respose.ContentLength;
        }
        catch (Exception ex)
        {
            // On any failure this returns 0 and leaves m_ltotalLength at its previous value.
            NoticeMgr.Instance().Notice(11001);
            Debug.LogError("404异常信息:" + ex);        
            return 0;
        }
    }


    //双方关闭文件流
    public void Close()
    {
        // Only sets the flag; the worker stops before its next write, and the file keeps the bytes
        // written so far.
        m_bIsStop = true;
    }
}
