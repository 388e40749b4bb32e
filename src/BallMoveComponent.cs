// 小球移动组件
using UnityEngine;

using System.Collections.Generic;
using System;

/// <summary>
/// Drives one MainRoomBall each frame by combining stick force, pull to the player's centre and
/// push-apart from overlapping balls, then moves it when Move is called.
/// </summary>
public class BallMoveComponent : MonoBehaviour
{
    private MainRoomBall m_roomBall;
    private MainRoomPlayer m_mainRoomPlayer;

    private static float m_fRotateSpeed = 5.0f; // 旋转速度,控制朝向
    private static float m_mainForceWeight = 1.0f;
    private static float m_fCenterForceWeight = 0.7f;
    private static float m_fPhysicForceWeight = 1.5f;
    private static float m_fFocusPhysicForceWeight = 1.5f;
    private static float m_fIgnoreForceDis = 0.5f;	// 当牵引力小于这个值的时候，就停止移动
    private static float m_fIgnoreTargetDis = 0.35f;
	public static float m_fM = 1.0f;  // 物理碰撞公式的参数1 
	public static float m_fN = 2.4f; 	   	// 物理碰撞公式的参数2

    /// <summary>
    /// RoomPlayer must be a MainRoomPlayer or the cast throws. Until this is set, the Update steps
    /// and Move return early.
    /// </summary>
    public MainRoomBall RoomBall
    {
        set
        {
            m_roomBall = value;
            m_mainRoomPlayer = (MainRoomPlayer)m_roomBall.RoomPlayer;
        }
    }

    /// <summary>
    /// With no stick input it returns the centre pull, which is already unit length or zero. When
    /// that pull or the current force is negligible, it falls back to the last recorded direction.
    /// </summary>
    public Vector3 CurrentDir
    {
        get
        {
            if (m_mainRoomPlayer.ForceStrength < 0.01f)
            {
                if (m_vCenterForce.magnitude <= 0.1f)
                {
                    return m_vLastForceDir.normalized;
                }
                return m_vCenterForce;
            }
            else
            {
                if (m_currentForce.magnitude <= 0.01f)
                {
                    return m_vLastForceDir.normalized;
                }
                return m_currentForce.normalized;
            }
        }
    }

    public float ForcePower
    {
        get { return m_currentForce.magnitude; }
    }

    public Vector2 CurrentForce
    {
        get
        {
            return m_currentForce;
        }
    }

    #region 作用力成员
    private Vector2 m_mainForce = Vector2.zero; // 主操作力,由操作杆确定
    private Vector2 m_vCenterForce = Vector2.zero; // 中心力, 由屏幕中心目标点确定
    private Vector2 m_currentForce = Vector2.zero; // 当前作用力
    private Vector2 m_vPhysicsVelocity = Vector2.zero;  // 物理引擎碰撞产生的力的强度
    private Vector2 m_vLastForceDir = Vector2.right;    //上次作用力的方向
    #endregion

    private Vector3 m_tempPosition = Vector3.zero;

    /// <summary>
    /// Starts m_currentForce at unit length to the right, so the first CurrentDir and ForcePower
    /// reads have a direction before any Update.
    /// </summary>
    public void Initialize()
    {
        m_mainForce = Vector2.zero;
        m_vCenterForce = Vector2.zero;
        m_currentForce = Vector2.right;
        m_vPhysicsVelocity = Vector2.zero;
        m_vLastForceDir = Vector2.right;
    }

    void Awake()
    { 

    }

    void InitImage()
    {
        // Loads asynchronously, so the pointer child appears some frames after Start and is
        // parented with identity local position, rotation and scale.
        ResLoadMgr.Instance().LoadRes("zhizhen", BundleResType.BundleResType_Prefab, (br) =>
        {
            GameObject oj = Instantiate(br.m_resObj) as GameObject;
            oj.transform.parent = this.transform;
            oj.transform.localScale = Vector3.one;
            oj.transform.localPosition = Vector3.zero;
            oj.transform.localRotation = Quaternion.identity;
        });
    }

