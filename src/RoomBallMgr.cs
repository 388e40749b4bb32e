using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of every ball in the room by its id. The local player's balls are MainRoomBalls.
/// </summary>
public class RoomBallMgr
{
    private static RoomBallMgr m_instance;
    Dictionary<ushort, RoomBall> m_dicRoomBalls = new Dictionary<ushort, RoomBall>();

    public static RoomBallMgr Instance()
    {
        if (m_instance == null)
        {
            m_instance = new RoomBallMgr();
        }
        return m_instance;
    }

    /// <summary>
    /// A ball id already in use is deleted first, so the new owner gets a fresh ball.
    /// </summary>
    public RoomBall CreateRoomBall(ushort ballID, RoomPlayer roomPlayer)
    {
        DeleteRoomBall(ballID);
        GameObject go = new GameObject(ballID.ToString());
        RoomBall rb;
        if (roomPlayer is MainRoomPlayer)
        {
            rb = go.AddComponent<MainRoomBall>();
        }
        else
        {
            rb = go.AddComponent<RoomBall>();
        }
        rb.Init(ballID, roomPlayer);
        m_dicRoomBalls.Add(ballID, rb);
        return rb;
    }

    public RoomBall GetRoomBall(ushort ballID)
    {
        RoomBall rb;
        if (m_dicRoomBalls.TryGetValue(ballID, out rb))
        {
            return rb;
        }
        return null;
    }

    public Dictionary<ushort, RoomBall> GetAllRoomBall()
    {
        return m_dicRoomBalls;
    }

    public void DeleteRoomBall(ushort ballID)
    {
        RoomBall rb;
        if (m_dicRoomBalls.TryGetValue(ballID, out rb))
        {
            m_dicRoomBalls.Remove(ballID);
            if (rb != null)
            {
                Object.Destroy(rb.gameObject);
            }
        }
    }

    public void ClearRoomBalls()
    {
        foreach (KeyValuePair<ushort, RoomBall> kv in m_dicRoomBalls)
        {
            if (kv.Value != null)
            {
                Object.Destroy(kv.Value.gameObject);
            }
        }
        m_dicRoomBalls.Clear();
    }
}
