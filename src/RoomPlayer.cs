/*
 * Models one player in the room as a parent object for that player's balls. Balls are held only by
 * ID and looked up through RoomBallMgr each time they are needed. Skin IDs and a clothes ID
 * resolve to proto entries, and ListSkins then loads the base image (or a numbered default),
 * costume, trail and halo prefabs as inactive templates. Their instance materials are collected
 * into one dictionary whose alpha follows GetAlpha. A hide countdown in Update drives that alpha
 * and CanEat, and raises events on every tick and at its end. Center and SumWeight are cached
 * behind dirty flags that ball changes and Update reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomPlayer : MonoBehaviour
{
	ulong m_lPlayerID;
	string m_nStrName;
	List<int> m_listSkins;
	short m_sLifes;
	int m_nLifeTimes;
	/// <summary>
	/// The loaded prefabs below are parented here, deactivated, and kept as templates; the matching
	/// ball components are initialised after each load finishes.
	/// </summary>
	public GameObject m_gObjLoadObjectDefaultSkin;
	public GameObject m_gobjLoadObjectVestmentSkin;
	public GameObject m_gobjLoadObjectHalo;
	public GameObject m_gobjLoadObjectTrail;
	public GameObject m_gobjLoadObjectName;
	/// <summary>
	/// Key is NameSpitInstance(material name) plus the renderer's object name, so one material on
	/// differently named objects gets separate entries; on a repeated key the first material is
	/// kept.
	/// </summary>
	public Dictionary<string,Material> m_dicShareMaterials = new Dictionary<string, Material>();
	Vector2 m_center = Vector2.zero;
	/// <summary>
	/// Update sets this every frame because balls move, so Center recomputes at most once per frame
	/// on first read.
	/// </summary>
	bool m_bCenterDirty = true;
	/// <summary>
	/// Number formatted into DefalutSkin; used only when no base-image skin is set.
	/// </summary>
	int m_nRandDefault = 1;
	public delegate void EventSkillChange(Protoskill ps);
	public EventSkillChange m_eventSkillChange;
	Protoskin m_protoSkinHalo;
	Protoskin m_protoSkinImage;
	Protoskin m_protoSkinTrail;
	Protoskin m_protoSpore;
	short m_nClothesID;
	Protoclothes m_protoClothes;
	Protoskill m_protoSkill;
	ushort m_nFactionid;
	ushort m_nCharmrankno;
	float m_nSumWeight;
	/// <summary>
	/// Set by CreateBall, DeleteBall, ClearBall and every ball weight event; Update never touches
	/// it.
	/// </summary>
	bool m_bSumWeightDirty = true;
	public delegate void EventHideStateOperate(bool bHide);
	public EventHideStateOperate m_eventHideStateOperate;
	bool m_bHideState = false;
	/// <summary>
	/// Length of the current hide transition; GetAlpha divides the remaining timer by it.
	/// </summary>
	float m_fHideStateOperate = 1f;
	/// <summary>
	/// Counts down to zero in Update; while above zero CanEat is false.
	/// </summary>
	float m_fHideStateOperateTimer;
	public float m_fHideSpeedOperate = 1f;
	public float m_fWeaken = 0;
	public delegate void AlphaStateOperate(float f);
	public AlphaStateOperate m_eventAlphaOperate;
	public delegate void PlayerSpeedOperate();
	public PlayerSpeedOperate m_eventSpeedOperate;
	public delegate void HideOperateEnd();
	public HideOperateEnd m_eventHideOperateEnd;
	public delegate void EventMainBallChange(ushort ballID);
	public EventMainBallChange m_mainBallChange;
	ushort m_nMainBall;
	public delegate void EventSkillActive(bool bActive);
	public EventSkillActive m_eventSkillActive;
	/// <summary>
	/// Ball IDs only; a ball missing from RoomBallMgr is skipped by every loop here.
	/// </summary>
	protected List<ushort> m_listBalls = new List<ushort>();
	bool m_bOnLine = true;
	public delegate void EventOnLine(bool bOn);
	public EventOnLine m_eventOnLine;

	public ulong PlayerID
	{
		set{m_lPlayerID = value;}
		get{return m_lPlayerID;}
	}
	
	/// <summary>
	/// The name object is built only on the first assignment, and its text uses FactionID as it is
	/// at that moment, so FactionID must already be set.
	/// </summary>
	public string StrName
	{
		set
		{
			m_nStrName = value;
			if(m_gobjLoadObjectName == null)
			{
				GameObject nameObj = Instantiate(Resources.Load("UI/namecomponent")) as GameObject;
				nameObj.transform.parent = this.transform;
				nameObj.transform.localPosition = new Vector3(0,1,-0.001f);
				nameObj.transform.localScale = Vector3.one;
				nameObj.transform.localRotation = Quaternion.identity;
				m_gobjLoadObjectName = nameObj;
				TextMesh name = m_gobjLoadObjectName.GetComponent<TextMesh>();
				name.text = FactionMgr.GetFactionString(FactionID, m_nStrName);
				m_gobjLoadObjectName.SetActive(false);

				Renderer[] rs = nameObj.GetComponentsInChildren<Renderer>();
				for (int indx = 0; indx < rs.Length; indx++)
				{
					// Renderers tagged TAG_SINGLEMATERIAL keep their own materials and are never
					// faded.
					if (rs[indx].gameObject.tag.Equals(GameDefine.TAG_SINGLEMATERIAL))
					{
						continue;
					}
					for (int sub = 0; sub < rs[indx].sharedMaterials.Length; sub++)
					{
						if (rs[indx].sharedMaterials[sub] == null)
						{
							continue;
						}
						string name1 = GameDefine.NameSpitInstance(rs[indx].sharedMaterials[sub].name);
						name1 += rs[indx].gameObject.name;
						if (!m_dicShareMaterials.ContainsKey(name1))
						{
							// Renderer.materials returns per-renderer instances, so changing alpha
							// on them leaves the shared asset untouched.
							m_dicShareMaterials.Add(name1, rs[indx].materials[sub]);
						}
					}
				}

				// Applies the current alpha at once, so late-loaded materials match the present
				// hide or online state.
				RefreshShareMaterialsAlpha();
				for (int indx = 0; indx < m_listBalls.Count; indx++)
				{
					RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]);
					if (roomBall != null)
					{
						roomBall.m_nameComponent.Init();
					}
				}
			}
		}
		get{return m_nStrName;}
	}
	
	/// <summary>
	/// Skins are sorted by type; a later skin of the same type overwrites an earlier one, and IDs
	/// missing from the table are skipped. ClothesID and SetDefaultSkinID must be set before this,
	/// since loading starts here and reads Vestment and DefalutSkin.
	/// </summary>
	public List<int> ListSkins
	{
		set
		{
			m_listSkins = value;
			for (int indx = 0; indx < m_listSkins.Count; indx++)
			{
				Protoskin protoSkin = Singleton<ProtoManager>.instance.ProtoskinMgrTable.get(m_listSkins[indx]);
				if (protoSkin != null)
				{
					switch ((eSkinType)protoSkin.type)
					{
					case eSkinType.eSkinType_Halo:
						m_protoSkinHalo = protoSkin;
						break;
					case eSkinType.eSkinType_Spore:
						m_protoSpore = protoSkin;
						break;
					case eSkinType.eSkinType_Trail:
						m_protoSkinTrail = protoSkin;
						break;
					case eSkinType.eSkinType_BaseImage:
						m_protoSkinImage = protoSkin;
						break;
					default:
						break;
					}
				}
			}
			InitPlayerComponentToShareMaterials();
		}
		get{return m_listSkins;}
	}

	public Protoclothes Vestment{get{return m_protoClothes;}}
	
	public short Lifes
	{
		set
		{
			// True only when lives rise, e.g. 2 to 3; 3 to 3 or 3 to 2 give false.
			bool bAdd = m_sLifes < value;
			m_sLifes = value;
			if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_HONGBAO
                || AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SHENGCUN)
			{
				RefreshXin(bAdd);
			}
		}
		get{return m_sLifes;}
	}

	public int LifeTimes
	{
		set{m_nLifeTimes = value;}
		get{return m_nLifeTimes;}
	}

	/// <summary>
	/// Weighted mean of ball positions, recomputed lazily.
	/// </summary>
	public Vector2 Center
	{
		get
		{
			if (m_bCenterDirty)
			{
				ComputeCenter();
			}
			return m_center;
		}
	}
	/// <summary>
	/// Example: a ball at (0,0) with weight 1 and one at (4,0) with weight 3 sum to (12,0);
	/// dividing by SumWeight 4 gives (3,0). With no ball found, the center stays (0,0).
	/// </summary>
	void ComputeCenter()
	{
		m_center.x = 0f;
		m_center.y = 0f;
		int count = 0;
		for (int indx = 0; indx < m_listBalls.Count; indx++)
		{
			RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]);
			if (roomBall == null)
			{
				continue;
			}
			count++;
			m_center.x += roomBall.transform.position.x * roomBall.GetWeight();
			m_center.y += roomBall.transform.position.y * roomBall.GetWeight();
		}
		if (count > 0)
		{
			m_center /= SumWeight;
		}
		m_bCenterDirty = false;
	}

	/// <summary>
	/// Starts up to four independent loads, one per part; a costume, trail or halo is requested
	/// only when its proto resolved.
	/// </summary>
	void InitPlayerComponentToShareMaterials()
	{
        string strDefault = DefalutSkin;
        if (BaseImage != null)
        {
            strDefault = BaseImage.prefab;
        }
        ResLoadMgr.Instance().LoadRes(strDefault, BundleResType.BundleResType_Prefab, 
			delegate(BundleRes br)
			{
				GameObject main = Instantiate(br.m_resObj) as GameObject;
				// Scale is saved first because assigning transform.parent keeps the world
				// transform and would alter localScale.
				Vector3 s = main.transform.localScale;
				main.transform.parent = this.transform;
				main.transform.localPosition = Vector3.zero;
				main.transform.localScale = s;
				main.SetActive(false);
				m_gObjLoadObjectDefaultSkin = main;

				Renderer[] rs = main.GetComponentsInChildren<Renderer>();
				for (int indx = 0; indx < rs.Length; indx++)
				{
					if (rs[indx].gameObject.tag.Equals(GameDefine.TAG_SINGLEMATERIAL))
					{
						continue;
					}
					for (int sub = 0; sub < rs[indx].sharedMaterials.Length; sub++)
					{
						if (rs[indx].sharedMaterials[sub] == null)
						{
							continue;
						}
						string name = GameDefine.NameSpitInstance(rs[indx].sharedMaterials[sub].name);
						name += rs[indx].gameObject.name;
						if (!m_dicShareMaterials.ContainsKey(name))
						{
							m_dicShareMaterials.Add(name, rs[indx].materials[sub]);
						}
					}
				}

                RefreshShareMaterialsAlpha();
                for (int indx = 0; indx < m_listBalls.Count; indx++)
                {
                    RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]);
                    if (roomBall != null)
                    {
                        // Balls created before the load finished pick up the template here; no
                        // other step reaches them.
                        roomBall.m_defaultSkinComponent.InitDefault();
                    }
                }
            }	
			);
		// Vestment is non-null only after ClothesID found a clothes entry.
		if (Vestment != null)
		{
			ResLoadMgr.Instance().LoadRes(Vestment.prefab, BundleResType.BundleResType_Prefab, 
				delegate(BundleRes br)
				{
					GameObject vestment = Instantiate(br.m_resObj) as GameObject;
					Vector3 s = vestment.transform.localScale;
					vestment.transform.parent = this.transform;
					vestment.transform.localPosition = Vector3.zero;
					vestment.transform.localScale = s;
					vestment.SetActive(false);
					m_gobjLoadObjectVestmentSkin = vestment;

					Renderer[] rs = vestment.GetComponentsInChildren<Renderer>();
					for (int indx = 0; indx < rs.Length; indx++)
					{
						if (rs[indx].gameObject.tag.Equals(GameDefine.TAG_SINGLEMATERIAL))
						{
							continue;
						}
						for (int sub = 0; sub < rs[indx].sharedMaterials.Length; sub++)
						{
							if (rs[indx].sharedMaterials[sub] == null)
							{
								continue;
							}
							string name = GameDefine.NameSpitInstance(rs[indx].sharedMaterials[sub].name);
							name += rs[indx].gameObject.name;
							if (!m_dicShareMaterials.ContainsKey(name))
							{
								m_dicShareMaterials.Add(name, rs[indx].materials[sub]);
							}
						}
					}

					RefreshShareMaterialsAlpha();
					for (int indx = 0; indx < m_listBalls.Count; indx++)
					{
						RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]);
						if (roomBall != null)
						{
							roomBall.m_vestmentComponent.InitVestment();
						}
					}
				}	
			);
		}
		if (Trail != null)
		{
			ResLoadMgr.Instance().LoadRes(Trail.prefab, BundleResType.BundleResType_Prefab, 
				delegate(BundleRes br)
				{
					GameObject trail = Instantiate(br.m_resObj) as GameObject;
					Vector3 s = trail.transform.localScale;
					trail.transform.parent = this.transform;
					trail.transform.localPosition = Vector3.zero;
					trail.transform.localScale = s;
					trail.SetActive(false);
					m_gobjLoadObjectTrail = trail;

					Renderer[] rs = trail.GetComponentsInChildren<Renderer>();
					for (int indx = 0; indx < rs.Length; indx++)
					{
						if (rs[indx].gameObject.tag.Equals(GameDefine.TAG_SINGLEMATERIAL))
						{
							continue;
						}
						for (int sub = 0; sub < rs[indx].sharedMaterials.Length; sub++)
						{
							if (rs[indx].sharedMaterials[sub] == null)
							{
								continue;
							}
							string name = GameDefine.NameSpitInstance(rs[indx].sharedMaterials[sub].name);
							name += rs[indx].gameObject.name;
							if (!m_dicShareMaterials.ContainsKey(name))
							{
								m_dicShareMaterials.Add(name, rs[indx].materials[sub]);
							}
						}
					}

					RefreshShareMaterialsAlpha();
					for (int indx = 0; indx < m_listBalls.Count; indx++)
					{
						RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]);
						if (roomBall != null)
						{
							roomBall.m_trailComponent.InitTrail();
						}
					}
				}	
			);
		}
		if (Halo != null)
		{
			ResLoadMgr.Instance().LoadRes(Halo.prefab, BundleResType.BundleResType_Prefab, 
				delegate(BundleRes br)
				{
					GameObject halo = Instantiate(br.m_resObj) as GameObject;
					Vector3 s = halo.transform.localScale;
					halo.transform.parent = this.transform;
					halo.transform.localPosition = Vector3.zero;
					halo.transform.localScale = s;
					halo.SetActive(false);
					m_gobjLoadObjectHalo = halo;

					Renderer[] rs = halo.GetComponentsInChildren<Renderer>();
					for (int indx = 0; indx < rs.Length; indx++)
					{
						if (rs[indx].gameObject.tag.Equals(GameDefine.TAG_SINGLEMATERIAL))
						{
							continue;
						}
						for (int sub = 0; sub < rs[indx].sharedMaterials.Length; sub++)
						{
							if (rs[indx].sharedMaterials[sub] == null)
							{
								continue;
							}
							string name = GameDefine.NameSpitInstance(rs[indx].sharedMaterials[sub].name);
							name += rs[indx].gameObject.name;
							if (!m_dicShareMaterials.ContainsKey(name))
							{
								m_dicShareMaterials.Add(name, rs[indx].materials[sub]);
							}
						}
					}

					RefreshShareMaterialsAlpha();
					for (int indx = 0; indx < m_listBalls.Count; indx++)
					{
						RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]);
						if (roomBall != null)
						{
							roomBall.m_haloComponent.InitHalo();
						}
					}
				}	
			);
		}
	}

	/// <summary>
	/// The change event fires on every assignment, including null.
	/// </summary>
	public Protoskill Skill
	{
		set
		{
			m_protoSkill = value;
			if (m_eventSkillChange != null)
			{
				m_eventSkillChange(Skill);
			}
		}
		get{return m_protoSkill;}
	}

	public Protoskin Halo{get{return m_protoSkinHalo;}}
    public Protoskin BaseImage { get { return m_protoSkinImage; } }
    /// <summary>
    /// m_nRandDefault 1 gives "default_01" and 12 gives "default_12".
    /// </summary>
    public string DefalutSkin { 
        get {
            return string.Format("default_{0:D2}", m_nRandDefault);
        } 
    }
	public void SetDefaultSkinID(int nID) { m_nRandDefault = nID; }
	public Protoskin Trail{get{return m_protoSkinTrail;}}
	public Protoskin Spore{get{return m_protoSpore;}}
	
	/// <summary>
	/// 0 leaves the previous clothes and skill unchanged; an ID missing from the clothes table also
	/// leaves Skill as it was.
	/// </summary>
	public short ClothesID
	{
		set
		{
			m_nClothesID = value;
			if (m_nClothesID != 0)
			{
				m_protoClothes = Singleton<ProtoManager>.instance.ProtoClothesMrgTable.get(ClothesID);
				if (m_protoClothes != null)
				{
					Skill = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get(m_protoClothes.skillid);
				}
			}
		}
		get{return m_nClothesID;}
	}

	public ushort FactionID
	{
		set{m_nFactionid = value;}
		get{return m_nFactionid;}
	}

	/// <summary>
	/// Faction 0 never matches, not even another 0.
	/// </summary>
	public bool SameFaction(ushort factionID)
	{ 
		if (m_nFactionid == 0)
		{
			return false;
		}
		else
		{
			return m_nFactionid == factionID;
		}
	}

	public ushort Charmrankno
	{
		set{m_nCharmrankno = value;}
		get{return m_nCharmrankno;}
	}
	
	/// <summary>
	/// Ranks 1–3 map to levels 1–3, 4–10 to 4, 11–20 to 5, 21–30 to 6, and 0 or above 30 to 0; e.g.
	/// rank 15 gives 5.
	/// </summary>
	public int GetTitleEffectLevel()
	{
		if (Charmrankno == 1)
		{
			return 1;
		}
		else if (Charmrankno == 2)
		{
			return 2;
		}
		else if (Charmrankno == 3)
		{
			return 3;
		}
		else if (Charmrankno > 3 && Charmrankno <= 10)
		{
			return 4;
		}
		else if (Charmrankno > 10 && Charmrankno <= 20)
		{
			return 5;
		}
		else if (Charmrankno > 20 && Charmrankno <= 30)
		{
			return 6;
		}
		return 0;
	}

	public float SumWeight
	{
		get
		{
			if (m_bSumWeightDirty)
			{
				ComputeSumWeight();
			}
			return m_nSumWeight;
		}
	}

	/// <summary>
	/// Setting this fires the event even when the value does not change; InitHideState sets the
	/// field silently.
	/// </summary>
	public bool HideState
	{
		set
		{
			m_bHideState = value;
			if (m_eventHideStateOperate != null)
			{
				m_eventHideStateOperate(m_bHideState);
			}
		}
		get{return m_bHideState;}
	}
	/// <summary>
	/// Starts a hide or unhide transition of fLeftTime seconds, then pushes the new alpha and
	/// signals the speed change.
	/// </summary>
	public void SetHideState(bool bState, float fLeftTime = 0f, float weaken = 0f, float fSpeedOperate = 1f)
	{
		m_fWeaken = weaken;
		HideState = bState;
		m_fHideStateOperate = fLeftTime;

		m_fHideSpeedOperate = fSpeedOperate;
		// A zero or negative duration still runs a 0.1 s timer, so the end event fires on a later
		// frame.
		if (m_fHideStateOperate <= 0)
		{
			m_fHideStateOperateTimer = 0.1f;
		}
		else
		{	
			m_fHideStateOperateTimer = m_fHideStateOperate;
		}

		if (m_eventAlphaOperate != null)
		{
			m_eventAlphaOperate(GetAlpha());
		}
		
		if (m_eventSpeedOperate != null)
		{
			m_eventSpeedOperate();
		}
	}
	
	/// <summary>
	/// Example, hiding over 2 s: the timer starts at 2 for alpha 1, reaches 0.5 after 1 s and 0 at
	/// the end. Unhiding reverses this as 1 minus the ratio.
	/// </summary>
	public virtual float GetAlpha()
	{
		if (!OnLine)
		{
			return 0.5f;
		}

		float f = 1f;
		if (m_bHideState)
		{
			f = m_fHideStateOperateTimer / m_fHideStateOperate;
		}
		else
		{
			f = 1f - m_fHideStateOperateTimer / m_fHideStateOperate;
		}

		// A zero duration makes the ratio infinite, and that case is shown as fully visible.
		if (float.IsInfinity(f))
		{
			f = 1f;
		}

		MainRoomPlayer mainPlayer = RoomPlayerMgr.Instance().GetMainRoomPlayer();

		// For teammates in team rooms, or oneself in single rooms, the alpha is squeezed into
		// 0.5–1 so the ball never vanishes: 0 becomes 0.5 and 0.6 becomes 0.8.
		if (mainPlayer != null)
		{
			if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_TEAM)
			{
				if (FactionID == mainPlayer.FactionID)
				{
	                f = f * 0.5f + 0.5f;
				}
			}
            else if (AccountInfoMgr.Instance().RoomType == GameDefine.ROOMTYPE_SINGLE)
			{
                if (this.PlayerID == mainPlayer.PlayerID)
				{
					f = f * 0.5f + 0.5f;
				}
			}
		}

		return f;
	}

    /// <summary>
    /// Eating waits for both the visible state and a finished transition timer.
    /// </summary>
    public bool CanEat()
	{
		return !m_bHideState && m_fHideStateOperateTimer <= 0;
	}

	protected virtual void Update()
	{
		m_bCenterDirty = true;
		if (m_fHideStateOperateTimer > 0)
		{
			m_fHideStateOperateTimer -= Time.deltaTime;
			if (m_eventAlphaOperate != null)
			{
				m_eventAlphaOperate(GetAlpha());
			}
			// Runs only on the frame the timer crosses zero, because the outer check needs it
			// above zero, so the end event fires once per transition.
			if (m_fHideStateOperateTimer <= 0)
			{
				if (m_eventHideOperateEnd != null)
				{
					m_eventHideOperateEnd();
				}
			}
		}

	}

	/// <summary>
	/// Ignores the passed value and recomputes through GetAlpha.
	/// </summary>
	void EventAlphaStateOperate(float f)
	{
		RefreshShareMaterialsAlpha();
	}

	/// <summary>
	/// Uses the _Color alpha when present, otherwise the _Alpha float; a material with neither is
	/// logged by its key.
	/// </summary>
	void RefreshShareMaterialsAlpha()
	{
		foreach (var v in m_dicShareMaterials)
		{
			if (v.Value.HasProperty("_Color"))
			{
				Color c = v.Value.color;
				c.a = GetAlpha();
				v.Value.SetColor("_Color", c);
			}
			else if (v.Value.HasProperty("_Alpha"))
			{
				v.Value.SetFloat("_Alpha", GetAlpha());
			}	
			else Debug.LogError("Error Material Material Name = " + v.Key);
		}
	}

	/// <summary>
	/// Subscribes BallWeight so any weight change marks SumWeight dirty, then records the ID.
	/// </summary>
	public virtual RoomBall CreateBall(ushort ballID)
	{
		RoomBall rb = RoomBallMgr.Instance().CreateRoomBall(ballID, this);
		rb.gameObject.tag = GameDefine.TAG_PLAYER;
		rb.gameObject.layer = LayerMask.NameToLayer(GameDefine.NORMALPLAYER_LAYER);
		rb.gameObject.name = ballID.ToString();
		rb.transform.SetParent(this.transform);
		rb.transform.localPosition = Vector3.zero;
		rb.transform.localScale = Vector3.one;
		rb.transform.localRotation = Quaternion.identity;
		rb.m_eventWeight += BallWeight;
		m_listBalls.Add(ballID);

		m_bSumWeightDirty = true;
		
		return rb;
	}

	public bool IsSelf(ushort ballID)
	{
		for (int indx = 0; indx < m_listBalls.Count; indx++)
		{
			if (m_listBalls[indx] == ballID)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void DeleteBall(ushort ballID)
	{
		// The ID leaves this player's list before the ball manager deletes the ball.
		m_listBalls.Remove(ballID);
		RoomBallMgr.Instance().DeleteRoomBall(ballID);

		m_bSumWeightDirty = true;
	}

	public void ClearBall()
	{
		for (int indx = 0; indx < m_listBalls.Count; indx++)
		{
			RoomBallMgr.Instance().DeleteRoomBall(m_listBalls[indx]);
		}
		m_listBalls.Clear();

		m_bSumWeightDirty = true;
	}

	public int GetPlayerCount()
	{
		return m_listBalls.Count;
	}

	/// <summary>
	/// Returns the internal list itself, so callers that change it change this player's balls.
	/// </summary>
	public List<ushort> GetPlayers()
	{
		return m_listBalls;
	}

	/// <summary>
	/// Balls not found in RoomBallMgr add nothing.
	/// </summary>
	void ComputeSumWeight()
	{
		m_nSumWeight = 0f;
		for (int indx = 0; indx < m_listBalls.Count; indx++)
		{
			RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]);
			if (roomBall == null)
			{
				continue;
			}
			m_nSumWeight += roomBall.GetWeight();
		}
		m_bSumWeightDirty = false;
	}

	public ushort MainBallID
	{
		set
		{
			m_nMainBall = value;
			if (m_mainBallChange != null)
			{
				m_mainBallChange(m_nMainBall);
			}
		}
		get{return m_nMainBall;}
	}

	/// <summary>
	/// Arguments are unused; it only marks the cached total stale.
	/// </summary>
	protected virtual void BallWeight(ushort ballID, float w)
	{
		m_bSumWeightDirty = true;
	}

	/// <summary>
	/// The Init methods set state without raising events or starting the timer.
	/// </summary>
	public void InitHideState(bool b)
	{
		m_bHideState = b;
	}

	public void InitWeaken(float f)
	{
		m_fWeaken = f;
	}

	public void InitHideSpeedOperate(float f)
	{
		m_fHideSpeedOperate = f;
	}

	/// <summary>
	/// The alpha event receives 1 or 0.5 here; the built-in handler recalculates through GetAlpha
	/// anyway.
	/// </summary>
	public bool OnLine
	{
		set
		{
			m_bOnLine = value;
			if (m_eventAlphaOperate != null)
			{
				m_eventAlphaOperate(m_bOnLine?1f:0.5f);
			}
			if (m_eventOnLine != null)
			{
				m_eventOnLine(m_bOnLine);
			}
		}
		get{return m_bOnLine;}
	}

	void Start()
	{
		// Hooks material refresh onto every alpha change raised by hiding, Update or OnLine.
		m_eventAlphaOperate += EventAlphaStateOperate;
	}

	/// <summary>
	/// Passes the life count and whether it rose to each ball's name component; effect 2006 plays
	/// only on a rise.
	/// </summary>
	void RefreshXin(bool bAdd)
	{
		for (int indx = 0; indx < m_listBalls.Count; indx++)
		{
			RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]);
			if (roomBall != null)
			{
				roomBall.m_nameComponent.SetXin(m_sLifes, bAdd);
				if (bAdd)
				{
					roomBall.AttachEffect(2006, roomBall.m_nameComponent.transform, Quaternion.identity, Vector3.one, new Vector3(0.4f, 0.5f, -0.5f));
				}
			}
		}
	}

	/// <summary>
	/// Averages the offsets from v2Point to each ball; balls at (2,0) and (4,0) with point (0,0)
	/// give (3,0). The result is not normalised, and the divisor counts every listed ID, found or
	/// not.
	/// </summary>
	public Vector2 ArgDir(Vector2 v2Point)
	{
		Vector2 v2 = Vector2.zero;
		for (int indx = 0; indx < m_listBalls.Count; indx++)
		{
			RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]);
			if (roomBall != null)
			{
				v2.x += roomBall.transform.position.x - v2Point.x;
				v2.y += roomBall.transform.position.y - v2Point.y;
			}
		}

		if (m_listBalls.Count > 0)
		{
			v2.x /= m_listBalls.Count;
			v2.y /= m_listBalls.Count;
		}
		return v2;
	}

	public bool HasBallInViewPort()
    {
		for (int indx = 0; indx < m_listBalls.Count; indx++)
		{
			RoomBall roomBall = RoomBallMgr.Instance().GetRoomBall(m_listBalls[indx]); 
			if (roomBall != null)
			{
				Vector3 v3 = Camera.main.WorldToViewportPoint(roomBall.transform.position);
				// Counts only as inside when strictly between 0 and 1 on both axes of
				// Camera.main's viewport.
				if (v3.x < 1f && v3.x > 0 && v3.y < 1f && v3.y > 0)
				{
					return true;
				}
			}
		}
		return false;
    }
}