    // Use this for initialization
    void Start()
    {
        InitImage();
    }

    // Update is called once per frame
    void Update()
    {
        // Centre and extrusion forces must be computed before UpdateForce, which reads both in the
        // same frame.
        UpdateCenterForce();        // 更新中心合力
        UpdateExtrusionForce();     // 更新碰撞产生的物理合力
        UpdateForce();
    }

    public void InitPosition(float fX, float fY)
    {
        m_roomBall.transform.position = new Vector3(fX, fY, m_roomBall.PosZ);
    }

    void UpdateForce()
    {
        if (m_mainRoomPlayer == null)
        {
            return;
        }

        Vector2 fTmpForce = Vector2.zero;
        Vector2 fDir = (Vector2)m_mainRoomPlayer.GetTargetPosition() - (Vector2)this.transform.position;
        fDir.Normalize();

        // With stick input the ball heads for the target at Speed times stick strength plus
        // collision push. Without input it drifts toward the centre, plus collision push.
        if (m_mainRoomPlayer.ForceStrength > 0.01f)
        {
            fTmpForce = fDir * m_roomBall.Speed * m_mainRoomPlayer.ForceStrength * m_mainForceWeight;
            fTmpForce += m_vPhysicsVelocity * m_fPhysicForceWeight;
        }
        else
        {
            // 如果操作杆不存在，那么加入中心力
            fTmpForce += m_vCenterForce * m_fCenterForceWeight;
            fTmpForce += m_vPhysicsVelocity * m_fFocusPhysicForceWeight;
        }

        // Turns only a fraction of the way each frame: at 60 fps, 5 × 1/60 ≈ 0.083 of the
        // remaining angle, so facing eases toward the force.
        if (fTmpForce.magnitude > 0.01f)
        {
            Quaternion tempRot = Quaternion.FromToRotation(Vector3.right, fTmpForce.normalized);
            transform.rotation = Quaternion.Slerp(transform.rotation, tempRot, m_fRotateSpeed * Time.deltaTime);
        }

        // Flags a change of force so the ball can react to it.
        if (m_currentForce != fTmpForce)
        {
            m_roomBall.CurrentForceDirDirty = true;
        }
        m_currentForce = fTmpForce;
        // Small forces do not overwrite the remembered direction, which keeps CurrentDir stable
        // when the ball nearly stops.
        if (m_currentForce.magnitude > 0.1f)
        {
            m_vLastForceDir = m_currentForce.normalized;
        }
    }


    void UpdateCenterForce()
    {
        if (m_mainRoomPlayer == null)
        {
            return;
        }
        // Unit vector toward the player's centre, zeroed within 0.35 units so balls near the
        // centre stop pulling.
        m_vCenterForce.x = m_mainRoomPlayer.Center.x - this.transform.position.x;
        m_vCenterForce.y = m_mainRoomPlayer.Center.y - this.transform.position.y;
        if (m_vCenterForce.magnitude <= m_fIgnoreTargetDis)
        {
            m_vCenterForce = Vector2.zero;
        }
        else
        {
            m_vCenterForce.Normalize();
        }
    }

