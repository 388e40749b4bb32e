/*
 * A surprise pickup with an id and a weight, pooled by SurpriseMgr. Start adds its trigger
 * collider and loads the "surprise" prefab as a child. InitPhysics and DisablePhysics switch the
 * collider on and off as the object enters and leaves the pool. MoveTo records a target, a
 * direction and a speed for Update to check.
 */
using UnityEngine;

using uint8 = System.Byte;
using uint16 = System.UInt16;
using uint32 = System.UInt32;
using uint64 = System.UInt64;
using int8 = System.SByte;
using int16 = System.Int16;
using int32 = System.Int32;
using int64 = System.Int64;

public class Surprise : MonoBehaviour {

    private ushort m_nBallID;
    private float m_fSpeed;
    /// <summary>
    /// Every surprise starts with weight 10 unless Weight is set.
    /// </summary>
    private float m_nWeight = 10;

    private Vector2 m_v2Dir = Vector2.zero;
    private Vector2 m_v2EndPos = Vector2.zero;

    public ushort BallID { get { return m_nBallID; } set { m_nBallID = value; } }
    public float Weight { get { return m_nWeight; } set { m_nWeight = value; } }

    public void InitPosition(float x, float y)
    {
        // Drawn at the same depth rule as spores, not by its own weight.
        this.transform.position = new Vector3(x, y, GameDefine.GetSporeZWithWeight());
    }

    public void FlyEndDestroy()
    {
        // Returns the object to SurpriseMgr's pool under the id it was created with.
        SurpriseMgr.Instance().DestroySpore(BallID);
    }
    
    void Awake()
	{
	}

	void Start ()
	{
		InitPhysics();
		InitImage ();
	}


	void Update()
	{
        // Nothing to do until MoveTo has set a positive speed and a nonzero direction.
        if (m_fSpeed <= 0.0f)
		{
			return;
		}
		if (m_v2Dir == Vector2.zero)
		{
			return;
		}
	}

    /// <summary>
    /// Public so SurpriseMgr can re-enable the collider when it reuses a pooled object; a second
    /// collider is never added.
    /// </summary>
    public void InitPhysics()
    {
        if (this.gameObject.GetComponent<Collider>() == null)
        {
            BoxCollider boxCollider = this.gameObject.AddComponent<BoxCollider>();
            boxCollider.center = Vector3.zero;
            boxCollider.size = Vector3.one;
            boxCollider.isTrigger = true;
        }
        else
        {
            this.gameObject.GetComponent<Collider>().enabled = true;
        }
    }

    public void DisablePhysics()
    {
        Collider boxCollider = this.gameObject.GetComponent<Collider>();
        if (boxCollider != null)
        {
            boxCollider.enabled = false;
        }
    }

    void InitImage()
	{
		ResLoadMgr.Instance().LoadRes ("surprise", BundleResType.BundleResType_Prefab, delegate(BundleRes res)
		{
			GameObject objBall = Instantiate(res.m_resObj) as GameObject;
			objBall.transform.parent = this.transform;
			objBall.transform.localPosition = Vector3.zero;
			objBall.transform.rotation = Quaternion.identity;
		});
	}

    /// <summary>
    /// Only stores the values; the transform is not changed here.
    /// </summary>
    public void MoveTo(Vector2 v2EndPos, Vector2 v2Dir, float fSpeed)
    {
        m_v2EndPos = v2EndPos;
        m_v2Dir = v2Dir;
        m_fSpeed = fSpeed;
    }
}
