/*
 * Holds every room player in a dictionary keyed by player ID and exposes itself through a static
 * instance set in Awake. CreateRoomPlayer builds an empty child object and adds MainRoomPlayer
 * when the ID equals the account's player ID, otherwise RoomPlayer. Removal clears the player's
 * balls, destroys its object, and drops the main-player reference when it matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomPlayerMgr : MonoBehaviour
{
	static RoomPlayerMgr m_instance;

	MainRoomPlayer m_mainRoomPlayer;
	
	Dictionary<ulong, RoomPlayer> m_dicRoomPlayers = new Dictionary<ulong, RoomPlayer>();

	public delegate void EventPlayerCreate(ulong playerID);
	public EventPlayerCreate m_eventPlayerCreate;

	public delegate void EventPlayerDestroy(ulong playerID);
	public EventPlayerDestroy m_eventPlayerDestroy;

	void Awake()
	{
		m_instance = this;
	}

	public static RoomPlayerMgr Instance()
	{
		return m_instance;
	}
	
	public MainRoomPlayer GetMainRoomPlayer()
	{
		return m_mainRoomPlayer;
	}

	/// <summary>
	/// A duplicate ID makes Dictionary.Add throw after the object is already created; the create
	/// event fires only on success.
	/// </summary>
	public RoomPlayer CreateRoomPlayer(ulong playerID)
	{
		GameObject player = new GameObject();
		player.transform.SetParent(this.transform);
		player.transform.localPosition = Vector3.zero;
		player.transform.localScale = Vector3.one;
		player.transform.rotation = Quaternion.identity;
		RoomPlayer roomPlayer = null;
		if (playerID == AccountInfoMgr.Instance().PlayerID)
		{
			roomPlayer = player.AddComponent<MainRoomPlayer>() as RoomPlayer;
			m_mainRoomPlayer = roomPlayer as MainRoomPlayer;
		}
		else
		{
			roomPlayer = player.AddComponent<RoomPlayer>();
		}
		roomPlayer.PlayerID = playerID;
		m_dicRoomPlayers.Add(roomPlayer.PlayerID, roomPlayer);
		if (m_eventPlayerCreate != null)
		{
			m_eventPlayerCreate(playerID);
		}
		return roomPlayer;
	}
	
	public RoomPlayer GetRoomPlayer(ulong playerID)
	{
		if (m_dicRoomPlayers.ContainsKey(playerID))
		{
			return m_dicRoomPlayers[playerID];
		}
		return null;
	}

	public Dictionary<ulong, RoomPlayer> GetAllRoomPlayer()
	{
		return m_dicRoomPlayers;
	}

	public void DeleteRoomPlayer(ulong playerID)
	{
		// The main reference is cleared even when the ID is not in the dictionary.
		if (m_mainRoomPlayer != null && m_mainRoomPlayer.PlayerID == playerID)
		{
			m_mainRoomPlayer = null;
		}
		if (m_dicRoomPlayers.ContainsKey(playerID))
		{
			m_dicRoomPlayers[playerID].ClearBall();
			GameObject.Destroy(m_dicRoomPlayers[playerID].gameObject);
			m_dicRoomPlayers.Remove(playerID);
			if (m_eventPlayerDestroy != null)
			{
				m_eventPlayerDestroy(playerID);
			}
		}
	}

	/// <summary>
	/// Unlike DeleteRoomPlayer, this and ClearAllPlayer raise no destroy events; Destroy takes
	/// effect at frame end.
	/// </summary>
	public void DeleteRoomPlayerAll()
	{
		foreach (var v in m_dicRoomPlayers)
		{
			ulong id = v.Key;
			if (m_dicRoomPlayers.ContainsKey(id))
			{
				m_dicRoomPlayers[id].ClearBall();
				GameObject.Destroy(m_dicRoomPlayers[id].gameObject);
			}
		}
		m_dicRoomPlayers.Clear();
		m_mainRoomPlayer = null;
	}
	
	public void ClearAllPlayer()
	{
		foreach (var v in m_dicRoomPlayers)
		{
			v.Value.ClearBall();
			GameObject.Destroy(v.Value.gameObject);
		}
		m_dicRoomPlayers.Clear();
		m_mainRoomPlayer = null;
	}
}
