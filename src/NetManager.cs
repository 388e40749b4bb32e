/*
 * Runs one TCP client connection on a Unity component. It connects, reads length-prefixed frames,
 * inflates them when they are flagged as compressed, and passes each message id and body to
 * NetworkManager. Connect and close requests arrive through RemoteControl, are queued, and are
 * carried out one at a time from Update, about 2.5 seconds apart. Socket callbacks run off the
 * main thread, so they only push outcomes onto m_queueEvent under a lock; Update drains that queue
 * and invokes the callbacks on the main thread. Timers limit each connect to 5 seconds and hold a
 * 2-second window after a close.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LuaFramework;
using ICSharpCode.SharpZipLib.Zip.Compression;

using UnityEngine;

public class NetManager : MonoBehaviour
{
    #region Event Notify
    /// <summary>
    /// 枚举网络操作状态
    /// </summary>
    public enum eNetOperateState
    {
        eNetOperateState_Connect = 0,           // 连接成功
        eNetOperateState_ConnectTimeOut = 1,    // 连接超时
        eNetOperateState_Disconnect = 2,        // 断开
        eNetOperateState_Count = 3
    }
    /// <summary>
    /// 网络操作回调时间
    /// </summary>
    public delegate void EventNetOperaete(bool bConnect);
    /// <summary>
    /// Socket callbacks fill this through AddEvent and UpdateEventQueue empties it; both sides lock
    /// the queue itself.
    /// </summary>
    private Queue<eNetOperateState> m_queueEvent = new Queue<eNetOperateState>();
    /// <summary>
    /// Connect callbacks build up here across attempts. The next Connect or ConnectTimeOut event
    /// invokes all of them and then drops them.
    /// </summary>
    private EventNetOperaete m_eventNetConnect;
    private EventNetOperaete m_eventNetDisconnect;
    #endregion

    #region Api
    /// <summary>
    /// 线路状态
    /// </summary>
    public enum eLineState
    {
        eLineState_Connected = 0,
        eLineState_Disconnect = 1,
        eLineState_UnKnow = 2,
        eLineState_Count = 3
    };
    /// <summary>
    /// Connected wins whenever the socket reports it. Otherwise a pending disconnect timer means a
    /// close is still settling (UnKnow), and no timer means Disconnect, which also covers a connect
    /// that is still in progress.
    /// </summary>
    public eLineState OnLineState
    {
        get
        {
            if (m_clientSocket != null
                && m_clientSocket.Connected)
            {
                return eLineState.eLineState_Connected;
            }
            else if (m_nDisconnectTimer == 0)
            {
                return eLineState.eLineState_Disconnect;
            }
            else
            {
                return eLineState.eLineState_UnKnow;
            }
        }
    }
    /// <summary>
    /// 远程命令
    /// </summary>
    public enum RemoteControlCommand
    {
        RemoteControlCommand_ConnectServer = 0,     // 连接服务器
        RemoteControlCommand_CloseServer,           // 断开服务器

        RemoteControlCommand_Count,
    }
    /// <summary>
    /// 容错时间
    /// </summary>
    private static float CCommandTimer = 2.5f;
    /// <summary>
    /// Starts at 0, so the first queued command waits one frame; after each handled command it is
    /// reset to CCommandTimer.
    /// </summary>
    private float m_fRCCommandTimer;
    /// <summary>
    /// 远程命令队列
    /// </summary>
    private Queue<KeyValuePair<RemoteControlCommand, object>> m_queueRemotoControlCommand = new Queue<KeyValuePair<RemoteControlCommand, object>>();
    /// <summary>
    /// 远程命令入队
    /// </summary>
    public void RemoteControl(RemoteControlCommand command, object anyobj)
    {
        // Only queues the command. anyobj must be an RCConnectServer or RCDisconnectServer that
        // matches the command, or the cast in UpdateServerRCCommand throws.
        m_queueRemotoControlCommand.Enqueue(new KeyValuePair<RemoteControlCommand, object>(command, anyobj));
    }
    /// <summary>
    /// 连接服务器Api
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    /// <param name="connectCallback"></param>
    private void ConnectServer(string ip, int port, EventNetOperaete connectCallback)
    {
        // Only a fully disconnected line may start a connect. A request made while connected or
        // during the close window is dropped, and its callback is never registered or called.
        if (OnLineState != eLineState.eLineState_Disconnect)
        {
            return;
        }
        connectoServer(ip, port, connectCallback);
    }
    private void connectoServer(string ip, int port, EventNetOperaete connectCallback)
    {
        m_serverHost = ip;
        m_serverPort = port;
        m_eventNetConnect += connectCallback;
        connectoServer();
    }
    /// <summary>
    /// 从列表中选择连接
    /// </summary>
    public void connectoServer()
    {
        // Uses the stored m_serverHost and m_serverPort, so a direct call reuses the target of the
        // last connect.
        try
        {
            // Any old socket is closed and the receive stream is replaced, so leftover bytes can't
            // reach the frame parser of the new connection.
            if (m_clientSocket != null)
            {
                m_clientSocket.Close();
                m_clientSocket = null;
            }
            m_clientSocket = null;
            memStream = null;
            reader = null;
            GC.Collect();
            OnRegister();
            string ipv6;
            AddressFamily type;
            // The returned address family decides the socket type; when no IPv6 string comes back,
            // the original host is used as the connect target.
            IPv6SupportMidleware.getIPType(m_serverHost, m_serverPort.ToString(), out ipv6, out type);
            if (string.IsNullOrEmpty(ipv6) == false)
            {
                //连接IPV6的服务器
            }
            else
            {
                ipv6 = m_serverHost;
            }

            m_clientSocket = new Socket(type, SocketType.Stream, ProtocolType.Tcp);
            // The property and the socket option both ask for a 1 MB kernel receive buffer; the 8
            // KB byteBuffer is only the chunk read per callback.
            m_clientSocket.ReceiveBufferSize = SOCKET_RECEIVE_BUFFER_SIZE;
            m_clientSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, SOCKET_RECEIVE_BUFFER_SIZE);
            // The connect finishes on a background thread in _connectCallback; this call returns
            // at once.
            IAsyncResult result = m_clientSocket.BeginConnect(ipv6, m_serverPort, _connectCallback, m_clientSocket);
            // 开启超时机制
            if (m_nConnectTimer != 0)
            {
                // A timer left from an earlier attempt is removed so it can't fire
                // ConnectOutOfTime against this new socket.
                Timer.Instance().RemoveTimer(m_nConnectTimer);
                m_nConnectTimer = 0;
            }
            // If the socket hasn't connected within 5 seconds, ConnectOutOfTime reports a timeout
            // and closes it; on success _connectCallback removes this timer.
            m_nConnectTimer = Timer.Instance().AddTimer(5.0f, false, ConnectOutOfTime, eTimerType.eTimerType_Normal);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.Log(ex.ToString());
            // A setup failure is reported like a timeout, so the queued callbacks receive false on
            // the next Update.
            AddEvent(eNetOperateState.eNetOperateState_ConnectTimeOut);
        }
    }
    /// <summary>
    /// 断开服务器
    /// </summary>
    private void CloseServer(EventNetOperaete _callBack)
    {
        m_eventNetDisconnect += _callBack;
        // While this 2-second timer is pending, OnLineState is UnKnow, which blocks new connects.
        // DisconnectTimeOK then queues the Disconnect event that calls _callBack with false.
        m_nDisconnectTimer = Timer.Instance().AddTimer(2.0f, false, DisconnectTimeOK, eTimerType.eTimerType_Normal);
        close();
    }
    #endregion

    #region Timer api
    /// <summary>
    /// Timer ids, where 0 means none is pending; OnLineState reads m_nDisconnectTimer to tell a
    /// settling close from a finished one.
    /// </summary>
    private int m_nConnectTimer = 0;
    private int m_nDisconnectTimer = 0;
    #endregion

    #region Update
    void Update()
    {
        UpdateEventQueue();
        UpdateServerRCCommand();
        NetworkManager.Instance().Update();
    }
    void UpdateEventQueue()
    {
        // The lock is held only to dequeue, so socket threads aren't blocked while the callbacks
        // run.
        while (true)
        {
            NetManager.eNetOperateState kState;
            lock (m_queueEvent)
            {
                if (m_queueEvent.Count == 0)
                {
                    break;
                }
                kState = m_queueEvent.Dequeue();
            }
            switch (kState)
            {
                case eNetOperateState.eNetOperateState_Connect:
                    if (m_eventNetConnect != null)
                    {
                        m_eventNetConnect(true);
                    }
                    // Cleared after every outcome, so each registered callback receives exactly
                    // one result.
                    m_eventNetConnect = null;
                    break;
                case eNetOperateState.eNetOperateState_ConnectTimeOut:
                    if (m_eventNetConnect != null)
                    {
                        m_eventNetConnect(false);
                    }
                    m_eventNetConnect = null;
                    break;
                case eNetOperateState.eNetOperateState_Disconnect:
                    if (m_eventNetDisconnect != null)
                    {
                        m_eventNetDisconnect(false);
                    }
                    m_eventNetDisconnect = null;
                    break;
                default:
                    break;
            }
        }
    }
    void UpdateServerRCCommand()
    {
        // The gap counts down by frame time, and a command is taken only once it drops below zero.
        if (m_fRCCommandTimer >= 0.0f)
        {
            m_fRCCommandTimer -= Time.deltaTime;
            return;
        }
        if (m_queueRemotoControlCommand.Count > 0)
        {
            KeyValuePair<RemoteControlCommand, object> kPair = m_queueRemotoControlCommand.Dequeue();
            if (kPair.Key == RemoteControlCommand.RemoteControlCommand_ConnectServer)
            {
                RCConnectServer kRCcs = (RCConnectServer)kPair.Value;
                ConnectServer(kRCcs.ip, kRCcs.port, kRCcs.Callback);
            }
            else if (kPair.Key == RemoteControlCommand.RemoteControlCommand_CloseServer)
            {
                RCDisconnectServer kRCcs = (RCDisconnectServer)kPair.Value;
                CloseServer(kRCcs.Callback);
            }
            else
            {

            }
            // For example, a connect and a close queued together run about 2.5 seconds apart.
            m_fRCCommandTimer = CCommandTimer;
        }
    }
    #endregion

    #region singleton
    private static NetManager m_instance;
    public static NetManager Instance()
    {
        return m_instance;
    }
    #endregion
    #region Socket Net
    /// <summary>
    /// Payload for RemoteControlCommand_ConnectServer. Callback receives true on connect and false
    /// on timeout or setup failure.
    /// </summary>
    public class RCConnectServer
    {
        public string ip;
        public int port;
        public EventNetOperaete Callback = null;
    }
    /// <summary>
    /// Payload for RemoteControlCommand_CloseServer. Callback receives false when the 2-second
    /// close window ends.
    /// </summary>
    public class RCDisconnectServer
    {
        public EventNetOperaete Callback = null;
    }
    /// <summary>
    /// Static, so every NetManager shares it. _receiveCallBack and close both take it, so a receive
    /// can't be handled while the socket is being torn down.
    /// </summary>
    private static object lockObj = new object();
    /// <summary>
    /// 客户端
    /// </summary>
    private Socket m_clientSocket;
    private string m_serverHost;
    private int m_serverPort;
    /// <summary>
    /// 接收缓冲区
    /// </summary>
    private byte[] byteBuffer = new byte[MAX_READ];
    /// <summary>
    /// unzip buffer
    /// </summary>
    private ICSharpCode.SharpZipLib.Zip.Compression.Inflater unzip = new ICSharpCode.SharpZipLib.Zip.Compression.Inflater();

    /// <summary>
    /// Bytes requested per BeginReceive; a longer frame spans several callbacks and is joined in
    /// memStream.
    /// </summary>
    const int MAX_READ = 8192;
    private const int SOCKET_RECEIVE_BUFFER_SIZE = 1024 * 1024;

    /// <summary>
    /// Holds received bytes that don't yet form a whole frame, between receive callbacks.
    /// </summary>
    private MemoryStream memStream;
    private BinaryReader reader;

    ///socket缓存的逻辑交由Manager去处理
    private LuaFramework.SocketBuffer _socketBuff;
    /// <summary>
    /// Registers the singleton and resets NetworkManager before any connection is made.
    /// </summary>
    void Awake()
    {
        m_instance = this;
        LuaFramework.NetworkManager.Reset();

        _socketBuff = new SocketBuffer();
    }

    void OnRegister()
    {
        memStream = new MemoryStream();
        reader = new BinaryReader(memStream);
    }
    void OnRemove()
    {
        reader.Close();
        memStream.Close();
    }

    /// <summary>
    /// The first BeginReceive is posted before Connect is queued, so data can arrive at once. If
    /// EndConnect throws, only a warning is logged and the still-pending 5-second timer later
    /// reports the timeout.
    /// </summary>
    private void _connectCallback(IAsyncResult ar)
    {
        try
        {
            m_clientSocket.EndConnect(ar);
            Array.Clear(byteBuffer, 0, byteBuffer.Length);
            m_clientSocket.BeginReceive(byteBuffer, 0, byteBuffer.Length, SocketFlags.None, _receiveCallBack, m_clientSocket);
            // 关闭定时器
            if (m_nConnectTimer != 0)
            {
                Timer.Instance().RemoveTimer(m_nConnectTimer);
                m_nConnectTimer = 0;
            }
            AddEvent(eNetOperateState.eNetOperateState_Connect);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("_connectCallback Error = " + ex.Message);
        }
    }


    public void DispatchMsgId(ushort msgid, byte[] data)
    {
        _socketBuff.Dispatch_Msg(msgid, data);
    }

    /// <summary>
    /// 写数据
    /// </summary>
    /// <param name="message"></param>
    public void WriteMessageToErlang(byte[] message)
    {
        // Messages written while not connected are dropped without an error;
        // SocketBuffer.EncodePacketHead builds the bytes that are sent.
        if (OnLineState == eLineState.eLineState_Connected)
        {
            byte[] result = _socketBuff.EncodePacketHead(message);
            try
            {
                IAsyncResult iaResult = m_clientSocket.BeginSend(result, 0, result.Length, 0, _sendCallBack, m_clientSocket);
            }
            catch (Exception ex)
            {
                Debug.LogError("WriteMessageToErlang--->>>" + ex.Message);
            }
        }
    }
    /// <summary>
    /// 异步发送回调
    /// </summary>
    /// <param name="ar"></param>
    private void _sendCallBack(IAsyncResult ar)
    {
        try
        {
            // AsyncState is the socket handed to BeginSend, so EndSend completes on the socket
            // that started the send.
            Socket client = (Socket)ar.AsyncState;
            int sendNum = client.EndSend(ar);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }

    /// <summary>
    /// 接收回调
    /// </summary>
    /// <param name="ar"></param>
    private void _receiveCallBack(IAsyncResult ar)
    {
        lock (lockObj)
        {
            // A null socket means close has already run, so this late callback ends the receive
            // chain.
            if (m_clientSocket == null)
            {
                return;
            }
            int recv = 0;
            try {
                Socket client = (Socket) ar.AsyncState;
                if (!client.Connected)
                {
                    return;
                }
                recv = client.EndReceive(ar);
                // A zero-byte read means the peer closed the connection; close releases the socket
                // and no new receive is posted.
                if (recv < 1) {
                    close();
                    return;
                }

                OnReceive (byteBuffer, recv);

                Array.Clear (byteBuffer, 0, byteBuffer.Length);
                // Each callback posts exactly one more receive, so only one receive is pending at
                // a time.
                m_clientSocket.BeginReceive (byteBuffer, 0, byteBuffer.Length, SocketFlags.None, _receiveCallBack, m_clientSocket);
            }
            catch (Exception ex) {
                Debug.LogError("_receiveCallBack Error = " + ex.Message);
            }
        }
    }

    /// <summary>
    /// 异步接收回调
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="length"></param>
    private void OnReceive(byte[] bytes, int length)
    {
        // Appends the chunk after any leftover partial frame, then parses from the start. Each
        // frame is a 2-byte big-endian length followed by that many bytes; for example, 00 05
        // followed by five bytes yields one five-byte message.
        memStream.Seek(0, SeekOrigin.End);
        memStream.Write(bytes, 0, length);
        //Reset to beginning
        memStream.Seek(0, SeekOrigin.Begin);
        // The test needs more than 2 bytes, so a header with no body yet stays buffered for the
        // next chunk.
        while (RemainingBytes() > 2)
        {
            byte[] messageHeadBytes = reader.ReadBytes(2); 
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(messageHeadBytes);
            }
            ushort messageLength = BitConverter.ToUInt16(messageHeadBytes, 0);
            // If the body hasn't fully arrived, the position moves back over the header so it is
            // read again when more bytes come in.
            if (RemainingBytes() >= messageLength)
            {

                MemoryStream ms = new MemoryStream();

                BinaryWriter writer = new BinaryWriter(ms);
                writer.Write(reader.ReadBytes(messageLength));
                ms.Seek(0, SeekOrigin.Begin);
                OnReceivedMessage(ms);
            }
            else
            {
                //Back up the position two bytes
                memStream.Position = memStream.Position - 2;
                break;
            }
        }
        //Create a new stream with any leftover bytes
        byte[] leftover = reader.ReadBytes((int)RemainingBytes());
        // The stream restarts from the unread tail, so it holds at most one incomplete frame and
        // doesn't grow with each message.
        memStream.SetLength(0);     //Clear
        memStream.Write(leftover, 0, leftover.Length);
    }
    /// <summary>
    /// 剩余的字节
    /// </summary>
    private long RemainingBytes()
    {
        return memStream.Length - memStream.Position;
    }

    private byte[] unzipBuf = new byte[1024 * 128];

    private void OnReceivedMessage(MemoryStream ms)
    {
                // The body starts with a compression flag byte and a tag byte, then the payload.
                // The payload's first two bytes are the big-endian message id; for example, 01 02
                // gives id 258.
                BinaryReader br = new BinaryReader(ms);
                byte compress_type = br.ReadByte();
                byte comp_tag = br.ReadByte();
                byte[] pck_data = br.ReadBytes ((int)(ms.Length-ms.Position));


                byte[] tmpMessagePck = new byte[2];
                System.Array.Copy(pck_data, 0, tmpMessagePck, 0, 2);
                if (BitConverter.IsLittleEndian) {
                    Array.Reverse (tmpMessagePck);
                }

                ushort msgId = 0;
                LuaFramework.ByteBuffer buffer;
                // Any nonzero flag means the payload is deflate data, and the id is read from the
                // inflated bytes.
                if (compress_type != 0) {
                    // unzipBuf is shared across messages and holds 128 KB; a longer message is
                    // inflated in several rounds.
                    unzip.SetInput (pck_data, 0, pck_data.Length);
                    int ret = unzip.Inflate (unzipBuf);
                    MemoryStream unzipStream = new MemoryStream ();
                    // Inflate returns 0 once it can produce no more output, which ends the loop.
                    while (ret > 0) {
                        unzipStream.Write (unzipBuf, 0, ret);
                        ret = unzip.Inflate (unzipBuf);
                    }
                    byte[] unzipData = unzipStream.ToArray ();

                    tmpMessagePck = new byte[2];
                    // Math.Min keeps the copy in range; with fewer than 2 inflated bytes, the
                    // missing part of the id stays zero.
                    System.Array.Copy (unzipData, 0, tmpMessagePck, 0, Math.Min (2, unzipData.Length));
                    if (BitConverter.IsLittleEndian) {
                        Array.Reverse (tmpMessagePck);
                    }
                    msgId = BitConverter.ToUInt16 (tmpMessagePck, 0);
                    buffer = new LuaFramework.ByteBuffer (unzipData);

                    // Resetting the Inflater makes the next message start a new stream.
                    unzip.Reset ();
                } else {
                    msgId = BitConverter.ToUInt16 (tmpMessagePck, 0);
                    buffer = new LuaFramework.ByteBuffer (pck_data);
                }

                // A message with id 0 or an empty body is logged and dropped instead of being
                // queued.
                if (msgId == 0 || buffer.ToBytes ().Length == 0) {
                    Debug.LogError ("error mssage: " + msgId);
                    return;
                }
                LuaFramework.NetworkManager.Instance ().AddMsg (msgId, buffer.ToBytes ());
    }

    /// <summary>
    /// 连接超时
    /// </summary>
    private void ConnectOutOfTime()
    {
        // If the socket still hasn't connected when the timer fires, the callbacks get false and
        // the pending socket is closed.
        if (OnLineState != eLineState.eLineState_Connected)
        {
            Debug.Log("Connect Server Out Of Time!!!");
            AddEvent(eNetOperateState.eNetOperateState_ConnectTimeOut);
            close();
        }
        m_nConnectTimer = 0;
    }
    private void DisconnectTimeOK()
    {
        // Clearing the id first makes OnLineState report Disconnect again, so connects are
        // accepted from here on.
        m_nDisconnectTimer = 0;
        AddEvent(eNetOperateState.eNetOperateState_Disconnect);
    }
    /// <summary>
    /// 关闭连接
    /// </summary>
    private void close()
    {
        // Holding lockObj means an in-flight _receiveCallBack either finishes first or sees the
        // null socket afterwards.
        lock (lockObj)
        {
            if (m_clientSocket != null)
            {
                if (m_clientSocket.Connected)
                {
                    try
                    {
                        m_clientSocket.Shutdown(SocketShutdown.Both);
                        m_clientSocket.Disconnect(true);
                        m_clientSocket.Close();
                        OnRemove();
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError(ex.Message);
                    }

                }
                else
                {
                    m_clientSocket.Close();
                }
                // Setting the socket to null in both branches is what makes OnLineState and later
                // receive callbacks treat the line as closed.
                m_clientSocket = null;
            }
        }
    }
    #endregion

    #region Add Event
    private void AddEvent(eNetOperateState state)
    {
        // Locked because socket callbacks call this off the main thread while Update dequeues.
        lock (m_queueEvent)
        {
            m_queueEvent.Enqueue(state);
        }
    }
    #endregion
}
