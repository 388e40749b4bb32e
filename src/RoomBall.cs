/*
 * Holds a ball's id, owner and weight and drives its look from them: SetWeight rescales the
 * transform, sets its depth, toggles the worn images and raises m_eventWeight. Init must run once
 * after the GameObject exists; it adds and binds every component, calls the virtual InitChase,
 * then applies the owner's already loaded looks, which need all components in place. Effects are
 * tracked by id in m_dicEffects, loaded asynchronously through ResLoadMgr and removed by
 * DelEffect, a duration timer or SkillClose.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One ball of a room player. Its weight gives its size, depth and speed; its components show the
/// skins, name, buffs and skills. Balls of other players follow the server through m_chaseComponent.
/// </summary>
public class RoomBall : MonoBehaviour
{
    /// <summary>
    /// Raised by SetWeight after the size has changed, with the ball id and the new weight.
    /// </summary>
    public delegate void EventWeight(ushort ballID, float w);
    public EventWeight m_eventWeight;

    public SkillComponent m_skillComponent;
    public BuffComponent m_buffComponent;
    public TrailComponent m_trailComponent;
    public HaloComponent m_haloComponent;
    public VestmentComponent m_vestmentComponent;
    public NameComponent m_nameComponent;
    public DefaultSkinComponent m_defaultSkinComponent;
    public ChaseComponent m_chaseComponent;

    protected ushort m_uBallID;
    protected RoomPlayer m_roomPlayer;
    protected float m_fWeight;
    protected float m_fSpeedOperate = 1f;
    /// <summary>
    /// Starts pointing right; the dirty flag is raised only when a different direction is assigned
    /// and stays raised until a caller clears it through CurrentForceDirDirty.
    /// </summary>
    Vector2 m_v2CurrentForceDir = Vector2.right;
    bool m_bCurrentForceDirDirty;
    /// <summary>
    /// Effect id to its instance; a null value marks an effect whose prefab is still loading.
    /// </summary>
    Dictionary<int, GameObject> m_dicEffects = new Dictionary<int, GameObject>();

    public ushort BallID
    {
        get { return m_uBallID; }
    }

    public RoomPlayer RoomPlayer
    {
        get { return m_roomPlayer; }
    }

    public float Diameter
    {
        get { return GameDefine.ComputeDiameter(m_fWeight); }
    }

    public float Radius
    {
        get { return Diameter / 2; }
    }

    public float PosZ
    {
        get { return GameDefine.GetZWithWeight(m_fWeight); }
    }

    public Vector2 CurrentForceDir
    {
        get { return m_v2CurrentForceDir; }
        set
        {
            if (m_v2CurrentForceDir != value)
            {
                m_bCurrentForceDirDirty = true;
            }
            m_v2CurrentForceDir = value;
        }
    }

    public bool CurrentForceDirDirty
    {
        get { return m_bCurrentForceDirDirty; }
        set { m_bCurrentForceDirDirty = value; }
    }

    // Speed factor of buffs: 1 is normal.
    public float SpeedOperate
    {
        get { return m_fSpeedOperate; }
        set { m_fSpeedOperate = value; }
    }

    /// <summary>
    /// Called once by RoomBallMgr right after the ball is made: adds and binds its components.
    /// </summary>
    public virtual void Init(ushort ballID, RoomPlayer roomPlayer)
    {
        m_uBallID = ballID;
        m_roomPlayer = roomPlayer;
        // Weight starts at 0 until SetWeight, so the first CheckImageShow shows only looks whose
        // wear weight is 0 or less.
        m_fWeight = 0;
        m_fSpeedOperate = 1f;

        // All components are added before any is used, since the calls below and CheckImageShow
        // reach several of them.
        m_skillComponent = AddBallComponent<SkillComponent>();
        m_skillComponent.m_roomBall = this;
        m_skillComponent.Initialize();
        m_buffComponent = AddBallComponent<BuffComponent>();
        m_buffComponent.m_roomBall = this;
        m_buffComponent.Initialize();
        m_trailComponent = AddBallComponent<TrailComponent>();
        m_trailComponent.m_roomBall = this;
        m_trailComponent.Initialize();
        m_haloComponent = AddBallComponent<HaloComponent>();
        m_haloComponent.m_roomBall = this;
        m_haloComponent.Initialize();
        m_vestmentComponent = AddBallComponent<VestmentComponent>();
        m_vestmentComponent.m_roomBall = this;
        m_vestmentComponent.Initialize();
        m_nameComponent = AddBallComponent<NameComponent>();
        m_nameComponent.m_roomBall = this;
        m_nameComponent.Initialize();
        m_defaultSkinComponent = AddBallComponent<DefaultSkinComponent>();
        m_defaultSkinComponent.m_roomBall = this;
        m_defaultSkinComponent.Initialize();
        // Virtual so a subclass can replace chase following with its own components.
        InitChase();

        // Skins the player has already loaded; later loads reach the ball through RoomPlayer.
        m_nameComponent.Init();
        m_defaultSkinComponent.InitDefault();
        m_vestmentComponent.InitVestment();
        m_trailComponent.InitTrail();
        m_haloComponent.InitHalo();
        CheckImageShow();
    }

    protected virtual void InitChase()
    {
        m_chaseComponent = AddBallComponent<ChaseComponent>();
        m_chaseComponent.m_roomBall = this;
        m_chaseComponent.Initialize();
        m_chaseComponent.LateStart();
    }

    protected T AddBallComponent<T>() where T : Component
    {
        // An existing component is reused, so a second Init on the same object adds no duplicates.
        T t = gameObject.GetComponent<T>();
        if (t == null)
        {
            t = gameObject.AddComponent<T>();
        }
        return t;
    }

    public float GetWeight()
    {
        return m_fWeight;
    }

    public void SetWeight(uint uWeight)
    {
        // The uint weight is stored as float; the transform is scaled to the diameter in x and y
        // only.
        m_fWeight = uWeight;
        float fDiameter = Diameter;
        transform.localScale = new Vector3(fDiameter, fDiameter, 1f);
        Vector3 pos = transform.position;
        // Only z changes, taken from the weight; x and y stay where they are.
        transform.position = new Vector3(pos.x, pos.y, PosZ);
        CheckImageShow();
        if (m_eventWeight != null)
        {
            m_eventWeight(m_uBallID, m_fWeight);
        }
    }

    public Rect GetRect()
    {
        // Axis-aligned square around the centre: a ball at (10, 5) with radius 2 gives a rect at
        // (8, 3) of size 4 by 4.
        float r = Radius;
        return new Rect(transform.position.x - r, transform.position.y - r, r * 2, r * 2);
    }

    /// <summary>
    /// Outfit, trail and halo show once the ball is as heavy as their wear weight; the outfit
    /// covers the default skin.
    /// </summary>
    public void CheckImageShow()
    {
        m_vestmentComponent.SetActive(m_fWeight >= m_vestmentComponent.m_nWearWeight);
        m_trailComponent.SetActive(m_fWeight >= m_trailComponent.m_nWearWeight);
        m_haloComponent.SetActive(m_fWeight >= m_haloComponent.m_nWearWeight);
        // The default skin shows exactly when the outfit does not, so this line must follow the
        // outfit's SetActive.
        m_defaultSkinComponent.SetActive(!m_vestmentComponent.IsActive());
    }

    /// <summary>
    /// Gives the ball's own (unshared) materials the player's current alpha.
    /// </summary>
    public void RefreshColor()
    {
        float fAlpha = m_roomPlayer.GetAlpha();
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            // sharedMaterials hands back the material objects without copying them, so the alpha
            // is written into those objects directly.
            Material[] mats = renderers[i].sharedMaterials;
            for (int j = 0; j < mats.Length; j++)
            {
                // Materials listed as values in the player's m_dicShareMaterials are left alone,
                // as are empty slots.
                if (mats[j] == null || m_roomPlayer.m_dicShareMaterials.ContainsValue(mats[j]))
                {
                    continue;
                }
                if (mats[j].HasProperty("_Color"))
                {
                    Color c = mats[j].color;
                    c.a = fAlpha;
                    mats[j].SetColor("_Color", c);
                }
            }
        }
    }

    public void PlayAnim(string strAnim)
    {
        if (string.IsNullOrEmpty(strAnim))
        {
            return;
        }
        m_defaultSkinComponent.PlayAnim(strAnim);
        // The default skin's CD is called after each action it plays.
        m_defaultSkinComponent.CD();
        m_vestmentComponent.PlayAnim(strAnim);
    }

    /// <summary>
    /// Shows the raised skill: its action and its effect, until SkillClose.
    /// </summary>
    public void UseHandUpSkill(short skillID)
    {
        Protoskill proto = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get(skillID);
        if (proto == null)
        {
            return;
        }
        PlayAnim(proto.anima);
        // An effect of 0 or less means the skill has no effect to attach.
        if (proto.effect > 0)
        {
            AttachEffect(proto.effect, transform, Quaternion.identity, Vector3.one, Vector3.zero);
        }
    }

    public void SkillClose(ushort skillID)
    {
        // The ushort id is cast to short to match the skill table's key.
        Protoskill proto = Singleton<ProtoManager>.instance.ProtoSkillMgrTable.get((short)skillID);
        if (proto != null && proto.effect > 0)
        {
            DelEffect(proto.effect);
        }
    }

    /// <summary>
    /// Loads the client effect's prefab under parent; an effect with a duration removes itself.
    /// One effect id is attached once at a time.
    /// </summary>
    public void AttachEffect(int effectID, Transform parent, Quaternion rot, Vector3 scale, Vector3 pos)
    {
        Protoclienteffect proto = Singleton<ProtoManager>.instance.ProtoClientEffectTable.get(effectID);
        if (proto == null || m_dicEffects.ContainsKey(effectID))
        {
            return;
        }
        // A null placeholder is stored before the asynchronous load, so a second call for the same
        // id while loading is ignored.
        m_dicEffects.Add(effectID, null);
        ResLoadMgr.Instance().LoadRes(proto.prefab, BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            // The result is dropped when the ball or parent was destroyed, when DelEffect removed
            // the placeholder meanwhile, or when the prefab failed to load; Unity's == treats
            // destroyed objects as null.
            if (this == null || parent == null || !m_dicEffects.ContainsKey(effectID) || br.m_resObj == null)
            {
                m_dicEffects.Remove(effectID);
                return;
            }
            GameObject go = Instantiate(br.m_resObj) as GameObject;
            go.transform.SetParent(parent, false);
            go.transform.localRotation = rot;
            go.transform.localScale = scale;
            go.transform.localPosition = pos;
            m_dicEffects[effectID] = go;
            if (proto.duration > 0)
            {
                // duration is in milliseconds: 1500 gives 1.5 seconds.
                StartCoroutine(DelEffectLater(effectID, go, proto.duration / 1000f));
            }
        });
    }

    System.Collections.IEnumerator DelEffectLater(int effectID, GameObject go, float fTime)
    {
        yield return new WaitForSeconds(fTime);
        GameObject cur;
        // The instance check keeps an old timer from removing a newer attach of the same effect id
        // made after a DelEffect.
        if (m_dicEffects.TryGetValue(effectID, out cur) && cur == go)
        {
            DelEffect(effectID);
        }
    }

    public void DelEffect(int effectID)
    {
        GameObject go;
        if (m_dicEffects.TryGetValue(effectID, out go))
        {
            // Removing also drops a loading placeholder, which makes the pending load discard its
            // result.
            m_dicEffects.Remove(effectID);
            if (go != null)
            {
                Destroy(go);
            }
        }
    }
}
