/*
 * A spore object with an id, an owner, a weight and an image prefab, managed and pooled by
 * SporeMgr. A new spore sets up its trigger collider in Start. A reused spore does the same
 * through Init, which also switches off any TrackAcceleratePlayer. DisablePhysics turns the
 * collider off while the spore is pooled. SetImage loads an image prefab only when the name
 * changes.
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

public class Spore : MonoBehaviour {

    private ushort m_nBallID;
    private ulong m_nOwnerID;
    private float m_nWeight = 1;
    /// <summary>
    /// Empty until the first SetImage, so the first call always loads a prefab.
    /// </summary>
    private string m_strImageRes = string.Empty;

    public ushort BallID { get { return m_nBallID; } set { m_nBallID = value; } }
    public ulong OwnerID { get { return m_nOwnerID; } set { m_nOwnerID = value; } }
    public float  Weight { get { return m_nWeight; } set { m_nWeight = value; } }
    public string StrImageRes { get { return m_strImageRes; } set { m_strImageRes = value; } }

    public void InitPosition(float x, float y)
    {
        this.transform.position = new Vector3(x, y, GameDefine.GetSporeZWithWeight());
    }

    public void FlyEndDestroy()
    {
        // Goes through the manager, so the spore is pooled and removed from the live list, not
        // destroyed.
        SporeMgr.Instance().DestroySpore(BallID);
    }

	void Start () {
        InitPhysics();
	}

    public void Init() {
        InitPhysics();
        // A pooled spore may still carry a TrackAcceleratePlayer from its last use; disabling it
        // stops that from running after reuse.
        TrackAcceleratePlayer tap = this.gameObject.GetComponent<TrackAcceleratePlayer>();
        if(tap != null)
            tap.enabled = false;
    }

	// Update is called once per frame
	void Update () {
	}

    private void InitPhysics()
    {
        // Adds the box collider only once and re-enables it afterwards, so calls from Start and
        // from Init never stack colliders.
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
        if(boxCollider != null)
        {
            boxCollider.enabled = false;
        }
    }

    public void SetImage(string strImage)
    {
        // The pool keeps spores grouped by image name, so a reused spore usually already has the
        // right image and this load is skipped.
        if (StrImageRes != strImage)
        {
            StrImageRes = strImage;
            ResLoadMgr.Instance().LoadRes(StrImageRes, BundleResType.BundleResType_Prefab, (BundleRes br) =>
            {
                GameObject objBall = Instantiate(br.m_resObj) as GameObject;
                // Earlier image children are not removed here, so a name change adds a further
                // child.
                objBall.transform.parent = this.transform;
                objBall.transform.localPosition = Vector3.zero;
                objBall.transform.rotation = Quaternion.identity;
            });
        }
    }
}