    void UpdateExtrusionForce()
    {
        if (m_mainRoomPlayer == null)
        {
            return;
        }
        m_mainForce.x = m_mainRoomPlayer.ForceDir.x;
        m_mainForce.y = m_mainRoomPlayer.ForceDir.y;
        m_mainForce.Normalize();

        float fDis = 0;
        float fScale = 0;
        // Rebuilt from scratch every frame from the balls recorded as overlapping.
        m_vPhysicsVelocity.Set(0, 0);
        Dictionary<ushort, ushort> dicPhysicEnterBalls = m_roomBall.DicPhysicEnterBalls;
        bool bMergeMe = m_roomBall.CanMerge;
        foreach (var item in dicPhysicEnterBalls)
        {
            RoomBall p = RoomBallMgr.Instance().GetRoomBall(item.Key);

            if(p != null)
            {
                // Exact type check, so only balls of type MainRoomBall push each other.
                if (p.GetType() != typeof(MainRoomBall))
                    continue;

                // No push when either ball is able to merge.
                if (bMergeMe || ((MainRoomBall)p).CanMerge == true)
                    continue;

                Vector2 fromPointA = m_roomBall.transform.position - p.transform.position;
                if (fromPointA == Vector2.zero)     // 如果两个小球重合了，随便给一个位置偏移
                {
                    fromPointA.x = UnityEngine.Random.Range(0.0f, 1.0f);
                    fromPointA.y = UnityEngine.Random.Range(0.0f, 1.0f);
                }

                float fRadiusA = m_roomBall.Radius;
                float fRadiusB = p.Radius;
                // Overlap depth. Example: radii 1 and 1 with centres 1.5 apart give fDis = 0.5.
                fDis = (fRadiusA + fRadiusB) - fromPointA.magnitude;
                if (fDis <= 0.0f)
                {   // 没碰撞到
                    continue;
                }

                // Continuing the example: fScale = 0.5, and log base 2.4 of (0.5 × 8 + 1 = 5) ≈
                // 1.84, times m_fM = 1.84.
                fScale = fDis / fRadiusA;
                float fForceStrength = m_fM * Mathf.Log(fScale * 8 + 1, m_fN);

                // The weight ratio is clamped to at most 1, so a heavier neighbour pushes at full
                // strength and a lighter one proportionally less.
                m_vPhysicsVelocity += fromPointA.normalized * fForceStrength * Mathf.Clamp01(p.GetWeight() / m_roomBall.GetWeight());
            }
            else
            {
                // A ball id that no longer resolves is dropped and the scan ends for this frame,
                // so the remaining neighbours are skipped until the next Update.
                dicPhysicEnterBalls.Remove(item.Key);
                break;
            }
            
        }
    }

    // 产生实际位移
    public void Move()
    {
        if (m_mainRoomPlayer == null)
        {
            return;
        }

        if (m_mainRoomPlayer.Die)
        {
            return;
        }
        // Forces at or below 0.5 are ignored so a nearly settled ball does not jitter.
        if (m_currentForce.magnitude <= m_fIgnoreForceDis)
        {
            return;
        }

        // The force is used directly as a velocity per second, and z stays at the ball's PosZ.
        m_tempPosition.x = m_roomBall.transform.position.x + m_currentForce.x * Time.deltaTime;
        m_tempPosition.y = m_roomBall.transform.position.y + m_currentForce.y * Time.deltaTime;
        m_tempPosition.z = m_roomBall.PosZ;
        m_roomBall.transform.position = m_tempPosition;

        CorrectPosition();      // 矫正位置
    }

    // 做位置拉伸矫正；如果禁止了左右上下移动，那么在超出边界的时候进行位置矫正
    void CorrectPosition()
    {
        // Clamps only the sides whose bound flags are set, to the scene rectangle from 0 to
        // SCENE_WITH and 0 to SCENE_HEIGHT.
        Transform ballTransform = m_roomBall.transform;
        if (m_roomBall.BoundLeft)
        {
            if (ballTransform.position.x < 0.0f)
            {
                ballTransform.position = new Vector3(0.0f, ballTransform.position.y, ballTransform.position.z);
            }
        }
        if (m_roomBall.BoundRight)
        {
            if (ballTransform.position.x > GameDefine.SCENE_WITH)
            {
                ballTransform.position = new Vector3(GameDefine.SCENE_WITH, ballTransform.position.y, ballTransform.position.z);
            }
        }
        if (m_roomBall.BoundTop)
        {
            if (ballTransform.position.y > GameDefine.SCENE_HEIGHT)
            {
                ballTransform.position = new Vector3(ballTransform.position.x, GameDefine.SCENE_HEIGHT, ballTransform.position.z);
            }
        }
        if (m_roomBall.BoundBottom)
        {
            if (ballTransform.position.y < 0.0f)
            {
                ballTransform.position = new Vector3(ballTransform.position.x, 0.0f, ballTransform.position.z);
            }
        }
    }
}
